/*
 * Carries one credit instalment's date, amount, document number and instalment number, all as
 * strings.
 */
namespace SEE_PRISATRO_BE
{
    public class FAC_CREDITO_CUOTA_INTER
    {
        public string FCH_CTA { get; set; }
        public string MNTO_CRDT_CTA { get; set; }
        public string NUM_CPE { get; set; }
        public string NUM_CUOTA { get; set; }
    }
}

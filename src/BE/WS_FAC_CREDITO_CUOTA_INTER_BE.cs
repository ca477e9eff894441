/*
 * Carries one instalment's date, amount, document number and instalment number as four strings.
 */
namespace SEE_PRISATRO_BE
{
    public class WS_FAC_CREDITO_CUOTA_INTER_BE
    {
        public string FECHA_CUOTA2 { get; set; }
        public string MONTO_CUOTA { get; set; }
        public string NUM_CPE { get; set; }
        public string NUM_CUOTA { get; set; }
    }
}

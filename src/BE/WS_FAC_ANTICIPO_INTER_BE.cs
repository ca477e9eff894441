/*
 * Carries one advance linked to a document, with MONTO as a decimal, so 0 when unset, and the
 * other five fields as strings.
 */
namespace SEE_PRISATRO_BE
{
    public class WS_FAC_ANTICIPO_INTER_BE
    {
        public string COD_AFECTAC_IGV { get; set; }
        public string COD_REL_ATRI { get; set; }
        public decimal MONTO { get; set; }
        public string NUM_CPE { get; set; }
        public string TXT_CORRELATIVO { get; set; }
        public string TXT_SERIE { get; set; }
    }
}

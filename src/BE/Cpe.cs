/*
 * Carries one document's type code, issue date, recipient name, series and correlative as strings,
 * with NUM_CPE as an int.
 */
namespace SEE_PRISATRO_BE
{
    public class Cpe
    {
        public string COD_TIP_CPE { get; set; }
        public string FEC_EMIS { get; set; }
        public string NOM_RZN_SOC_RECP { get; set; }
        public int NUM_CPE { get; set; }
        public string TXT_CORRELATIVO { get; set; }
        public string TXT_SERIE { get; set; }
    }
}

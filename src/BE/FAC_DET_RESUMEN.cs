/*
 * Carries one summary line: the document's identifiers, type, state, issue date, total and
 * NUMCPE_REGISTROBAJA, all as ten strings.
 */
namespace SEE_PRISATRO_BE
{
    public class FAC_DET_RESUMEN
    {
        public string COD_IDEN_CB { get; set; }
        public string COD_TIP_CPE { get; set; }
        public string ESTAD_ITEM { get; set; }
        public string FEC_EMIS { get; set; }
        public string MNT_TOT { get; set; }
        public string NUMCPE_REGISTROBAJA { get; set; }
        public string NUM_CPE { get; set; }
        public string NUM_RUC_EMIS { get; set; }
        public string TXT_CORRELATIVO { get; set; }
        public string TXT_SERIE { get; set; }
    }
}

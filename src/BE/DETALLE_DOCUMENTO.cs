/*
 * Carries one document line as seventeen settable properties, every one a string, so quantities,
 * prices and amounts stay as text and any numeric parsing is left to whoever fills or reads them;
 * there is no logic and no default beyond null.
 */
namespace SEE_PRISATRO_BE
{
    public class DETALLE_DOCUMENTO
    {
        public string CANT_UNID_ITEM { get; set; }
        public string COD_ITEM { get; set; }
        public string COD_TIP_AFECT_IGV_ITEM { get; set; }
        public string COD_TIP_SIST_ISC { get; set; }
        public string COD_UNID_ITEM { get; set; }
        public string DATO_EXTRA_1 { get; set; }
        public string DATO_EXTRA_2 { get; set; }
        public string IMPORTE_TOTAL_ITEM { get; set; }
        public string MNT_DSCTO_ITEM { get; set; }
        public string MNT_IGV_ISC { get; set; }
        public string MNT_IGV_ITEM { get; set; }
        public string NUM_LIN_ITEM { get; set; }
        public string PORCENTAJE_ISC { get; set; }
        public string PRC_VTA_UNIT_ITEM { get; set; }
        public string TXT_DESC_ITEM { get; set; }
        public string VAL_UNIT_ITEM { get; set; }
        public string VAL_VTA_ITEM { get; set; }
    }
}

/*
 * Carries one advance entry's codes, amount, series, correlative and num_cpe as six unvalidated
 * string properties.
 */
namespace SEE_PRISATRO_BE
{
    public class FAC_ANTICIPO_INTER
    {
        public string Cod_afectacion_igv { get; set; }
        public string Mnt_anticipo { get; set; }
        public string Txt_cod_cpe_anticipo { get; set; }
        public string Txt_correlativo_anticipo { get; set; }
        public string Txt_serie_anticipo { get; set; }
        public string num_cpe { get; set; }
    }
}

/*
 * Carries a document header as settable properties: the issuer's identity and address, the
 * document's type, series, correlative and number, its total, the process state and the SUNAT
 * answer fields. Every value is text except FEC_ENV_RESUM, so amounts and most date fields travel
 * unparsed and are checked only by whoever sets or reads them.
 */
using System;

namespace SEE_PRISATRO_BE
{
    public class FAC_CABECERA
    {
        public string COD_CLIENTE_EMIS { get; set; }
        public string COD_ESTD_SUNAT { get; set; }
        public string COD_IDEN_CB { get; set; }
        public string COD_RPTA_ENV_SUNAT { get; set; }
        public string COD_TIP_CPE { get; set; }
        public string COD_UBI_EMIS { get; set; }
        public string DOC_TRIB_XML_ENVIO { get; set; }
        public string EST_PROCESO { get; set; }
        public string FEC_EMIS { get; set; }
        /// <summary>
        /// The one DateTime property; left unset it holds DateTime.MinValue rather than null,
        /// unlike the string properties around it.
        /// </summary>
        public DateTime FEC_ENV_RESUM { get; set; }
        public string FEC_GENER_BAJA { get; set; }
        public string FEC_GENE_DOC_SUNAT { get; set; }
        public string FEC_RECEP_DOC_SUNAT { get; set; }
        public string MNT_TOT { get; set; }
        public string NOM_RZN_SOC_EMIS { get; set; }
        public string NUM_CPE { get; set; }
        public string NUM_RUC_EMIS { get; set; }
        public string TICKET_ID_RECEP_SUNAT { get; set; }
        public string TXT_CORRELATIVO { get; set; }
        public string TXT_CORRELATIVO_BAJA { get; set; }
        public string TXT_CORRELATIVO_RESUMEN { get; set; }
        public string TXT_DISTR_EMIS { get; set; }
        public string TXT_DMCL_FISC_EMIS { get; set; }
        public string TXT_DPTO_EMIS { get; set; }
        public string TXT_PROV_EMIS { get; set; }
        public string TXT_RESP { get; set; }
        public string TXT_SERIE { get; set; }
        public string TXT_URB_EMIS { get; set; }
    }
}

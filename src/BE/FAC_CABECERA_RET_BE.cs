/*
 * Carries the SUNAT status of a retention header as ten string properties, including the sent XML,
 * the answer XML and the PDF field, all kept as text with no parsing.
 */
namespace SEE_PRISATRO_BE
{
    public class FAC_CABECERA_RET_BE
    {
        public string COD_ESTD_SUNAT { get; set; }
        public string COD_RPTA_ENV_SUNAT { get; set; }
        public string DOC_TRIB_XML_ENVIO_RET { get; set; }
        public string DOC_TRIB_XML_RPTA_RET { get; set; }
        public string EST_PROCESO { get; set; }
        public string FEC_GENE_DOC_SUNAT { get; set; }
        public string FEC_RECEP_DOC_SUNAT { get; set; }
        public string TICKET_ID_RECEP_SUNAT { get; set; }
        public string TXT_RESP { get; set; }
        public string VDOC_TRIB_PDF_RET { get; set; }
    }
}

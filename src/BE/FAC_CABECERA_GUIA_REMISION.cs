/*
 * Carries the SUNAT status fields of a dispatch-guide header as seven string properties: state
 * codes, process state, timestamps, ticket and answer text.
 */
namespace SEE_PRISATRO_BE
{
    public class FAC_CABECERA_GUIA_REMISION
    {
        public string COD_ESTD_SUNAT { get; set; }
        public string COD_RPTA_ENV_SUNAT { get; set; }
        public string EST_PROCESO { get; set; }
        public string FEC_GENE_DOC_SUNAT { get; set; }
        public string FEC_RECEP_DOC_SUNAT { get; set; }
        public string TICKET_ID_RECEP_SUNAT { get; set; }
        public string TXT_RESP { get; set; }
    }
}

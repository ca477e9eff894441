/*
 * Fetches one document's attachments from the stored procedure SP_CONSULTA_DOC_ADJUNTOS on the
 * main connection. These are its identifiers, the XML sent and received, and the PDF bytes, which
 * are returned through ref parameters.
 */
using SEE_PRISATRO_BE;
using System;
using System.Data;
using System.Data.SqlClient;

namespace VELVIRIO
{
    public class Cls_Doc_Adjuntos_DA
    {
        /// <summary>
        /// Only the first row is read. With no rows, the ref values stay untouched and the method
        /// returns whatever Consulta_Doc_Adjuntos reported, which may be true.
        /// </summary>
        public bool GetDocAdjuntos_DA(string NUM_CPE, string COD_TIP_CPE, ref string num_ruc, ref string codCpe, ref string txt_serie, ref string txt_correlativo,
                                        ref string txt_xml_envio, ref string txt_xml_resp, ref byte[] txt_pdf)
        {
            string query = "SP_CONSULTA_DOC_ADJUNTOS";
            ClsConexionMysql objCon = new ClsConexionMysql();
            bool estado = false;
            try
            {
                DataTable otbl = new DataTable();

                estado = objCon.Consulta_Doc_Adjuntos(ref otbl, NUM_CPE, COD_TIP_CPE, query);

                if (otbl.Rows.Count > 0)
                {
                    num_ruc = otbl.Rows[0]["NUM_RUC_EMIS"].ToString();
                    codCpe = otbl.Rows[0]["COD_TIP_CPE"].ToString();
                    txt_serie = otbl.Rows[0]["TXT_SERIE"].ToString();
                    txt_correlativo = otbl.Rows[0]["TXT_CORRELATIVO"].ToString();
                    txt_xml_envio = otbl.Rows[0]["TXT_XML_ENVIO_SUNAT"].ToString();
                    txt_xml_resp = otbl.Rows[0]["TXT_XML_RESPUESTA_SUNAT"].ToString();
                    // If TXT_PDF_CPE is DBNull, this cast throws and the method returns false. The
                    // string ref values assigned just above have already been changed by then.
                    txt_pdf = (byte[])otbl.Rows[0]["TXT_PDF_CPE"];
                    estado = true;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
            return estado;

        }
    }
}

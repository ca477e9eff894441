/*
 * Writes SUNAT responses back to the web invoicing database. One method lists emitters, and two
 * forward the response fields of a regular document or of a retention to their own stored
 * procedures. Each call builds its own connection, and any exception is dropped and reported as
 * false.
 */
using System;
using System.Data;
using log4net;
using VELVIRIO;

namespace VELVIRIO
{
    public class Cls_Resp_Sunat_FacturadorWeb_DA
    {
        #region CPE's
        public bool ConsultaEmisor_DA(ref DataTable oData)
        {
            bool resultado = false;
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            string p_nomSP = "SP_CONSULTA_EMISOR_FACTURADOR";
            try
            {
                resultado = ocnn.EjecutarConsultaSP_EMISOR(ref oData, p_nomSP);
            }
            catch (Exception)
            {
                resultado = false;
            }
            return resultado;
        }
        /// <summary>
        /// Forwards the response fields to sp_actualizarEstados_RespSunat in the order the
        /// connection method expects. All values travel as strings, so dates and codes are not
        /// parsed or checked here.
        /// </summary>
        public bool ObjActualizarEstado_RespSunatFacturadorWeb_DA(
            string tipoCpe, string fecha_envio_sunat, string ticket_recep, string fecha_recp, string fecha_gene_doc_sunat,
             string cod_resp_envio, string cod_est_sunat, string cod_est_doc, string flag_correo, string flag_num_intentos, string fecha_recp_doc2, string codCli, string txt_resp, string numcpe_inter)
        {
            bool resultado = false;
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            // The connection method needs a DataTable by ref. This local one exists only for that
            // call and is discarded afterwards, so nothing in it reaches the caller.
            DataTable otbl = new DataTable();
            try
            {
                resultado = ocnn.Ejecutar_SP_Actualizar_Resp_Sunat(ref otbl, tipoCpe, fecha_envio_sunat,ticket_recep, fecha_recp, fecha_gene_doc_sunat, cod_resp_envio, cod_est_sunat, cod_est_doc, flag_correo, flag_num_intentos,
                    fecha_recp_doc2,
                    codCli, txt_resp, numcpe_inter, "sp_actualizarEstados_RespSunat");
            }
            catch (Exception)
            {
                resultado = false;
            }
            return resultado;
        }
        #endregion

        #region Retenciones
        /// <summary>
        /// Same field list as the document version, sent to
        /// sp_actualizarEstados_RespSunat_Retencion through the retention-specific connection
        /// method.
        /// </summary>
        public bool ObjActualizarEstado_RespSunatFacturadorWebRetencion_DA(
            string tipoCpe, string fecha_envio_sunat, string ticket_recep, string fecha_recp, string fecha_gene_doc_sunat,
             string cod_resp_envio, string cod_est_sunat, string cod_est_doc, string flag_correo, string flag_num_intentos, 
             string fecha_recp_doc2, string codCli, string txt_resp, string numcpe_inter)
        {
            bool resultado = false;
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            DataTable otbl = new DataTable();
            try
            {
                resultado = ocnn.Ejecutar_SP_Actualizar_Resp_Sunat_Retencion(ref otbl, tipoCpe, fecha_envio_sunat, ticket_recep, fecha_recp, fecha_gene_doc_sunat, cod_resp_envio, cod_est_sunat, cod_est_doc, flag_correo, flag_num_intentos, fecha_recp_doc2,
                    codCli, txt_resp, numcpe_inter, "sp_actualizarEstados_RespSunat_Retencion");
            }
            catch (Exception)
            {
                resultado = false;
            }
            return resultado;
        }
        #endregion
    }
}

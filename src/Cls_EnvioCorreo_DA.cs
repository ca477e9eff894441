/*
 * Handles mail-related data on the main database through ClsConexionMysql: looking up a
 * recipient's address, marking a document's mail as sent, listing a client's pending mails and
 * flagging a mail as erroneous. Each method creates its own connection and returns a bool, and
 * exceptions become false.
 */
using SEE_PRISATRO_BE;
using System;
using System.Data;
using System.Data.SqlClient;

namespace VELVIRIO
{
    public class Cls_EnvioCorreo_DA
        {
        /// <summary>
        /// Fills oData with the mail rows for num_iden_recp. True means only that the query did not
        /// throw, even when it returns no rows.
        /// </summary>
        public bool ObtieneCorreoCliente(ref DataTable oData,string num_iden_recp)
        {
            bool estado = false;
            ClsConexionMysql objcon = new ClsConexionMysql();
            ClsQuerys objqr = new ClsQuerys();

            try
            {
                oData = objcon.EjecutarConsulta(objqr.queryObtieneCorreoCliente(num_iden_recp));
                estado = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                estado = false;
            }
            
            return estado;
        }

        public bool ActualizarEstadoCorreo_DA(string numcpe,string codCpe, string codCli)
        {
            bool estado = false;
            ClsConexionMysql objcon = new ClsConexionMysql();
            ClsQuerys objqr = new ClsQuerys();
            try
            {
                // Success requires at least one affected row, so a document that is already
                // marked, or does not exist, returns false.
                if (objcon.EjecutaComando(objqr.ActualizarEstadoCorreo(numcpe, codCpe, codCli)) > 0)
                {
                    estado = true;
                }
                else
                {
                    estado = false;
                }                
            }
            catch (Exception ex)
            {
                ex.ToString();
                estado = false;
            }
            return estado;
        }


        /// <summary>
        /// Delegates to the stored procedure SP_CONSULTA_CORREOS_PENDIENTES_POR_CLIENTE and passes
        /// its bool straight through. oData is filled by the connection helper.
        /// </summary>
        public bool ObtenerPendienteEnvioCorreo_DA(ref DataTable oData, string cod_cli_emis)
        {
            bool estado = false;

            ClsConexionMysql objcon = new ClsConexionMysql();
            string query = "SP_CONSULTA_CORREOS_PENDIENTES_POR_CLIENTE";
            try
            {
                estado = objcon.Obtener_Pendientes_EnvioCorreo(ref oData, cod_cli_emis, query);
            }
            catch (Exception)
            {
                estado = false;
            }
            return estado;
        }


        /// <summary>
        /// oData is only a scratch table for the stored procedure call. It is disposed on both
        /// paths, and no rows from it reach the caller.
        /// </summary>
        public bool ActualizarEstadoCorreoErroneo_DA(string numCpe)
        {
            bool estado = false;
            ClsConexionMysql objcon = new ClsConexionMysql();
            DataTable oData = new DataTable();
            string query = "SP_ACTUALIZAR_FLAG_CORREO_ERRONEO";
            try
            {                
                // The procedure parameter is named without an "@" prefix, unlike the
                // intermediate-database calls.
                string[] paramNames = { "pNUM_CPE" };
                string[] paramValues = { numCpe };
                estado = objcon.EjecutarSpConParametros(query, paramNames, paramValues, oData);
                oData.Dispose();
            }
            catch (Exception)
            {
                oData.Dispose();
                estado = false;
            }
            return estado;
        }
    }
}

/*
 * Data access for the sending service on ClsConexionMysql. It reads documents due for retry,
 * void-communication tickets, pending void communications and CB summaries, and it updates attempt
 * counters and status codes. Most SQL text comes from ClsQuerys and runs through EjecutarConsulta
 * or EjecutaComando; the summary and pending-void reads call stored procedures. Update methods
 * report true only when EjecutaComando returns a count above zero, so an update that matches no
 * row reads as a failure. Most methods catch exceptions and return false, but
 * ConsultaPendienteResumen_DA and CambioEstadoCbResumenes let them reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using log4net;
using SEE_PRISATRO_BE;
using VELVIRIO;

namespace VELVIRIO
{
    public class Cls_Servicio_Envio_DA
    {
        #region CPE
        /// <summary>
        /// oData is replaced by the query result. Returns true once the query has run.
        /// </summary>
        public bool ObtenerReintentosEnvioDA(ref DataTable oData, string cliente)
        {
            bool resultado = false;
            try
            {
                ClsConexionMysql ocnn = new ClsConexionMysql();
                ClsQuerys oClsquerys = new ClsQuerys();
                oData = ocnn.EjecutarConsulta(oClsquerys.ObtenerReintentosEnvio(cliente));
                resultado = true;
            }
            catch
            {
                resultado = false;
            }
            return resultado;
        }

        #endregion

        #region GUIA REMISION
        /// <summary>
        /// Same pattern as the document retry read, using the remission-guide query. oData is
        /// replaced by the result.
        /// </summary>
        public bool ObtenerReintentosEnvioGuiaRemisionDA(ref DataTable oData, string cliente)
        {
            bool resultado = false;
            try
            {
                ClsConexionMysql ocnn = new ClsConexionMysql();
                ClsQuerys oClsquerys = new ClsQuerys();
                oData = ocnn.EjecutarConsulta(oClsquerys.ObtenerReintentosEnvioGuiaRemision(cliente));
                resultado = true;
            }
            catch
            {
                resultado = false;
            }
            return resultado;
        }
        #endregion

        #region Retencion

        /// <summary>
        /// Retention retry read. If the query throws, oData is left as the empty table created just
        /// before it, so callers must check the return value rather than the table.
        /// </summary>
        public bool ObtenerReintentosEnvioRETDA(ref DataTable oData, string cliente)
        {
            bool resultado = false;
            try
            {
                ClsConexionMysql ocnn = new ClsConexionMysql();
                ClsQuerys oClsquerys = new ClsQuerys();
                oData = new DataTable();
                oData = ocnn.EjecutarConsulta(oClsquerys.ObtenerReintentosRETEnvio(cliente));
                resultado = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                resultado = false;
            }
            return resultado;
        }
        #endregion

        /// <summary>
        /// Updates the attempt counter of a void communication identified by type, client and
        /// number. A number with no matching row gives a count of 0, so the method returns false.
        /// </summary>
        public bool ActualizarNum_IntentosBajaDA(string tipoCpe, string cliente, string numCpe)
        {
            bool resultado = false;
            try
            {
                ClsConexionMysql ocnn = new ClsConexionMysql();
                ClsQuerys oClsquerys = new ClsQuerys();
                string strCommand = oClsquerys.Actualizar_Numero_IntentosBaja(tipoCpe, cliente, numCpe);

                if (ocnn.EjecutaComando(strCommand) > 0)
                {
                    resultado = true;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Same counter update for regular documents, keyed only by number.
        /// </summary>
        public bool ActualizarNum_IntentosDA(string numCpe)
        {
            bool resultado = false;
            try
            {
                ClsConexionMysql ocnn = new ClsConexionMysql();
                ClsQuerys oClsquerys = new ClsQuerys();
                string strCommand = oClsquerys.Actualizar_Numero_intentos(numCpe);

                if (ocnn.EjecutaComando(strCommand) > 0)
                {
                    resultado = true;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// The connection and ClsQuerys objects are created outside the try, so an exception while
        /// creating them is not caught here; only the command is guarded.
        /// </summary>
        public bool ActualizarEstadoDocumentoDA(string codigoEstadodoc, string numcpe)
        {
            bool resultado = false;
            ClsConexionMysql ocnn = new ClsConexionMysql();
            ClsQuerys oClsquerys = new ClsQuerys();
            try
            {
                if (ocnn.EjecutaComando(oClsquerys.objActualizarEstadoDocumento(codigoEstadodoc, numcpe)) > 0)
                {
                    resultado = true;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                resultado = false;
            }
            return resultado;
        }

        public bool ActualizarEstadoSunatDA(string codigoEstadoSunat, string numcpe)
        {
            bool resultado = false;
            ClsConexionMysql ocnn = new ClsConexionMysql();
            ClsQuerys oClsquerys = new ClsQuerys();
            try
            {
                if (ocnn.EjecutaComando(oClsquerys.objActualizarEstadoSunat(codigoEstadoSunat, numcpe)) > 0)
                {
                    resultado = true;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Retention status update takes only the number. The status value is set inside the
        /// ClsQuerys text, not passed in.
        /// </summary>
        public bool ActualizarEstadoDocumentoRETDA(string numcpe)
        {
            bool resultado = false;
            ClsConexionMysql ocnn = new ClsConexionMysql();
            ClsQuerys oClsquerys = new ClsQuerys();
            try
            {
                if (ocnn.EjecutaComando(oClsquerys.objActualizarEstadoDocumentoRET(numcpe)) > 0)
                {
                    resultado = true;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Returns true once the ticket query has run. On an exception, the assignment never
        /// happens, so otbl stays as the caller passed it and false is returned.
        /// </summary>
        public bool ConsultaTicket_Comunicacion_Baja_DA(ref DataTable otbl, string cliente)
        {
            bool resultado = false;
            try
            {
                ClsConexionMysql ocnn = new ClsConexionMysql();
                ClsQuerys oClsquerys = new ClsQuerys();
                otbl = ocnn.EjecutarConsulta(oClsquerys.objQuery_ConsultaTicket_Baja(cliente));
                resultado = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return resultado;
        }


        /// <summary>
        /// Fills tblGlobal from SP_CONSULTA_PENDIENTES_ESTADO_RESUMEN_BOL_NOTAS_BAJAS for codCli.
        /// Any exception propagates to the caller rather than becoming false.
        /// </summary>
        public bool ConsultaPendienteResumen_DA(ref DataTable tblGlobal, string codCli)
        {
            bool resultado = false;
            ClsConexionMysql ocnn = new ClsConexionMysql();
            string p_nomSP = "SP_CONSULTA_PENDIENTES_ESTADO_RESUMEN_BOL_NOTAS_BAJAS";
            try
            {
                resultado = ocnn.EjecutarConsultaSPBolNotasBaja(codCli, ref tblGlobal, p_nomSP);
                resultado = true;
             
            }
            catch (Exception ex)
            {
                resultado = false;
                throw ex;
            }
            return resultado;
        }

        /// <summary>
        /// True only when the first row's contar column reads exactly "0". A count such as "2", an
        /// empty result or an exception all give false.
        /// </summary>
        public bool ValidacionPendienteEstadoResumen_DA(string FechaEmision, string codcliente)
        {
            bool resultado = false;
            ClsConexionMysql ocnn = new ClsConexionMysql();
            DataTable otbl = new DataTable();
            string p_nomSP = "SP_CONSULTA_PENDIENTE_ESTADO_RESUMEN";
            try
            {
                // The helper both fills otbl by ref and returns a table. The returned one replaces
                // the local reference before the rows are checked.
                otbl = ocnn.SP_ConsultaEstadopendienteResumen(ref otbl, FechaEmision, codcliente, p_nomSP);
                if (otbl.Rows.Count > 0)
                {
                    if (otbl.Rows[0]["contar"].ToString() == "0")
                    {
                        resultado = true;
                    }
                    else
                    {
                        resultado = false;
                    }
                }else
                {
                    resultado = false;
                }
                
            }
            catch (Exception ex)
            {
                ex.ToString();
                otbl = null;
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// The result comes straight from the helper; an exception leaves resultado false.
        /// </summary>
        public bool ObtenerPedientesaEnvio_ComunicacionBaja_DA(ref DataTable otbl, string cliente)
        {
            bool resultado = false;
            try
            {
                ClsConexionMysql ocnn = new ClsConexionMysql();
                string p_nomSP = "SP_OBTENER_PENDIENTE_TODOS_COM_BAJA";
                resultado = ocnn.Ejecutar_OBTENER_PENDIENTE_COMUNICACION_BAJA(ref otbl, cliente,p_nomSP);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return resultado;
        }

        /// <summary>
        /// Runs the never-sent update for numCpe. The empty catch and the row-count check mean that
        /// both an exception and a zero-row update return false.
        /// </summary>
        public bool Actualizar_Cpes_Nunca_Enviados_Baja__DA(string numCpe)
        {
            bool resultado = false;
            ClsConexionMysql ocnn = new ClsConexionMysql();
            ClsQuerys oClsquerys = new ClsQuerys();
            try
            {
                if (ocnn.EjecutaComando(oClsquerys.queryActualizar_Cpes_Nunca_Enviados(numCpe)) > 0)
                {
                    resultado = true;
                }
            }
            catch
            {
            }
            return resultado;
        }

        #region CB


        /// <summary>
        /// oData is replaced by the CB summaries query result for the client.
        /// </summary>
        public bool ObtenerCbResumenes(ref DataTable oData, string cliente)
        {
            bool resultado = false;
            try
            {
                ClsConexionMysql ocnn = new ClsConexionMysql();
                ClsQuerys oClsquerys = new ClsQuerys();
                oData = ocnn.EjecutarConsulta(oClsquerys.ObtenerCbResumenes(cliente));
                
            }
            catch (Exception)
            {
                resultado = false;
            }

            return resultado;
        }

        /// <summary>
        /// numcpes is one string handed as is to the static ClsQuerys.ActualizarCbResumenBoletas.
        /// True needs at least one affected row, and exceptions are rethrown to the caller.
        /// </summary>
        public bool CambioEstadoCbResumenes(string cliente, string numcpes)
        {
            try
            {
                ClsConexionMysql ocnn = new ClsConexionMysql();
                if (ocnn.EjecutaComando(ClsQuerys.ActualizarCbResumenBoletas(cliente, numcpes)) > 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        #endregion
    }
}

/*
 * Reads from and writes to the intermediate MySQL database on behalf of callers that work per
 * client and per document. Most methods ask ClsQuerys_BD_Intermedia for the SQL text and run it on
 * a new ClsConexionMysql_BD_Intermedia created inside that call, so no connection or state carries
 * over between calls except the static logger. Every method returns a bool, and the readers hand
 * their rows back through a ref DataTable. Exceptions are caught and become a false result. The
 * SUNAT status update is the only method that also writes to the main database through
 * ClsConexionMysql and ClsQuerys, and it does so only after the intermediate update succeeds.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SEE_PRISATRO_BE;
using MySql.Data.MySqlClient;

namespace VELVIRIO
{
    public class Cls_Consulta_BD_Intermedia_DA 
    {
        /// <summary>
        /// Used only by the catch block of ObjUpdateEstado_SUNAT_INTERMEDIA_DA; every other method
        /// here drops its exception without logging it.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Cls_Consulta_BD_Intermedia_DA));

        /// <summary>
        /// Fetches header rows chosen by pUltimoregistroportal and codCli. otbl is replaced only
        /// after the query returns, so if the query throws, otbl keeps the caller's table and the
        /// method returns false.
        /// </summary>
        public bool ObjClsConsulta_BD_Intermedia_DA(ref DataTable otbl, string pUltimoregistroportal, string codCli)
        {
            ClsQuerys_BD_Intermedia objcls = new ClsQuerys_BD_Intermedia();
            ClsConexionMysql_BD_Intermedia objcon = new ClsConexionMysql_BD_Intermedia();
            bool estado = false;
            try
            {
                // estado becomes true as soon as the query returns without throwing, so an empty
                // table also counts as success; callers must check the row count themselves.
                otbl = objcon.EjecutaConsulta(objcls.objConsultaCabecera_BD_Inter(pUltimoregistroportal, codCli));
                estado = true;
            }
            catch (Exception ex)
            {
                estado = false;
                ex.ToString();
            }
            return estado;
        }

        /// <summary>
        /// Detail counterpart of ObjClsConsulta_BD_Intermedia_DA, with the same inputs and the same
        /// success and failure contract; only the query builder differs.
        /// </summary>
        public bool ObjClsConsultaDet_BD_Intermedia_DA(ref DataTable otbl, string pUltimoregistroportal, string codCli)
        {
            ClsQuerys_BD_Intermedia objcls = new ClsQuerys_BD_Intermedia();
            ClsConexionMysql_BD_Intermedia objcon = new ClsConexionMysql_BD_Intermedia();
            bool estado = false;
            try
            {
                otbl = objcon.EjecutaConsulta(objcls.objConsultaDetCabecera_BD_Inter(pUltimoregistroportal, codCli));
                estado = true;
            }
            catch (Exception ex)
            {
                estado = false;
                ex.ToString();
            }
            return estado;
        }

        public bool ObjConsultaCpesBDIntermedia_DA(ref DataTable otbl, string pCodCpe, string pSerie, string pFechaInicio, string pFechafin,
                                           string pEstadoSunat, string pCodMoneda)
        {
            bool estado = false;
            ClsQuerys_BD_Intermedia objcls = new ClsQuerys_BD_Intermedia();
            ClsConexionMysql_BD_Intermedia objcon = new ClsConexionMysql_BD_Intermedia();
            try
            {
                // The name array and the value array are matched by position, so both must stay
                // one element long and in the same order.
                otbl = objcon.EjecutaConsulta(objcls.ObjConsultaCpesWS(pCodCpe, pSerie, pFechaInicio, pFechafin, pEstadoSunat, pCodMoneda),
                    new object[] { "@pCodCpe" }, new object[] { pCodCpe });
                estado = true;
            }
            catch (Exception ex)
            {
                estado = false;
                ex.ToString();
            }
            return estado;
        }

        /// <summary>
        /// Writes the SUNAT response fields to the tbl_cpe_cabecera_inter row whose
        /// NUM_CPE_INTERMEDIA equals numcpe_inter. Only when that update reports success does it
        /// run ObjUpdateTXTRESP on the main connection, and it returns true only when both steps
        /// succeed. tipoCpe and codCli are used only by that second step. Any exception is logged
        /// and gives false.
        /// </summary>
        public bool ObjUpdateEstado_SUNAT_INTERMEDIA_DA(string tipoCpe, string fecha_envio_sunat, string ticket_recep, string fecha_recp, string fecha_gene_doc_sunat,
                                          string cod_resp_envio, string cod_est_sunat, string cod_est_doc, string flag_correo,
                                          string flag_num_intentos, string fecha_recp_doc2, string codCli, string txt_resp, string numcpe_inter)
        {
            bool estado = false;

            //Seguimos usando estos querys de CLASS_QUERYS, NO toda la DATA esta en BD INTERMEDIA
            ClsQuerys objcls = new ClsQuerys();
            ClsConexionMysql objcon = new ClsConexionMysql();
                      
            // This intermediate connection runs the parameterised UPDATE; objcon above serves the
            // second step against the main database.
            ClsConexionMysql_BD_Intermedia objClsConexionMysql_BD_Intermedia = new ClsConexionMysql_BD_Intermedia();
            try
            {
                string sql = string.Empty;
                //Ahora Actualiza en BD INTERMEDIA
                sql =     @"UPDATE tbl_cpe_cabecera_inter SET
                        FECHA_ENVIO_SUNAT = @FECHA_ENVIO_SUNAT,
                        TICKET_ID_RECEP_SUNAT = @TICKET_ID_RECEP_SUNAT,
                        FECHA_RECP_SUNAT = @FECHA_RECP_SUNAT,
                        FEC_GENE_DOC_SUNAT = @FEC_GENE_DOC_SUNAT,
                        COD_RPTA_ENVIO_SUNAT = @COD_RPTA_ENVIO_SUNAT,
                        COD_ESTADO_SUNAT = @COD_ESTADO_SUNAT,
                        COD_ESTADO_DOC = @COD_ESTADO_DOC,
                        FLAG_NUM_INT = @FLAG_NUM_INT,
                        FLAG_CORREO = @FLAG_CORREO,                    
                        FEC_RECP_DOC2 = @FEC_RECP_DOC2,
                        TXT_RESP = @TXT_RESP
                        WHERE NUM_CPE_INTERMEDIA  = @NUM_CPE_INTERMEDIA ";

                // These placeholders are all overwritten below, so each one ends up as either
                // DBNull.Value or an input string.
                object param1 = new object();  
                object param2 = new object();  
                object param3 = new object();  
                object param4 = new object();  
                object param5 = new object();  
                object param6 = new object();  
                object param7 = new object();  
                object param8 = new object();  
                object param9 = new object();  
                object param10 = new object(); 
                object param11 = new object(); 
                object param12 = new object();

                // Reformats by fixed character positions. Day comes from characters 0-1, month
                // from 3-4, year from 6-9, hour from 11-12, minute from 14-15 and second from
                // 17-18, so "dd/MM/yyyy HH:mm:ss" becomes "yyyy-MM-dd HH:mm:ss". Null or empty
                // input becomes SQL NULL. A non-empty string shorter than 19 characters makes
                // Substring throw, and the method then returns false.
                if (fecha_envio_sunat == null || fecha_envio_sunat == "") 
                    param1 = DBNull.Value;
                else
                    param1 = fecha_envio_sunat.Substring(6, 4) + "-" + fecha_envio_sunat.Substring(3, 2) + "-" + fecha_envio_sunat.Substring(0, 2) + " " + fecha_envio_sunat.Substring(11, 2) + ":" + fecha_envio_sunat.Substring(14, 2) + ":" + fecha_envio_sunat.Substring(17, 2);

                // Only null becomes SQL NULL here. An empty string is stored as empty text, unlike
                // the three date fields, which treat "" as NULL.
                if (ticket_recep == null) 
                    param2 = DBNull.Value;
                else
                    param2 = ticket_recep;

                // Uses the same positional date reordering and the same null or empty handling as
                // fecha_envio_sunat.
                if (fecha_recp == null || fecha_recp == "")
                    param3 = DBNull.Value;
                else
                    param3 = fecha_recp.Substring(6, 4) + "-" + fecha_recp.Substring(3, 2) + "-" + fecha_recp.Substring(0, 2) + " " + fecha_recp.Substring(11, 2) + ":" + fecha_recp.Substring(14, 2) + ":" + fecha_recp.Substring(17, 2);

                // Uses the same positional date reordering as the two dates above.
                if (fecha_gene_doc_sunat == null || fecha_gene_doc_sunat == "")
                    param4 = DBNull.Value;
                else
                    param4 = fecha_gene_doc_sunat.Substring(6, 4) + "-" + fecha_gene_doc_sunat.Substring(3, 2) + "-" + fecha_gene_doc_sunat.Substring(0, 2) + " " + fecha_gene_doc_sunat.Substring(11, 2) + ":" + fecha_gene_doc_sunat.Substring(14, 2) + ":" + fecha_gene_doc_sunat.Substring(17, 2);
                // This and the following text fields map only null to SQL NULL and pass any other
                // value, including "", through unchanged.
                if (cod_resp_envio == null) 
                    param5 = DBNull.Value;
                else
                    param5 = cod_resp_envio;

                if (cod_est_sunat == null)
                    param6 = DBNull.Value;
                else
                    param6 = cod_est_sunat;

                if (cod_est_doc == null)
                    param7 = DBNull.Value;
                else
                    param7 = cod_est_doc;

                if (flag_num_intentos == null)
                    param8 = DBNull.Value;
                else
                    param8 = flag_num_intentos;

                if (flag_correo == null)
                    param9 = DBNull.Value;
                else
                    param9 = flag_correo;

                // fecha_recp_doc2 is passed exactly as given, without the positional date
                // reordering applied to the other dates.
                if (fecha_recp_doc2 == null)
                    param10 = DBNull.Value;
                else
                    param10 = fecha_recp_doc2;

                if (txt_resp == null)
                    param11 = DBNull.Value;
                else
                    param11 = txt_resp;

                // The key is passed as-is with no DBNull substitution. A null numcpe_inter
                // therefore reaches the WHERE clause as a null value.
                param12 = numcpe_inter;

                //EJECUTAMOS EL UPDATE
                Object[] parametros_update = { "@FECHA_ENVIO_SUNAT"     , "@TICKET_ID_RECEP_SUNAT" , "@FECHA_RECP_SUNAT",  "@FEC_GENE_DOC_SUNAT"  , "@COD_RPTA_ENVIO_SUNAT"
                                             , "@COD_ESTADO_SUNAT"      , "@COD_ESTADO_DOC"        , "@FLAG_NUM_INT"   ,  "@FLAG_CORREO"      ,  "@FEC_RECP_DOC2"
                                             , "@TXT_RESP"              , "@NUM_CPE_INTERMEDIA" };

                // Values must line up position by position with parametros_update. param8 holds
                // flag_num_intentos for @FLAG_NUM_INT and param9 holds flag_correo for
                // @FLAG_CORREO, which is the reverse of their order in the method signature.
                Object[] valores_update = { param1           , param2       , param3       , param4          , param5
                                          , param6           , param7       , param8       , param9          , param10
                                          , param11          , param12 
                                             };
                // The bool from the intermediate update decides whether the main-database step
                // runs; if it is false, the method returns false without touching the main
                // database.
                estado = objClsConexionMysql_BD_Intermedia.EjecutaComandoConParametros(sql, parametros_update, valores_update);                
                if (estado)
                {                    
                    // EjecutaComando returning 0 is treated as failure, so the method returns
                    // false whenever this statement reports no affected rows.
                    if (objcon.EjecutaComando(objcls.ObjUpdateTXTRESP(tipoCpe, cod_est_doc, numcpe_inter, codCli)) == 0)
                    {
                        estado = false;
                    }
                    else
                    {
                        estado = true;
                    }               
                }
                return estado;
            }
            catch (Exception ex)
            {
                // Any exception here, including Substring on a short date string, is logged before
                // returning false.
                _log.Error(ex);
                estado = false;
                return estado;
            }
        }

        /// <summary>
        /// Runs the stored procedure sp_actualizarEstados_EnvioPortal with the status, the client
        /// and the numeric document id. The method is true only when EjecutarComandoSP returns
        /// exactly 1; 0 or any other value gives false. estadoV is filled by reference but never
        /// returned to the caller.
        /// </summary>
        public bool Actualizar_EstadoCpes_EnvioSunat_DA(string cod_estado_doc,string codCli, int numcpe_inter)
        {
            bool estado = false;
            DataTable estadoV = new DataTable();
            ClsConexionMysql_BD_Intermedia objClsConexionMysql_BD_Intermedia = new ClsConexionMysql_BD_Intermedia();
            try
            {
                if (objClsConexionMysql_BD_Intermedia.EjecutarComandoSP(cod_estado_doc, codCli, numcpe_inter, ref estadoV, "sp_actualizarEstados_EnvioPortal") == 1)
                        estado = true;

                return estado;
            }
            catch (Exception ex)
            {
                ex.ToString();
                estado = false;
                return estado;
            }

           
        }

        /// <summary>
        /// Loads the SUNAT and mail parameter rows for codCli into oData. True means only that no
        /// exception occurred.
        /// </summary>
        public bool ConsultaParametros_SUNAT_CORREO_DA(ref DataTable oData, string codCli)
        {
            bool estado = false;
            ClsQuerys_BD_Intermedia objcls = new ClsQuerys_BD_Intermedia();
            ClsConexionMysql_BD_Intermedia objcon = new ClsConexionMysql_BD_Intermedia();
            try
            {
                oData = objcon.EjecutaConsulta(objcls.ConsultaParametros_SUNAT_CORREO(codCli));
                estado = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                estado = false;
            }
            return estado;
        }

        /// <summary>
        /// Passes thirteen values plus cod_cli positionally to
        /// ObjUpdateParametros_Sunat_INTERMEDIA. The affected-row count from EjecutaComando is
        /// ignored, so the method returns true even when no row matched.
        /// </summary>
        public bool ObjActualizarParametros_SunatDA(string txt_valor_parametro1, string txt_valor_parametro2, string txt_valor_parametro3, string txt_valor_parametro4, string txt_valor_parametro5, string txt_valor_parametro6, string txt_valor_parametro7, string txt_valor_parametro8, string txt_valor_parametro9, string txt_valor_parametro10, string txt_valor_parametro11, string txt_valor_parametro12, string txt_valor_parametro13, string cod_cli)
        {
            bool estado = false;
            
            ClsConexionMysql_BD_Intermedia objcon = new ClsConexionMysql_BD_Intermedia();
            ClsQuerys_BD_Intermedia objcls = new ClsQuerys_BD_Intermedia();
            try
            {
                objcon.EjecutaComando(objcls.ObjUpdateParametros_Sunat_INTERMEDIA(txt_valor_parametro1, txt_valor_parametro2, txt_valor_parametro3, txt_valor_parametro4, txt_valor_parametro5, txt_valor_parametro6, txt_valor_parametro7, txt_valor_parametro8, txt_valor_parametro9, txt_valor_parametro10, txt_valor_parametro11, txt_valor_parametro12, txt_valor_parametro13, cod_cli));
                estado = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                estado = false;
            }
            return estado;
        }

        /// <summary>
        /// Looks up company data by numruc; the result arrives in oData only when no exception
        /// occurs.
        /// </summary>
        public bool Consulta_DatosEmpresa_BD_Inter_DA(ref DataTable oData, string numruc)
        {
            bool estado = false;            
            ClsQuerys_BD_Intermedia objcls = new ClsQuerys_BD_Intermedia();
            ClsConexionMysql_BD_Intermedia objcon = new ClsConexionMysql_BD_Intermedia();
            try
            {
                oData = objcon.EjecutaConsulta(objcls.Consulta_DatosEmpresa_BD_Inter(numruc));
                estado = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                estado = false;
            }
            return estado;
        }

        /// <summary>
        /// Updates the client identified by numruc. As with the parameter update, the row count is
        /// ignored, so success means only that nothing threw.
        /// </summary>
        public bool ObjActualizarCliente_BDIntermedia_DA(string numruc, string nom_rzn_social, string txt_dom_fis_emis, string txt_urb_emis, string txt_dpto_emis, string txt_prov_emis, string txt_distr_emis, string cod_ubi_emis)
        {
            bool estado = false;
            ClsConexionMysql_BD_Intermedia objcon = new ClsConexionMysql_BD_Intermedia();
            ClsQuerys_BD_Intermedia objcls = new ClsQuerys_BD_Intermedia();
            try
            {
                objcon.EjecutaComando(objcls.ObjUpdate_Cliente(numruc, nom_rzn_social, txt_dom_fis_emis, txt_urb_emis, txt_dpto_emis, txt_prov_emis, txt_distr_emis, cod_ubi_emis));
                estado = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                estado = false;
            }
            return estado;
        }

        /// <summary>
        /// The insert is run through EjecutaConsulta and the returned table is discarded, so the
        /// result reflects only whether an exception was raised.
        /// </summary>
        public bool ObjQueryInsertarCliente_BDIntermedia_DA(string numruc, string nom_rzn_social, string txt_dom_fis_emis, string txt_urb_emis, string txt_dpto_emis, string txt_prov_emis, string txt_distr_emis, string cod_ubi_emis)
        {
            bool estado = false;
            ClsConexionMysql_BD_Intermedia objcon = new ClsConexionMysql_BD_Intermedia();
            ClsQuerys_BD_Intermedia objcls = new ClsQuerys_BD_Intermedia();
            try
            {
                objcon.EjecutaConsulta(objcls.ObjQueryInsertarCliente(numruc, nom_rzn_social, txt_dom_fis_emis, txt_urb_emis, txt_dpto_emis, txt_prov_emis, txt_distr_emis, cod_ubi_emis));
                estado = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                estado = false;
            }
            return estado;
        }

        /// <summary>
        /// Takes the same arguments as ObjUpdateEstado_SUNAT_INTERMEDIA_DA but passes every raw
        /// string to the stored procedure sp_actualizarEstados_RespSunat. This method does no date
        /// reordering or DBNull substitution itself, and it returns the connection's bool directly.
        /// estadoV stays local.
        /// </summary>
        public bool ObjActualizarEstado_RespSunat_DA(string tipoCpe, string fecha_envio_sunat, string ticket_recep, string fecha_recp, string fecha_gene_doc_sunat,
                                          string cod_resp_envio, string cod_est_sunat, string cod_est_doc, string flag_correo,
                                          string flag_num_intentos, string fecha_recp_doc2, string codCli, string txt_resp, string numcpe_inter)
        {

            bool estado = false;

            ClsConexionMysql_BD_Intermedia objClsConexionMysql = new ClsConexionMysql_BD_Intermedia();
            
            DataTable estadoV= new DataTable();
            
            try
            {               

                estado = objClsConexionMysql.EjecutarComando_SP_Actualizar_Resp_Sunat(
                                                            ref estadoV, tipoCpe, fecha_envio_sunat, ticket_recep,
                                                            fecha_recp, fecha_gene_doc_sunat,
                                                            cod_resp_envio, cod_est_sunat, cod_est_doc, flag_correo,
                                                            flag_num_intentos, fecha_recp_doc2, codCli, txt_resp, numcpe_inter
                                                            , "sp_actualizarEstados_RespSunat");                                        
            }
            catch (Exception ex)
            {
                ex.ToString();
                estado = false;
            }

            return estado;
        }
       
        /// <summary>
        /// Has no filter input; it returns whatever rows QueryObtenerExtensionArchivo selects.
        /// </summary>
        public bool ObtenerExtension_Archivo_DA(ref DataTable oData)
        {
            bool estado = false;
            ClsQuerys_BD_Intermedia objcls = new ClsQuerys_BD_Intermedia();
            ClsConexionMysql_BD_Intermedia objcon = new ClsConexionMysql_BD_Intermedia();
            try
            {
                oData = objcon.EjecutaConsulta(objcls.QueryObtenerExtensionArchivo());
                estado = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                estado = false;
            }
            return estado;
        }

        /// <summary>
        /// Both helper objects are created inside the try block, so a failure while constructing
        /// them also yields false rather than an exception.
        /// </summary>
        public bool ConsultarParametros_DA(ref DataTable otbl, string cliente)
        {
            bool estado = false;
            try
            {
                ClsConexionMysql_BD_Intermedia objcon = new ClsConexionMysql_BD_Intermedia();
                ClsQuerys_BD_Intermedia objcls = new ClsQuerys_BD_Intermedia();

                otbl = objcon.EjecutaConsulta(objcls.Obj_ConsultarParametros(cliente));
                estado = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                estado = false;
            }
            return estado;
        }
        
    }
}

/*
 * Stores and reads electronic vouchers, their line items, client records, SUNAT connection
 * settings and counts of pending work in MySQL. Each method reports success as a bool and, for
 * reads, hands back a DataTable through a ref parameter. Every call builds its own
 * ClsConexionMysql and, where SQL text is needed, a fresh ClsQuerys or ClsQuerys_Mysql, so no
 * state is shared between methods or calls. Plain SQL runs through EjecutarConsulta or
 * EjecutaComando, while named stored procedures run through dedicated connection methods. Most
 * methods catch every exception and turn it into a false result, so callers see no exception
 * details.
 */
using MySql.Data.MySqlClient;
using SEE_PRISATRO_BE;
using System;
using System.Data;

namespace VELVIRIO
{
    public class ClsConsultasMysql_DA
    {
        /// <summary>
        /// Sends every header value to one query built by ObjQueryConsultaMYSql; when that query
        /// returns at least one row, it then runs Actualizar_EstadosCpes for the same intermediate
        /// voucher number and issuing client.
        /// </summary>
        public bool ObjInsertarCabeceraMysql_DA(ref DataTable oData, string pNUM_CPE_INTERMEDIA,
           string pCOD_TIP_CPE, string pCOD_MND, string pCOD_ESTADO_DOC, string pCOD_ESTADO_SUNAT,
           string pCOD_ERROR_SUNAT, string pCOD_CLIENTE_EMIS, string pTXT_SERIE, string pTXT_CORRELATIVO,
           string pCOD_TIP_ESCENARIO, string pTXT_PLACA, string pNUM_IDEN_RECP, string pCOD_TIP_NIF_RECP,
           string pNOM_RZN_SOC_RECP, string pTXT_DMCL_FISC_RECEP, decimal pMNT_TOT_GRAVADAS,
           decimal pMNT_TOT_INAFECTAS, decimal pMNT_TOT_EXONERADAS, decimal pMNT_TOT_GRATUITAS,
           decimal pMNT_TOT_DESC_GLOBAL, decimal pMNT_TOT_IGV, decimal pMNT_TOT_IGV_ISC,
           decimal pMNT_TOT_BASE_IMPONIBLE, decimal pMNT_TOT_PERCEPCION, decimal pMNT_TOT_A_PERCIBIR,
           decimal pMNT_TOT, string pTXT_DESCR_MOTIVO_BAJA, string pCOD_TIP_NC_ND_REF, string pTXT_CORRELATIVO_CPE_REF,
           string pTXT_SERIE_REF, string pCOD_CPE_REF, string pTXT_SUSTENTO, string pFEC_EMIS, string pFEC_RECP_DOC1,
           string pFLAG_NUM_INT, string pFLAG_ENVIO_BOLETAS, string pCOD_IDEN_CB, string COD_IDEN_RD,
           string pCOD_IDEN_COM_BAJA, string pFEC_GENER_BAJA, string TXT_CORREO, string FLAG_CORREO, string TXT_RESP)
        {
            bool bRpta = false;
            // Starting from an empty table means the caller still gets a non-null table, with no
            // rows, if the query below throws.
            oData = new DataTable();
            ClsConexionMysql ObjConex = new ClsConexionMysql();
            ClsQuerys_Mysql qy = new ClsQuerys_Mysql();
            try
            {
                // All header values travel in a single query string, and the rows it returns
                // decide whether the follow-up update runs.
                oData = ObjConex.EjecutarConsulta(qy.ObjQueryConsultaMYSql(pNUM_CPE_INTERMEDIA,
         pCOD_TIP_CPE, pCOD_MND, pCOD_ESTADO_DOC, pCOD_ESTADO_SUNAT,
         pCOD_ERROR_SUNAT, pCOD_CLIENTE_EMIS, pTXT_SERIE, pTXT_CORRELATIVO,
         pCOD_TIP_ESCENARIO, pTXT_PLACA, pNUM_IDEN_RECP, pCOD_TIP_NIF_RECP,
         pNOM_RZN_SOC_RECP, pTXT_DMCL_FISC_RECEP, pMNT_TOT_GRAVADAS,
         pMNT_TOT_INAFECTAS, pMNT_TOT_EXONERADAS, pMNT_TOT_GRATUITAS,
         pMNT_TOT_DESC_GLOBAL, pMNT_TOT_IGV, pMNT_TOT_IGV_ISC,
         pMNT_TOT_BASE_IMPONIBLE, pMNT_TOT_PERCEPCION, pMNT_TOT_A_PERCIBIR,
         pMNT_TOT, pTXT_DESCR_MOTIVO_BAJA, pCOD_TIP_NC_ND_REF, pTXT_CORRELATIVO_CPE_REF,
         pTXT_SERIE_REF, pCOD_CPE_REF, pTXT_SUSTENTO, pFEC_EMIS, pFEC_RECP_DOC1,
                    pFLAG_NUM_INT, pFLAG_ENVIO_BOLETAS, pCOD_IDEN_CB, COD_IDEN_RD,
         pCOD_IDEN_COM_BAJA, pFEC_GENER_BAJA, TXT_CORREO, FLAG_CORREO, TXT_RESP));




                // An empty result skips the state update entirely and reports false.
                if (oData.Rows.Count == 0)
                {
                    bRpta = false;
                }
                else
                {
                    // The state update is keyed only by intermediate number and issuing client,
                    // and it runs only after the header query has returned rows.
                    int ESTADO_UPDATE = ObjConex.EjecutaComando(qy.Actualizar_EstadosCpes(pNUM_CPE_INTERMEDIA, pCOD_CLIENTE_EMIS));
                    if (ESTADO_UPDATE == 0)
                        bRpta = false;
                    else
                        bRpta = true;


                    bRpta = true;


                }


            }
            catch (Exception exm)
            {
                exm.ToString();
                bRpta = false;
            }

            return bRpta;


        }



        /// <summary>
        /// Stores one line item of a voucher. The discount arrives as a string while the other
        /// amounts are decimals, and all of them pass unchanged to ObjQueryDetcabecera. Here the
        /// intermediate number is an int, while the header method takes it as a string.
        /// </summary>
        public bool InsertDetalleCabecera_MYSQL_DA(
                  int NUM_LIN_ITEM
                , string COD_UNID_ITEM
                , decimal CANT_UNID_ITEM
                , decimal VAL_VTA_ITEM
                , string COD_TIP_AFECT_IGV_ITEM
                , decimal PRC_VTA_UNIT_ITEM
                , string MNT_DSCTO_ITEM
                , decimal MNT_IGV_ITEM
                , string TXT_DESC_ITEM
                , string COD_ITEM
                , decimal VAL_UNIT_ITEM
                , string COD_TIP_SIST_ISC
                , decimal MNT_ISC_ITEM
                , int NUM_CPE_INTERMEDIA
                , string COD_CLIENTE_EMIS
                , string numCpe)
        {
            bool bRpta = false;
            try
            {
                ClsConexionMysql ObjConex = new ClsConexionMysql();
                ClsQuerys_Mysql qry = new ClsQuerys_Mysql();


                // A nonzero count from EjecutaComando gives true; zero gives false, and an
                // exception also gives false.
                if (ObjConex.EjecutaComando(qry.ObjQueryDetcabecera(NUM_LIN_ITEM
                , COD_UNID_ITEM
                , CANT_UNID_ITEM
                , VAL_VTA_ITEM
                , COD_TIP_AFECT_IGV_ITEM
                , PRC_VTA_UNIT_ITEM
                , MNT_DSCTO_ITEM
                , MNT_IGV_ITEM
                , TXT_DESC_ITEM
                , COD_ITEM
                , VAL_UNIT_ITEM
                , COD_TIP_SIST_ISC
                , MNT_ISC_ITEM
                , NUM_CPE_INTERMEDIA
                , COD_CLIENTE_EMIS
                , numCpe)) != 0)
                {
                    bRpta = true;
                }
                else
                {
                    bRpta = false;
                }



            }
            catch (Exception exm)
            {
                exm.ToString();
                bRpta = false;
            }

            return bRpta;
        }


        /// <summary>
        /// True only means the query ran. An empty table for an unknown codCli still returns true,
        /// so callers must check the row count.
        /// </summary>
        public bool objConsultaUltimoRegistroMYsql_DA(ref DataTable otbl, string codCli)
        {
            bool bRpta = false;
            ClsConexionMysql ObjConex = new ClsConexionMysql();
            ClsQuerys_Mysql qy = new ClsQuerys_Mysql();
            try
            {
                // otbl is not reset beforehand, so when this throws, the caller keeps whatever
                // table it passed in.
                otbl = ObjConex.EjecutarConsulta(qy.objQueryConsultarUltimoRegistroMYsql(codCli));
                bRpta = true;
            }
            catch (Exception ex)
            {
                bRpta = false;
                ex.ToString();
            }
            return bRpta;


        }

        /// <summary>
        /// Unlike its sibling methods there is no try block here, so a connection or query
        /// exception reaches the caller. When the method does return, the result is true.
        /// </summary>
        public bool objConsultarUltimoDetalleMYsql_DA(ref DataTable otbl)
        {
            bool bRpta = false;
            ClsConexionMysql ObjConex = new ClsConexionMysql();
            ClsQuerys_Mysql qy = new ClsQuerys_Mysql();

            otbl = ObjConex.EjecutarConsulta(qy.objQueryConsultarDetalleMYsql());
            bRpta = true;
            return bRpta;
        }

        /// <summary>
        /// Names and values travel as two parallel arrays matched by position, so both must list
        /// the eight fields in the same order and with the same length.
        /// </summary>
        public bool ObjQueryInsertarCliente_DA(string numruc, string nom_rzn_social
            , string txt_dom_fis_emis, string txt_urb_emis, string txt_dpto_emis
            , string txt_prov_emis, string txt_distr_emis, string cod_ubi_emis)
        {
            bool bRpta = false;
            ClsConexionMysql ObjConex = new ClsConexionMysql();
            ClsQuerys qy = new ClsQuerys();
            try
            {
                // The affected-row count is discarded, so true means only that no exception was
                // thrown; an insert that changed zero rows still reports true.
                ObjConex.EjecutaComando(qy.ObjQueryInsertarCliente(),
              new object[] { "@numruc", "@nom_rzn_social", "@txt_dom_fis_emis", "@txt_urb_emis", "@txt_dpto_emis", "@txt_prov_emis", "@txt_distr_emis", "@cod_ubi_emis" },
              new object[] { numruc, nom_rzn_social, txt_dom_fis_emis, txt_urb_emis, txt_dpto_emis, txt_prov_emis, txt_distr_emis, cod_ubi_emis });
                bRpta = true;
            }
            catch (Exception ex)
            {

                ex.ToString();
                bRpta = false;
            }

            return bRpta;
        }



        public bool ObjActualizarCliente_Portal_DA(string numruc, string nom_rzn_social
           , string txt_dom_fis_emis, string txt_urb_emis, string txt_dpto_emis
           , string txt_prov_emis, string txt_distr_emis, string cod_ubi_emis, string resolucion)
        {
            bool bRpta = false;
            ClsConexionMysql ObjConex = new ClsConexionMysql();
            ClsQuerys qy = new ClsQuerys();
            try
            {
                // The row count is ignored here as well, so success only means the command did not
                // throw.
                ObjConex.EjecutaComando(qy.ObjUpdate_Cliente(),
              new object[] { "@numruc", "@nom_rzn_social", "@txt_dom_fis_emis", "@txt_urb_emis", "@txt_dpto_emis", "@txt_prov_emis", "@txt_distr_emis", "@cod_ubi_emis", "@resolucion" },
              new object[] { numruc, nom_rzn_social, txt_dom_fis_emis, txt_urb_emis, txt_dpto_emis, txt_prov_emis, txt_distr_emis, cod_ubi_emis, resolucion });
                bRpta = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                bRpta = false;
            }

            return bRpta;
        }



        /// <summary>
        /// Updates the web service user and password and the SMTP mail settings for one client.
        /// </summary>
        public bool ObjActualizar_SunatDA(string wsUser, string wsPass, string vCorreo
            , string vContra, string vSMTP, string vPuerto, string vSSL, string vCorreo_Contribuyente
            , string cod_cli)
        {
            bool bRpta = false;
            ClsConexionMysql ObjConex = new ClsConexionMysql();
            ClsQuerys qy = new ClsQuerys();
            try
            {
                int cantidad = ObjConex.EjecutaComando(qy.ObjUpdate_Sunat(),
              new object[] { "@wsUser", "@wsPass", "@vCorreo", "@vContra", "@vSMTP", "@vPuerto", "@vSSL", "@vCorreo_Contribuyente", "@cod_cli" },
              new object[] { wsUser, wsPass, vCorreo, vContra, vSMTP, vPuerto, vSSL, vCorreo_Contribuyente, cod_cli });
                // Only a positive row count gives true, so a cod_cli that matches no row reports
                // false even though no error occurred.
                if (cantidad > 0)
                {
                    bRpta = true;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                bRpta = false;
            }

            return bRpta;


        }




        /// <summary>
        /// Updates service name, template and certificate paths, day flags, PDF path, logo, retry
        /// count and mode flags for one client in a single command with fifteen positional
        /// parameters.
        /// </summary>
        public bool ObjActualizarParam_Logo_DiasEnvio_SunatDA(string wsNomService, string vRutaPlantilla
          , string vPassCertificado, string vNomCertificado, string vRutaTemporal, string vTemplateFirmado
          , string vFlagdiasResumen, string vFlagdiasBaja, string vFlagdiasFact_Boleta
          , string vRutaPDF, string vLogo, string vnumintentos, string vflagmanual, string vflagHomologacion, string cod_cli)
        {
            bool bRpta = false;
            ClsQuerys qy = new ClsQuerys();
            ClsConexionMysql ObjConex = new ClsConexionMysql();
            try
            {
                // The count comparison happens inline: for example, 1 changed row gives true and 0
                // gives false.
                bRpta = ObjConex.EjecutaComando(qy.ObjUpdateParam_Logo_DiasEnvio_Sunat(),
               new object[] { "@wsNomService", "@vRutaPlantilla", "@vPassCertificado", "@vNomCertificado", "@vRutaTemporal", "@vTemplateFirmado", "@vFlagdiasResumen",
               "@vFlagdiasBaja", "@vFlagdiasFact_Boleta", "@vRutaPDF", "@vLogo", "@vnumintentos", "@vflagmanual", "@vflagHomologacion", "@cod_cli" },
               new object[] { wsNomService, vRutaPlantilla, vPassCertificado, vNomCertificado, vRutaTemporal, vTemplateFirmado, vFlagdiasResumen,
               vFlagdiasBaja, vFlagdiasFact_Boleta, vRutaPDF, vLogo, vnumintentos, vflagmanual, vflagHomologacion, cod_cli }) > 0;
            }
            catch (Exception ex)
            {
                ex.ToString();
                bRpta = false;
            }

            return bRpta;
        }



        /// <summary>
        /// Loads the stored SUNAT parameters of one client into dMaestro.
        /// </summary>
        public bool ObtenerClienteParametro_Sunat_DA(ref DataTable dMaestro, string CodCliente)
        {

            bool bRpta = false;
            // The table is reset up front so the caller never sees stale rows from an earlier
            // call.
            dMaestro = new DataTable();
            ClsConexionMysql ObjConex = new ClsConexionMysql();
            ClsQuerys qy = new ClsQuerys();
            try
            {
                dMaestro = ObjConex.EjecutarConsulta(qy.ObtenerClienteParametro(CodCliente));
                bRpta = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                // On failure the table becomes null rather than empty, so callers must test for
                // null whenever this returns false.
                dMaestro = null;
                bRpta = false;
            }

            return bRpta;
        }

        /// <summary>
        /// Reads SUNAT data for one RUC. On failure oData is left as the caller passed it, because
        /// it is not reset first.
        /// </summary>
        public bool ObjConsultar_SUNAT_DA(ref DataTable oData, string numruc)
        {
            bool bRpta = false;
            ClsConexionMysql Cn = new ClsConexionMysql();
            ClsQuerys qy = new ClsQuerys();
            try
            {
                oData = Cn.EjecutarConsulta(qy.ConsultarDatosSunat(numruc));
                bRpta = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                bRpta = false;
            }
            return bRpta;


        }


        /// <summary>
        /// Reads a client by RUC through ObjConsulta_Cliente. True only means the query ran, and an
        /// empty table is possible.
        /// </summary>
        public bool ObjConsultar_Cliente_DA(ref DataTable oData, string numruc)
        {
            bool bRpta = false;
            ClsConexionMysql Cn = new ClsConexionMysql();
            ClsQuerys qy = new ClsQuerys();
            try
            {
                oData = Cn.EjecutarConsulta(qy.ObjConsulta_Cliente(numruc));
                bRpta = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                bRpta = false;
            }
            return bRpta;


        }

        /// <summary>
        /// Hands the whole call to Cls_EnvioCorreo_DA, so its result and its error handling are
        /// whatever that class provides.
        /// </summary>
        public bool ObtenerPendienteEnvioCorreo_DA(ref DataTable oData, string cod_cli_emis)
        {
            bool bRpta = false;
            bRpta = new Cls_EnvioCorreo_DA().ObtenerPendienteEnvioCorreo_DA(ref oData, cod_cli_emis);
            return bRpta;
        }





        /// <summary>
        /// Reads SUNAT state rows for one issuing client.
        /// </summary>
        public bool ObjConsultaEstado_SUNAT_DA(ref DataTable oData, string codCli)
        {
            bool bRpta = false;
            ClsConexionMysql Cn = new ClsConexionMysql();
            ClsQuerys qy = new ClsQuerys();
            try
            {
                oData = Cn.EjecutarConsulta(qy.ObjConsultaEstado_SUNAT(codCli));
                bRpta = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                bRpta = false;
            }
            return bRpta;

        }


        /// <summary>
        /// Reads the send-to-SUNAT state of one client's vouchers; as with the other reads, zero
        /// rows still count as success.
        /// </summary>
        public bool ObjConsultaEstado_CpesEnvioSunat_DA(ref DataTable oData, string codCli)
        {
            bool bRpta = false;
            ClsConexionMysql Cn = new ClsConexionMysql();
            ClsQuerys qy = new ClsQuerys();
            try {
                oData = Cn.EjecutarConsulta(qy.ObjConsultaEstado_CpesEnvioSunat(codCli));
                bRpta = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                bRpta = false;
            }
            return bRpta;

        }



        /// <summary>
        /// Uses ClsQuerys_Mysql rather than ClsQuerys for the query text, and takes no filter, so
        /// every portal client row is returned.
        /// </summary>
        public bool ConsultaClientesPortal_DA(ref DataTable oData)
        {
            bool bRpta = false;

            ClsConexionMysql Cn = new ClsConexionMysql();
            ClsQuerys_Mysql qy = new ClsQuerys_Mysql();
            try
            {

                oData = Cn.EjecutarConsulta(qy.ConsultaClientesPortal());


                bRpta = true;

            }
            catch (Exception ex)
            {
                bRpta = false;
                ex.ToString();
            }

            return bRpta;



        }



        /// <summary>
        /// The bool comes straight from EjecutarConsultaSP, which also fills oData through ref, for
        /// the named procedure with client and scenario as inputs.
        /// </summary>
        public bool ObjConsultaEstado_EnvioPortalCpes_DA(ref DataTable oData, string codCli, string cod_escenario)
        {
            bool bRpta = false;
            ClsConexionMysql Cn = new ClsConexionMysql();
            try
            {

                bRpta = Cn.EjecutarConsultaSP(codCli, cod_escenario, ref oData, "sp_consultaEstados_EnvioCpes_AlPortal");

            }
            catch (Exception ex)
            {
                ex.ToString();
                bRpta = false;
            }
            return bRpta;

        }



        /// <summary>
        /// Same helper and inputs as the portal-state query, but a different procedure. The
        /// exception is dropped without being kept.
        /// </summary>
        public bool ObjConsultaResp_CpesEnvioSunat_DA(ref DataTable oData, string codCli, string cod_escenario)
        {
            bool bRpta = false;
            ClsConexionMysql Cn = new ClsConexionMysql();
            try
            {

                bRpta = Cn.EjecutarConsultaSP(codCli, cod_escenario, ref oData, "sp_consultaResp_EnvioASunat");

            }
            catch (Exception)
            {


                bRpta = false;
            }
            return bRpta;

        }



        /// <summary>
        /// Passes the procedure name together with the five keys to a connection method written for
        /// that procedure, and returns its bool unchanged.
        /// </summary>
        public bool ActualizarFlag_RespDA(string tipoCpe, string cod_est_doc, string numCpe, string numcpe_inter, string codCli)
        {
            bool bRpta = false;
            ClsConexionMysql Cn = new ClsConexionMysql();
            string nomSP = "SP_ACTUALIZAR_FLAG_RESPUESTA_SUNAT";

            try
            {

                bRpta = Cn.SP_ACTUALIZAR_FLAG_RESP_SUNAT(tipoCpe, cod_est_doc,
                    numCpe, numcpe_inter, codCli, nomSP);

            }
            catch (Exception ex)
            {
                ex.ToString();
                bRpta = false;
            }


            return bRpta;
        }




        /// <summary>
        /// Lists clients through ClsQuerys.ConsultaClientesInter, with no filter.
        /// </summary>
        public bool ConsultaClientesInter_DA(ref DataTable oData)
        {
            bool bRpta = false;

            ClsConexionMysql Cn = new ClsConexionMysql();
            ClsQuerys qy = new ClsQuerys();
            try
            {

                oData = Cn.EjecutarConsulta(qy.ConsultaClientesInter());


                bRpta = true;

            }
            catch (Exception ex)
            {
                bRpta = false;
                ex.ToString();
            }

            return bRpta;



        }



        /// <summary>
        /// The caller ends up with the table that EjecutarSPSinParametros returns, replacing the
        /// one passed by ref.
        /// </summary>
        public bool ConsultaCantidadCorreosPendientes_DA(ref DataTable oData)
        {
            bool bRpta = false;

            ClsConexionMysql Cn = new ClsConexionMysql();

            string nomSP = "SP_CONSULTA_SI_EXISTEN_CORREOS_PENDIENTES_ENVIO";

            try
            {

                oData = Cn.EjecutarSPSinParametros(ref oData, nomSP);



                bRpta = true;

            }
            catch (Exception)
            {
                bRpta = false;
            }

            return bRpta;



        }









        /// <summary>
        /// Unlike the other response query, this one takes only the client key and no scenario,
        /// through a connection method written for it.
        /// </summary>
        public bool ObjConsultaResp_CpesEnvioSunat_Retencion_DA(ref DataTable oData, string codCli)
        {
            bool bRpta = false;
            ClsConexionMysql Cn = new ClsConexionMysql();
            try
            {

                bRpta = Cn.ConsultaResp_EnvioSunat_Retencion(codCli, ref oData, "sp_consultaResp_EnvioASunat_Retencion");

            }
            catch (Exception ex)
            {
                ex.ToString();

                bRpta = false;
            }
            return bRpta;

        }



        /// <summary>
        /// The retention flag is updated with plain SQL from ClsQuerys rather than through a stored
        /// procedure, and the method reports true only when at least one row changed.
        /// </summary>
        public bool ActualizarFlag_RespRetencionDA(string tipoCpe, string cod_est_doc, string numcpe_inter, string codCli)
        {
            bool bRpta = false;
            ClsConexionMysql Cn = new ClsConexionMysql();
            ClsQuerys qy = new ClsQuerys();

            try
            {

                int cantidad = Cn.EjecutaComando(qy.ObjUpdateResp_Retencion(tipoCpe, cod_est_doc,
                    numcpe_inter, codCli));

                if (cantidad > 0)
                {
                    bRpta = true;
                }

            }
            catch (Exception ex)
            {
                ex.ToString();
                bRpta = false;
            }


            return bRpta;
        }




        /// <summary>
        /// The procedure name goes to a connection method written just for it, and that method's
        /// bool is returned unchanged.
        /// </summary>
        public bool ConsultaClientesPortal_UBL_2_1_DA(ref DataTable oData)
        {
            bool bRpta = false;

            ClsConexionMysql Cn = new ClsConexionMysql();

            string NomSP = "SP_CONSULTA_CLIENTES_UBL_2_1";



            try
            {

                bRpta = Cn.SP_CONSULTA_CLIENTES_UBL_2_1(ref oData, NomSP);


            }
            catch (Exception ex)
            {
                bRpta = false;
                ex.ToString();
            }

            return bRpta;



        }



        /// <summary>
        /// Each of the following count checks runs one parameterless stored procedure, replaces
        /// oData with the returned table, and reports true whenever no exception occurs.
        /// </summary>
        public bool ConsultaCantidadTicketsResumPendientes_DA(ref DataTable oData)
        {
            bool bRpta = false;

            ClsConexionMysql Cn = new ClsConexionMysql();


            string nomSP = "SP_CONSULTA_SI_EXISTEN_TICKETS_RESUMEN_PENDIENTES";

            try
            {

                oData = Cn.EjecutarSPSinParametros(ref oData, nomSP);

                bRpta = true;

            }
            catch (Exception)
            {
                bRpta = false;
            }

            return bRpta;



        }



        /// <summary>
        /// Checks for pending cancellation-notice tickets; the caller reads the count from the
        /// returned table.
        /// </summary>
        public bool ConsultaCantidadTicketsBaja_DA(ref DataTable oData)
        {
            bool bRpta = false;

            ClsConexionMysql Cn = new ClsConexionMysql();


            string nomSP = "SP_CONSULTA_SI_EXISTEN_TICKETS_COMUNICACION_BAJA_PENDIENTES";

            try
            {

                oData = Cn.EjecutarSPSinParametros(ref oData, nomSP);

                bRpta = true;

            }
            catch (Exception)
            {
                bRpta = false;
            }

            return bRpta;



        }




        /// <summary>
        /// Checks for cancellation notices that have not yet been processed.
        /// </summary>
        public bool ConsultaCantidadComunicacionesBaja_DA(ref DataTable oData)
        {
            bool bRpta = false;

            ClsConexionMysql Cn = new ClsConexionMysql();


            string nomSP = "SP_CONSULTA_SI_EXISTEN_COMUNICACION_BAJA_PENDIENTES";

            try
            {

                oData = Cn.EjecutarSPSinParametros(ref oData, nomSP);

                bRpta = true;

            }
            catch (Exception)
            {
                bRpta = false;
            }

            return bRpta;



        }




        /// <summary>
        /// The bare catch traps anything thrown, with the same false result as catching Exception.
        /// </summary>
        public bool ConsultaCantidadCpesPorDeclarar_DA(ref DataTable oData)
        {
            bool bRpta = false;

            ClsConexionMysql Cn = new ClsConexionMysql();


            string nomSP = "SP_CONSULTA_SI_EXISTEN_CPES_DECLARACION_PENDIENTES";

            try
            {

                oData = Cn.EjecutarSPSinParametros(ref oData, nomSP);

                bRpta = true;

            }
            catch
            {
                bRpta = false;
            }

            return bRpta;



        }



        /// <summary>
        /// Checks for dispatch-guide vouchers waiting to be declared.
        /// </summary>
        public bool ConsultaCantidadCpesGuiaRemisionPorDeclarar_DA(ref DataTable oData)
        {
            bool bRpta = false;

            ClsConexionMysql Cn = new ClsConexionMysql();


            string nomSP = "SP_CONSULTA_SI_EXISTEN_CPES_GUIA_REMISION_DECLARACION_PENDIENTES";

            try
            {

                oData = Cn.EjecutarSPSinParametros(ref oData, nomSP);

                bRpta = true;

            }
            catch
            {
                bRpta = false;
            }

            return bRpta;



        }






        /// <summary>
        /// Checks for dispatch-guide vouchers still waiting to be loaded.
        /// </summary>
        public bool ConsultaCantidadCpesGuiaRemisionPorCargar_DA(ref DataTable oData)
        {
            bool bRpta = false;

            ClsConexionMysql Cn = new ClsConexionMysql();


            string nomSP = "SP_CONSULTA_SI_EXISTEN_CPES_GUIA_REMISION_POR_CARGAR_PENDIENTES";

            try
            {

                oData = Cn.EjecutarSPSinParametros(ref oData, nomSP);

                bRpta = true;

            }
            catch (Exception)
            {
                bRpta = false;
            }

            return bRpta;



        }




        /// <summary>
        /// Checks for vouchers still waiting to be grouped into a summary.
        /// </summary>
        public bool ConsultaCantidadCpesPorGenerarResumen_DA(ref DataTable oData)
        {
            bool bRpta = false;

            ClsConexionMysql Cn = new ClsConexionMysql();


            string nomSP = "SP_CONSULTA_SI_EXISTEN_CPES_POR_GENERAR_RESUMEN";

            try
            {

                oData = Cn.EjecutarSPSinParametros(ref oData, nomSP);

                bRpta = true;

            }
            catch (Exception)
            {
                bRpta = false;
            }

            return bRpta;



        }



    }










}

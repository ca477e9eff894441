/*
 * Moves invoicing documents between MySQL sources. The intermediate database is reached through
 * ClsConexionMysql_BD_Intermedia, the web invoicing database through
 * ClsConexionMysql_FacturadorWeb, and remission guides are read through ClsConexionMysql. Read
 * methods fill a caller-owned DataTable from a named stored procedure, keyed by client code or
 * document number. Update methods set flags on one document, and insert methods hand a header and
 * its child collections to the intermediate connection. Every method creates its own connection
 * object, so no state is shared between calls. Error handling differs by group: reads and flag
 * updates return false on an exception, inserts rethrow it, and the remission-guide methods have
 * no handler.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using log4net;
using SEE_PRISATRO_BE;
using VELVIRIO;

namespace VELVIRIO
{
    public class Cls_Proceso_Carga_DA
    {
        #region INTERMEDIA

        /// <summary>
        /// Reads headers for client codCli from the intermediate database. otbl is passed by ref,
        /// so the connection may replace the caller's table with a new instance.
        /// </summary>
        public bool ObjClsConsulta_BD_Intermedia_DA(ref DataTable otbl, string codCli)
        {
            ClsConexionMysql_BD_Intermedia ocnn = new ClsConexionMysql_BD_Intermedia();
            bool resultado = false;

            string p_nomSP = "SP_CARGAR_CABECERA_UBL_2_1";
            try
            {
                resultado = ocnn.EjecutarConsultaSP_CABECERA(codCli, ref otbl, p_nomSP);
            }
            catch (Exception ex)
            {
                // The exception is neither logged nor rethrown, and the string built by ToString
                // is discarded, so the caller only sees false.
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }

        /// <summary>
        /// Detail lines are requested by document number and client code together, and both are
        /// forwarded to the procedure.
        /// </summary>
        public bool ObjClsConsultaDet_BD_Intermedia_DA(ref DataTable otbl, string pnumcpe,string codCli)
        {
            ClsConexionMysql_BD_Intermedia ocnn = new ClsConexionMysql_BD_Intermedia();
            string p_nomSP = "SP_CARGAR_DETALLE_INTER_UBL_2_1";
            bool resultado = false;

            try
            {
                resultado = ocnn.EjecutarConsultaSP_DET_CABECERA(pnumcpe,codCli, ref otbl, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }



        public bool ObjClsConsultaCred_Cuota_Intermedia_DA(ref DataTable otbl, string pnumcpe)
        {
            ClsConexionMysql_BD_Intermedia ocnn = new ClsConexionMysql_BD_Intermedia();
            string p_nomSP = "SP_CARGAR_CREDITO_CUOTA_INTER_UBL_2_1";
            bool resultado = false;

            try
            {
                // EjecutarConsultaSP_CREDITO_CUOTA takes the procedure name as an argument, which
                // is why the advance and retention readers below reuse it with their own procedure
                // names.
                resultado = ocnn.EjecutarConsultaSP_CREDITO_CUOTA(pnumcpe,  ref otbl, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }


        /// <summary>
        /// Same helper as the credit-installment read, pointed at SP_CARGAR_ANTICIPO_INTER_UBL_2_1,
        /// with the same swallow-and-return-false handling.
        /// </summary>
        public bool ObjClsConsultaAnticipo_Intermedia_DA(ref DataTable otbl, string pnumcpe)
        {
            ClsConexionMysql_BD_Intermedia ocnn = new ClsConexionMysql_BD_Intermedia();
            string p_nomSP = "SP_CARGAR_ANTICIPO_INTER_UBL_2_1";
            bool resultado = false;

            try
            {
                resultado = ocnn.EjecutarConsultaSP_CREDITO_CUOTA(pnumcpe, ref otbl, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }


        /// <summary>
        /// Same helper again with the retention procedure, keyed only by the document number.
        /// </summary>
        public bool ObjClsConsultaRetenciones_Intermedia_DA(ref DataTable otbl, string pnumcpe)
        {
            ClsConexionMysql_BD_Intermedia ocnn = new ClsConexionMysql_BD_Intermedia();
            string p_nomSP = "SP_CARGAR_RETENCIONES_INTER_UBL_2_1";
            bool resultado = false;

            try
            {
                resultado = ocnn.EjecutarConsultaSP_CREDITO_CUOTA(pnumcpe, ref otbl, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }

        /// <summary>
        /// Lists clients from the intermediate database. No filter is passed, so whatever
        /// SP_CONSULTA_CLIENTE returns lands in oData.
        /// </summary>
        public bool ConsultaClientesPortal_DA(ref DataTable oData)
        {
            bool resultado = false;
            ClsConexionMysql_BD_Intermedia ocnn = new ClsConexionMysql_BD_Intermedia();
            string p_nomSP = "SP_CONSULTA_CLIENTE";
            try
            {
                resultado = ocnn.EjecutarConsultaSP_CLIENTE(ref oData, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }

        /// <summary>
        /// Updates the load flag of one intermediate document, identified by its int key. The
        /// result is whatever the connection reports, or false on an exception.
        /// </summary>
        public bool ActualizarFlagCarga_DA(int pnumcpeinter)
        {
            bool resultado = false;
            ClsConexionMysql_BD_Intermedia ocnn = new ClsConexionMysql_BD_Intermedia();
            string nomSP = "SP_ACTUALIZAR_FLAGCARGA";
            try
            {
                resultado = ocnn.EjecutarComando_ActualizarFlagSP(pnumcpeinter, nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }
        #endregion

        #region FACTURADORWEB
        /// <summary>
        /// Reads emitters from the web invoicing database.
        /// Cls_Resp_Sunat_FacturadorWeb_DA.ConsultaEmisor_DA runs the same procedure through the
        /// same helper.
        /// </summary>
        public bool ConsultaClientesFacturador_DA(ref DataTable oData)
        {
            bool resultado = false;
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            string p_nomSP = "SP_CONSULTA_EMISOR_FACTURADOR";
            try
            {
                resultado = ocnn.EjecutarConsultaSP_EMISOR(ref oData, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }

        /// <summary>
        /// Headers from the web invoicing database for client pcodCli.
        /// ObjConsulta_Cargar_Detalle_cabecera_DA takes a document number plus the same client code
        /// for the matching lines.
        /// </summary>
        public bool ObjConsulta_Cargar_cabecera_DA(ref DataTable otbl, string pcodCli)
        {
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            bool resultado = false;

            string p_nomSP = "SP_CARGAR_DATOS_CABECERA";
            try
            {
                resultado = ocnn.EjecutarConsulta_SP_CARGAR_CABECERA(pcodCli, ref otbl, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }

        public bool ObjConsulta_Cargar_Detalle_cabecera_DA(ref DataTable otbl, string pnumcpe, string codCli)
        {
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            string p_nomSP = "SP_CARGAR_DATOS_DETALLE";
            bool resultado = false;

            try
            {
                resultado = ocnn.EjecutarConsulta_SP_CARGAR_DET_CABECERA(pnumcpe, codCli, ref otbl, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }

        /// <summary>
        /// Credit installments, advances and retentions of one web-invoicing document all go
        /// through EjecutarConsulta_SP_CargarDatosGen. It takes only the document number and a
        /// procedure name, so each reader differs only in that name.
        /// </summary>
        public bool ObjConsulta_Cargar_Credito_cuotas_DA(ref DataTable otbl, string pnumcpe)
        {
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            string p_nomSP = "SP_CARGAR_CREDITO_CUOTA";
            bool resultado = false;

            try
            {
                resultado = ocnn.EjecutarConsulta_SP_CargarDatosGen(pnumcpe, ref otbl, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }

        /// <summary>
        /// Loads advance payments of one document through SP_CARGAR_ANTICIPOS, on the
        /// web-invoicing connection, as ObjConsulta_Cargar_Anticipos_DA does.
        /// </summary>
        public bool ObjConsulta_Cargar_Anticipo_DA(ref DataTable otbl, string pnumcpe)
        {
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            string p_nomSP = "SP_CARGAR_ANTICIPOS";
            bool resultado = false;

            try
            {
                resultado = ocnn.EjecutarConsulta_SP_CargarDatosGen(pnumcpe, ref otbl, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }

        public bool ObjConsulta_Cargar_Anticipos_DA(ref DataTable otbl, string pnumcpe)
        {
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            string p_nomSP = "SP_CARGAR_ANTICIPOS";
            bool resultado = false;

            try
            {
                resultado = ocnn.EjecutarConsulta_SP_CargarDatosGen(pnumcpe, ref otbl, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }
        public bool ObjConsulta_Cargar_Retenciones_DA(ref DataTable otbl, string pnumcpe)
        {
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            string p_nomSP = "SP_CARGAR_RETENCIONES";
            bool resultado = false;

            try
            {
                resultado = ocnn.EjecutarConsulta_SP_CargarDatosGen(pnumcpe, ref otbl, p_nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }

        /// <summary>
        /// The guide readers have no try block, so any exception from ClsConexionMysql reaches the
        /// caller instead of becoming false.
        /// </summary>
        public bool ObjConsulta_Cargar_cabecera_GuiaRemision_DA(ref DataTable otbl, string pcodCli)
        {
            ClsConexionMysql ocnn = new ClsConexionMysql();
            string p_nomSP = "SP_CARGAR_DATOS_CABECERA_GUIA_REMISION";

            // The helper receives parameter names and values as two arrays that pair up by
            // position. Here each array holds exactly one entry.
            string nombreParam = "pcodCliente";
            string valorParam = pcodCli;
            object[] lstNombresParam = { nombreParam };
            object[] lstValoresParam = { valorParam };

            // otbl is passed by value even though this method takes it by ref. The helper can
            // therefore fill the caller's table but cannot swap it for another instance.
            return ocnn.EjecutarSpConParametros(p_nomSP, lstNombresParam, lstValoresParam, otbl);
        }

        public bool ObjConsulta_Cargar_Detalle_cabecera_GuiaRemision_DA(ref DataTable otbl, string pnumcpe)
        {
            ClsConexionMysql ocnn = new ClsConexionMysql();
            string p_nomSP = "SP_CARGAR_DATOS_DETALLE_GUIA_REMISION";

            // Lines of one guide are selected by the single parameter pNUM_CPE.
            string nombreParam = "pNUM_CPE";
            string valorParam = pnumcpe;
            object[] lstNombresParam = { nombreParam };
            object[] lstValoresParam = { valorParam };

            return ocnn.EjecutarSpConParametros(p_nomSP, lstNombresParam, lstValoresParam, otbl);
        }

        #region UPDATE
        /// <summary>
        /// Updates the send flag of one web-invoicing document identified by its int number.
        /// Exceptions become false.
        /// </summary>
        public bool objActualizar_Flag_Carga_Facturador_DA(int pNumCpe)
        {
            bool resultado = false;
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            string nomSP = "SP_ACTUALIZAR_FLAG_CARGA_ENVIO_PORTAL";
            try
            {
                resultado = ocnn.EjecutarComando_Actualizar_Flag_Carga_Facturador(pNumCpe, nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }
        

        /// <summary>
        /// The guide number arrives as text and is converted with int.Parse before the update; for
        /// example "00125" becomes 125. Null, non-numeric or out-of-range text throws, and with no
        /// handler here that exception goes straight to the caller.
        /// </summary>
        public bool objActualizar_Flag_Carga_Facturador_GuiaRemision_DA(string pNumCpe)
        {
            ClsConexionMysql_FacturadorWeb ocnn = new ClsConexionMysql_FacturadorWeb();
            string nomSP = "SP_ACTUALIZAR_FLAG_CARGA_ENVIO_GUIA_REMISION_PORTAL"; 
            return ocnn.EjecutarComando_Actualizar_Flag_Carga_Facturador_GuiaRemision(int.Parse(pNumCpe), nomSP);
        }
        #endregion
        #endregion

        #region INSERT

        public bool ObjInsertar_Cpes_Intermedia_DA(FAC_CABECERA_INTER oCabecera, System.Collections.Generic.ICollection<FAC_DET_CABECERA_INTER> ldetalles, System.Collections.Generic.ICollection<FAC_CREDITO_CUOTA_INTER> lcreditoCuota, System.Collections.Generic.ICollection<FAC_ANTICIPO_INTER> lanticipo,  ref string mensaje)
        {
            bool resultado = false;
            ClsConexionMysql_BD_Intermedia ocnn = new ClsConexionMysql_BD_Intermedia();
            try
            {
                // Header, details, installments and advances go to the connection in a single
                // call. mensaje is ref so the connection can hand text back to the caller.
                resultado = ocnn.SP_INSERTAR_CPES_INTER(oCabecera, ldetalles, lcreditoCuota , lanticipo, ref mensaje);
            }
            catch (Exception ex)
            {
                // The bare throw passes the original exception on with its stack, so insert
                // failures reach the caller as exceptions rather than as false.
                resultado = false;
                ex.ToString();
                throw;
            }
            return resultado;
        }

        /// <summary>
        /// Notes variant of the full insert: the same header, details and installments, but no
        /// advance collection.
        /// </summary>
        public bool ObjInsertar_Cpes_Notas_Intermedia_DA(FAC_CABECERA_INTER oCabecera, System.Collections.Generic.ICollection<FAC_DET_CABECERA_INTER> ldetalles, System.Collections.Generic.ICollection<FAC_CREDITO_CUOTA_INTER> lcreditocuota, ref string mensaje)
        {
            bool resultado = false;
            ClsConexionMysql_BD_Intermedia ocnn = new ClsConexionMysql_BD_Intermedia();
            try
            {
                resultado = ocnn.SP_INSERTAR_CPES_NOTAS_INTER(oCabecera, ldetalles, lcreditocuota, ref mensaje);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
                throw;
            }
            return resultado;
        }

        /// <summary>
        /// Header-only insert; no detail, installment or advance collections are sent.
        /// </summary>
        public bool ObjInsertar_Cpes_CB_Intermedia_DA(FAC_CABECERA_INTER oCabecera, ref string mensaje)
        {
            bool resultado = false;
            ClsConexionMysql_BD_Intermedia ocnn = new ClsConexionMysql_BD_Intermedia();
            try
            {
                resultado = ocnn.SP_INSERTAR_CPES_CB_INTER(oCabecera, ref mensaje);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
                throw;
            }
            return resultado;
        }

        #endregion

        /// <summary>
        /// Updates the send flag in the intermediate database through
        /// GARTALIO_ACTUALIZARFLAG_ENVIO_INTERMEDIA. It uses ActualizarFlag_Intermedia rather than
        /// the helper behind ActualizarFlagCarga_DA, but both take an int key and return false on
        /// exceptions.
        /// </summary>
        public bool ActualizarFlagCarga_Intermedia_DA(int pnumcpeinter)
        {
            bool resultado = false;
            ClsConexionMysql_BD_Intermedia ocnn = new ClsConexionMysql_BD_Intermedia();
            string nomSP = "GARTALIO_ACTUALIZARFLAG_ENVIO_INTERMEDIA";
            try
            {
                resultado = ocnn.ActualizarFlag_Intermedia(pnumcpeinter, nomSP);
            }
            catch (Exception ex)
            {
                resultado = false;
                ex.ToString();
            }
            return resultado;
        }
    }
}

/*
 * Builds MySQL query text for lookup tables, the main and sub menus, login checks, stored
 * parameter paths and the latest document number. Nothing runs here: each method returns a string,
 * and the caller executes it on its own connection. Text arguments pass through Escapar before
 * they are concatenated, so a quote inside them cannot end the SQL literal. No state is shared
 * between calls.
 */
using System;
using System.Linq;
using MySql.Data.MySqlClient;

namespace VELVIRIO
{
    public class ClsQuerysTablasSecundarias
    {
        public string QueryMoneda()
        {
            String queryString = "SELECT m.COD_MND, m.TXT_DESCR FROM tbl_tipo_moneda as m;";
            return queryString;
        }

        public string QueryCorrelativo()
        {
            String queryString = "select TXT_CORRELATIVO FROM tbl_cpe_cabecera";
            return queryString;
        }

        public string QueryTipoDocumento()
        {
            String queryString = @"SELECT tipocpe.COD_TIP_CPE,tipocpe.TXT_DESCR_CPE,tipocpe.FLG_ESTD FROM tbl_cpe as tipocpe;";
            return queryString;
        }

        public string QueryEstadoSunat()
        {
            String queryString = "SELECT estad_sunat.COD_ESTD_SUNAT,estad_sunat.TXT_DESCR FROM tbl_estd_sunat as estad_sunat;";
            return queryString;
        }

        public string QueryEstadoDoc()
        {
            String queryString = "select doc.COD_ESTAD_SUNAT,doc.TXT_DESCR_ESTAD_DOC from tbl_estado_doc as doc;";
            return queryString;
        }
        public string QueryMenuPrincipal()
        {
            // Only options with active flag '1' and order 0 count as top-level entries. Unlike
            // QueryObtenerMenuPrincipal, this list ignores the user's profile.
            String queryString = "select Opc.ID_OPCION, Opc.DESCR__OPCION , Opc.URL_PAGINA from tbl_opciones as Opc where Opc.FLAG_ESTADO = '1' and Opc.ID_ORDEN = 0;";
            return queryString;
        }

        #region Consultar datos para el Login

        public string QueryObtenerUsuario(string pusuario, string ppassword)
        {
            // COUNT(*) always yields one row, and it is 0 when no active user matches both code
            // and password. The caller can test the count without reading any user data.
            String queryString = "SELECT COUNT(*) as contar FROM tbl_usuario as u where COD_USUARIO = '" + Escapar(pusuario) + "'  and PASSWORD = '" + Escapar(ppassword) + "' and Flag_Estado = '1'";
            return queryString;
        }

        public string QueryObtenerMenuPrincipal(string pcodusario)
        {
            // Joins the user to its profile and the profile to its options, keeping active options
            // of order 0 for an active user. A user whose profile has no linked options gets no
            // rows.
            string queryString = "select Opc.ID_OPCION, Opc.DESCR__OPCION , Opc.URL_PAGINA from tbl_perfil as p inner Join tbl_perfil_opcion as p_opcion on p.ID_PERFIL = p_opcion.perfil_id inner join tbl_opciones as Opc on Opc.ID_OPCION = p_opcion.opcion_id inner join tbl_usuario as U on U.ID_PERFIL = p.ID_PERFIL Where Opc.FLAG_ESTADO = '1' and U.COD_USUARIO = '" + Escapar(pcodusario) + "' and U.Flag_Estado = '1' and Opc.ID_ORDEN = 0;";
            return queryString;
        }


        public string QueryObtenerSubMenu(string pcodusario, int porden)
        {
            // porden is an int, so it is concatenated without escaping. Passing 0 gives the same
            // filter as QueryObtenerMenuPrincipal.
            string queryString = "select Opc.ID_OPCION, Opc.DESCR__OPCION , Opc.URL_PAGINA from tbl_perfil as p inner Join tbl_perfil_opcion as p_opcion on p.ID_PERFIL = p_opcion.perfil_id inner join tbl_opciones as Opc on Opc.ID_OPCION = p_opcion.opcion_id inner join tbl_usuario as U on U.ID_PERFIL = p.ID_PERFIL Where Opc.FLAG_ESTADO = '1' and U.COD_USUARIO = '" + Escapar(pcodusario) + "' and U.Flag_Estado = '1' and Opc.ID_ORDEN = " + porden + "; ";
            return queryString;
        }

        
        public string QueryConsulta_Usuario_Cliente(string pusuario, string ppassword)
        {
            // The join on NUM_RUC_EMIS returns the user together with the client that shares its
            // tax number. An inactive user, or a tax number with no client row, returns nothing.
            String queryString = "select u.COD_USUARIO,c.NUM_COD_CLIENTE, u.NUM_RUC_EMIS, c.NOM_RZN_SOC_EMIS from tbl_usuario u inner join tbl_cliente c on u.NUM_RUC_EMIS = c.NUM_RUC_EMIS " +
                "where u.COD_USUARIO = '" + Escapar(pusuario) + "'  and u.PASSWORD = '" + Escapar(ppassword) + "' and u.Flag_Estado = '1'";
            return queryString;
        }

        /// <summary>
        /// Builds the same SQL as queryObtenerRutaJSON; only the parameter code decides which
        /// stored value comes back.
        /// </summary>
        public static string queryObtenerRutaXML_PDF(string cod_parametro)
        {
            /// query para consultar ruta xml
            string queryString = "select TXT_VALOR_PARAMETRO from tbl_aplicacion_parametros where COD_PARAMETRO = '" + Escapar(cod_parametro) + "';";
            return queryString;
        }

        public string queryObtenerUltimoCorrelativo(string ptipocpe, string pserie, string codEmis)
        {
            // The subquery finds the highest correlative for the series, type and emitter,
            // skipping rows whose COD_IDEN_CB is 'C'. The outer DISTINCT returns that value once
            // even when several headers share it, and returns no rows when nothing matches.
            string queryString = "SELECT DISTINCT TXT_CORRELATIVO FROM tbl_cpe_cabecera WHERE TXT_CORRELATIVO = " +
                "(SELECT MAX(TXT_CORRELATIVO) from tbl_cpe_cabecera where TXT_SERIE = '" + Escapar(pserie) + "' and COD_TIP_CPE = '" + Escapar(ptipocpe) + "' and COD_CLIENTE_EMIS = '" + Escapar(codEmis) + "' AND COD_IDEN_CB <> 'C') AND COD_CLIENTE_EMIS = '" + Escapar(codEmis) + "';";
            return queryString;
        }

        public string queryObtenerRutaJSON(string cod_parametro)
        {
            string queryString = "select TXT_VALOR_PARAMETRO from tbl_aplicacion_parametros where COD_PARAMETRO = '" + Escapar(cod_parametro) + "';";

            return queryString;
        }
        #endregion

        private static string Escapar(string valor)
        {
            // Null becomes an empty string before MySqlHelper.EscapeString escapes quotes and
            // backslashes, so a null argument ends up as '' in the SQL.
            return MySqlHelper.EscapeString(valor ?? string.Empty);
        }
    }
}

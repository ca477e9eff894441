/*
 * Credential checks against MySQL. One counts matching users, one fetches the user-client rows,
 * and two call stored procedures whose result is true when any row comes back. Only
 * Consulta_Usuario_ClienteDA catches query failures; the others let them propagate to the caller.
 */
using System;
using System.Data;

namespace VELVIRIO
{
    public class ClsUsuario_DA
    {
       

        /// <summary>
        /// True only when the user-and-password query counts at least one match; a query failure
        /// throws to the caller.
        /// </summary>
        public bool ObtenerUsuarioDA(ref DataTable oData, string pusuario, string ppassword)
        {
            bool oResultado = false;
            ClsConexionMysql ConMYSQL = new ClsConexionMysql(); ClsQuerysTablasSecundarias objQuerys = new ClsQuerysTablasSecundarias();
            oData = ConMYSQL.EjecutarConsulta(objQuerys.QueryObtenerUsuario(pusuario, ppassword));
            if (oData.Rows.Count > 0 && Convert.ToInt32(oData.Rows[0]["contar"]) > 0) { oResultado = true; }

            return oResultado;
        }


        public bool Consulta_Usuario_ClienteDA(ref DataTable oData, string pusuario, string ppassword)
        {
            // Returns false both for an empty result and for a failed query, so the caller cannot
            // tell the two apart from the result alone.
            bool resultado = false;
            ClsConexionMysql ConMYSQL = new ClsConexionMysql(); ClsQuerysTablasSecundarias objQuerys = new ClsQuerysTablasSecundarias();

            try
            {
                oData = ConMYSQL.EjecutarConsulta(objQuerys.QueryConsulta_Usuario_Cliente(pusuario, ppassword));

                if (oData.Rows.Count > 0) { resultado = true; }
                else { resultado = false; }

            }
            catch (Exception e) { e.ToString(); resultado = false; }

            return resultado;
        }

        public bool ValidarUsuario_EnvioCpes_DA(ref DataTable oData, int pcodcliente, string pusuario, string ppassword)
        {
            // The procedure receives the client code as well as the user and password, and the
            // table it returns replaces oData.
            bool resultado = false;
            ClsConexionMysql ConMYSQL = new ClsConexionMysql();
            oData = ConMYSQL.Ejecutar_ConsultaSP(ref oData, pcodcliente, pusuario, ppassword, "sp_validaUsuario");
            if (oData.Rows.Count > 0) { resultado = true; }
            return resultado;
        }

        public bool ValidarUsuario_ActualizarResp_DA(ref DataTable oData, string pusuario, string ppassword)
        {
            // Uses ClsConexionMysql_BD_Intermedia, a separate connection class from the other
            // checks, and a procedure that takes only user and password, with no client code.
            bool resultado = false;
            ClsConexionMysql_BD_Intermedia ConMYSQL = new ClsConexionMysql_BD_Intermedia();
            oData = ConMYSQL.Ejecutar_ConsultaValidaSP(ref oData, pusuario, ppassword, "sp_validaUsuario_RespSunat");
            if (oData.Rows.Count > 0) { resultado = true; }
            return resultado;
        }

    }
}

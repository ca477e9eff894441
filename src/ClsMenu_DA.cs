/*
 * Loads a user's main menu and submenu rows as DataTables by building a query from the user code
 * and running it on a new MySQL connection object, returning rows through a ref parameter.
 */
using System;
using System.Data;
using log4net;

using MySql.Data.MySqlClient;
using SEE_PRISATRO_BE;

namespace VELVIRIO
{
    public class ClsMenu_DA
    {
        public bool ObtenermenuPrincipal_DA(ref DataTable oData,string pcodusuario) 
        { 
            bool rpta = false;
            ClsConexionMysql oFunConexionMySQL = new ClsConexionMysql();
            
            ClsQuerysTablasSecundarias csO_Query = new ClsQuerysTablasSecundarias();

            oData = oFunConexionMySQL.EjecutarConsulta(csO_Query.QueryObtenerMenuPrincipal(pcodusuario));
            // Set unconditionally because there is no try block here, so a failing query throws to
            // the caller instead of returning false.
            rpta = true;
            return rpta;
        }

        public bool ObtenerSubmenuPrincipal_DA(ref DataTable oData, string pcodusuario, int porden)
        {
            bool rpta = false;
            ClsConexionMysql oFunConexionMySQL = new ClsConexionMysql();
           
            ClsQuerysTablasSecundarias csO_Query = new ClsQuerysTablasSecundarias();
            try
            {
                oData = oFunConexionMySQL.EjecutarConsulta(csO_Query.QueryObtenerSubMenu(pcodusuario, porden));
                rpta = true;
            }catch(Exception ex)
            {
                ex.ToString();
                // A failing query returns false and leaves oData as passed in, unlike the
                // main-menu method.
                rpta = false;
            }

            return rpta;
        }
    }
}

/*
 * Reads a client's parameter table from the main database through ClsConexionMysql. The two
 * methods differ only in which ClsQuerys builder produces the SQL.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace VELVIRIO
{
    public class Cls_Parametros_DA
    {

        /// <summary>
        /// dMaestro is first reset to an empty table and then replaced by the query result. On an
        /// exception it is set to null, so callers must check the return value before using it.
        /// </summary>
        public bool ObtenerParametrosDA(ref DataTable dMaestro, string CodCliente)
        {
            bool estado = false;
            dMaestro = new DataTable();
            
            ClsConexionMysql objcon = new ClsConexionMysql();
            ClsQuerys objcls = new ClsQuerys();

            try
            {
                dMaestro = objcon.EjecutarConsulta(objcls.queryObtenerParametros(CodCliente));
                estado = true;
            }
            catch (Exception)
            {
                dMaestro = null;
                estado = false;
            }
            
            return estado;
        }


        /// <summary>
        /// Uses queryObtenerParametros_Intermedia, yet runs on the main ClsConexionMysql
        /// connection, not the intermediate one. A failure leaves dMaestro null.
        /// </summary>
        public bool ObtenerParametrosINTERMEDIA_DA(ref DataTable dMaestro, string CodCliente)
        {
            bool estado = false;
            dMaestro = new DataTable();

            ClsConexionMysql objcon = new ClsConexionMysql();
            ClsQuerys objcls = new ClsQuerys();

            try
            {
                dMaestro = objcon.EjecutarConsulta(objcls.queryObtenerParametros_Intermedia(CodCliente));
                estado = true;
            }
            catch (Exception)
            {
                dMaestro = null;
                estado = false;
            }

            return estado;
        }
    }
}

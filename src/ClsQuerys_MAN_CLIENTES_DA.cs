/*
 * Reads and writes client rows in tbl_cliente directly against MySQL. Each method opens its own
 * connection from the DbConexionMySql connection string and closes it before returning. Insert and
 * update take their values from a FAC_CABECERA header, bind them as command parameters through
 * Texto, and report success as a bool, turning any database error into false. The lookup returns a
 * DataTable and lets errors reach the caller. Insert and update name the db_intermedia_desarrollo
 * schema explicitly, while the lookup resolves tbl_cliente against the connection's default
 * database.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using System.Configuration;
using SEE_PRISATRO_BE;

namespace VELVIRIO
{
    public class ClsQuerys_MAN_CLIENTES_DA
    {
        public bool INSERT_MAN_CLIENTE(FAC_CABECERA oCabecera)
        {
            // The connection string is read before the try block. A missing entry therefore throws
            // NullReferenceException to the caller instead of returning false.
            MySqlConnection myConn = new MySqlConnection(ConfigurationManager.ConnectionStrings["DbConexionMySql"].ToString());
            bool primerValor = false;
            try
            {
                myConn.Open();
                // The UBL versions and NIF type are written as fixed literals, the same values
                // UPDATE_MAN_CLIENTE sets.
                string query = "INSERT INTO `db_intermedia_desarrollo`.`tbl_cliente` (tbl_cliente.NUM_RUC_EMIS, tbl_cliente.NOM_RZN_SOC_EMIS, tbl_cliente.TXT_VERS_UBL, tbl_cliente.TXT_VERS_ESTRUCT_UBL, " +
                    "tbl_cliente.COD_TIP_NIF_EMIS, tbl_cliente.TXT_DMCL_FISC_EMIS, tbl_cliente.TXT_URB_EMIS, tbl_cliente.TXT_DPTO_EMIS, tbl_cliente.TXT_PROV_EMIS, tbl_cliente.TXT_DISTR_EMIS, " +
                    "tbl_cliente.COD_UBI_EMIS) values(@ruc, @razon, '2.0', '1.0', '6', @domicilio, " +
                    "@urb, @dpto, @prov, @distr, @ubigeo);";
                MySqlCommand command = new MySqlCommand(query, myConn);
                command.Parameters.AddWithValue("@ruc", Texto(oCabecera.NUM_RUC_EMIS));
                command.Parameters.AddWithValue("@razon", Texto(oCabecera.NOM_RZN_SOC_EMIS));
                command.Parameters.AddWithValue("@domicilio", Texto(oCabecera.TXT_DMCL_FISC_EMIS));
                command.Parameters.AddWithValue("@urb", Texto(oCabecera.TXT_URB_EMIS));
                command.Parameters.AddWithValue("@dpto", Texto(oCabecera.TXT_DPTO_EMIS));
                command.Parameters.AddWithValue("@prov", Texto(oCabecera.TXT_PROV_EMIS));
                command.Parameters.AddWithValue("@distr", Texto(oCabecera.TXT_DISTR_EMIS));
                command.Parameters.AddWithValue("@ubigeo", Texto(oCabecera.COD_UBI_EMIS));
                command.ExecuteNonQuery();
                primerValor = true;
            }
            catch (Exception ex)
            {
                // A failure opening the connection or running the command ends here and only sets
                // the result to false. The exception is neither logged nor rethrown.
                ex.ToString();
                primerValor = false;
            }
            // Close runs on both the success and the error path; calling it on a connection that
            // never opened is allowed.
            myConn.Close();
            return primerValor;
        }

        public bool UPDATE_MAN_CLIENTE(FAC_CABECERA oCabecera)
        {
            MySqlConnection myConn = new MySqlConnection(ConfigurationManager.ConnectionStrings["DbConexionMySql"].ToString());
            bool primerValor = false;
            try
            {
                myConn.Open();
                string query = "UPDATE `db_intermedia_desarrollo`.`tbl_cliente` SET tbl_cliente.NOM_RZN_SOC_EMIS = @razon, tbl_cliente.TXT_VERS_UBL = '2.0', tbl_cliente.TXT_VERS_ESTRUCT_UBL = '1.0', " +
                    "tbl_cliente.COD_TIP_NIF_EMIS = '6', tbl_cliente.TXT_DMCL_FISC_EMIS = @domicilio, tbl_cliente.TXT_URB_EMIS = @urb, " +
                    "tbl_cliente.TXT_DPTO_EMIS = @dpto, tbl_cliente.TXT_PROV_EMIS = @prov, tbl_cliente.TXT_DISTR_EMIS = @distr, " +
                    "tbl_cliente.COD_UBI_EMIS = @ubigeo WHERE tbl_cliente.NUM_RUC_EMIS = @ruc;";
                MySqlCommand command = new MySqlCommand(query, myConn);
                command.Parameters.AddWithValue("@razon", Texto(oCabecera.NOM_RZN_SOC_EMIS));
                command.Parameters.AddWithValue("@domicilio", Texto(oCabecera.TXT_DMCL_FISC_EMIS));
                command.Parameters.AddWithValue("@urb", Texto(oCabecera.TXT_URB_EMIS));
                command.Parameters.AddWithValue("@dpto", Texto(oCabecera.TXT_DPTO_EMIS));
                command.Parameters.AddWithValue("@prov", Texto(oCabecera.TXT_PROV_EMIS));
                command.Parameters.AddWithValue("@distr", Texto(oCabecera.TXT_DISTR_EMIS));
                command.Parameters.AddWithValue("@ubigeo", Texto(oCabecera.COD_UBI_EMIS));
                command.Parameters.AddWithValue("@ruc", Texto(oCabecera.NUM_RUC_EMIS));
                command.ExecuteNonQuery();
                // true means the statement ran, not that a row changed: a tax number with no
                // matching row still returns true.
                primerValor = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                primerValor = false;
            }
            myConn.Close();
            return primerValor;
        }

        public DataTable CONSULTA_MAN_CLIENTES(string numruc)
        {
            DataTable dtDatos = new DataTable("Datos");
            MySqlConnection myConn = new MySqlConnection(ConfigurationManager.ConnectionStrings["DbConexionMySql"].ToString());
            try
            {
                myConn.Open();

                // SELECT * returns every column, so the DataTable's columns follow the table
                // definition. No match gives an empty table, not null.
                MySqlCommand command = new MySqlCommand("SELECT * FROM tbl_cliente where NUM_RUC_EMIS = @ruc", myConn);
                command.Parameters.AddWithValue("@ruc", numruc ?? string.Empty);
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(command);
                dataAdapter.Fill(dtDatos);
            }
            catch (Exception ex)
            {
                ex.ToString();
                // Unlike insert and update, this method rethrows errors, and the finally block
                // still closes the connection.
                throw;
            }
            finally
            {
                myConn.Close();
            }

            return dtDatos;
        }

        private static string Texto(object valor)
        {
            // Null becomes an empty string, so no parameter is bound as null; any other value is
            // bound as its ToString form.
            return valor == null ? string.Empty : valor.ToString();
        }
    }
}

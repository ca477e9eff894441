/*
 * Runs SQL text against the SQL Server database named by the ConexionSqlServer app setting,
 * opening one connection per call. EjecutaConsulta handles reads and returns the first result set
 * as a DataTable. EjecutaComando handles writes and returns the affected row count. Both release
 * the connection and command on failure and then rethrow, so errors reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace VELVIRIO
{
    /// <summary>
    /// SQL text is executed exactly as given, with no parameters, so callers build the complete
    /// statement themselves.
    /// </summary>
    public class ClsConexionSqlServer
    {
        /// <summary>
        /// Returns the loaded rows. Any exception is rethrown once the connection is released, so an
        /// empty result and a failure can be told apart.
        /// </summary>
        public DataTable EjecutaConsulta(string sConsulta)
        {
            // No ToString is applied, so a missing key does not throw on this line; the failure
            // appears later inside the try block, where it is rethrown.
            string connectionString = System.Configuration.ConfigurationManager.AppSettings["ConexionSqlServer"];
            DataTable table = new DataTable();
            SqlCommand command = new SqlCommand();
            command.CommandTimeout = 100;
            SqlDataReader dr = null;
            SqlConnection connection = new SqlConnection();

            try
            {
                connection.ConnectionString = connectionString;
                connection.Open();

                // If the connection reports Closed, the empty table is returned and no query runs.
                if (connection.State == ConnectionState.Closed)
                    return table;

                command.CommandText = sConsulta;
                command.CommandType = CommandType.Text;
                command.Connection = connection;

                dr = command.ExecuteReader();

                table.Load(dr);

                connection.Close();

                connection.Dispose(); command.Dispose(); dr.Dispose();
                connection = null; command = null; dr = null;
            }
            catch (Exception ex)
            {
                connection.Close();

                connection.Dispose();
                command.Dispose();
                if (dr != null) dr.Dispose();
                connection = null;
                command = null;
                dr = null;
                throw;
            }
            return table;
        }

        /// <summary>
        /// Returns the affected row count from ExecuteNonQuery. Any exception is rethrown once the
        /// connection is released. It connects with the same setting as EjecutaConsulta.
        /// </summary>
        public int EjecutaComando(string sComando)
        {
            string connectionString = System.Configuration.ConfigurationManager.AppSettings["ConexionSqlServer"];
            int resultado = 0;

            SqlCommand command = new SqlCommand();
            SqlConnection connection = new SqlConnection();

            try
            {
                connection.ConnectionString = connectionString;
                connection.Open();

                if (connection.State == ConnectionState.Closed)
                    return resultado;

                command.CommandText = sComando;
                command.CommandType = CommandType.Text;
                command.Connection = connection;

                // For statements other than INSERT, UPDATE and DELETE, ExecuteNonQuery returns -1,
                // so a result of -1 is different from 0 rows changed.
                resultado = command.ExecuteNonQuery();

                connection.Close();
                connection.Dispose();
                command.Dispose();
                connection = null;
                command = null;
            }
            catch (Exception ex)
            {
                connection.Close();
                connection.Dispose();
                command.Dispose();
                connection = null;
                command = null;
                throw;
            }

            return resultado;
        }
    }
}

/*
 * Wraps MySQL access for the rest of the program: each public method reads the "ConexionMysql" app
 * setting, opens its own connection, runs one text command or stored procedure, and closes it
 * before returning. No connection or command is shared between calls, so the methods can be called
 * in any order. Failures are caught and turned into a plain result such as 0, false or an empty
 * table rather than thrown. Errors go to the log4net logger, to the Debug file writer, or nowhere,
 * depending on the method. Parameters come as two parallel arrays matched by index.
 */
using System;
using System.Data;
using System.Configuration;
using MySql.Data.MySqlClient;
using System.IO;

namespace VELVIRIO
{
    public partial class ClsConexionMysql
    {
        /// <summary>
        /// Logger keyed by this class's type; EjecutaComando and EjecutarSpConParametros write to
        /// it, while EjecutarConsulta writes through Debug instead.
        /// </summary>
        private static readonly log4net.ILog _log =
               log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Runs SQL text, with its parameters paired by index, and returns the affected row count,
        /// or 0 on any failure.
        /// </summary>
        public int EjecutaComando(string sComando, object[] paramName = null, object[] paramValue = null)
        {
            // Read outside the try, so a missing ConexionMysql setting throws a
            // NullReferenceException to the caller instead of giving 0.
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            // Stays 0 unless ExecuteNonQuery completes, so a failure and a statement that changed
            // no rows both return 0; an UPDATE that touches 3 rows returns 3.
            int iFilasAfectadas = 0;
            MySqlCommand cmd = new MySqlCommand();
            MySqlConnection conn = new MySqlConnection();
            try
            {
                conn.ConnectionString = sConexion;
                conn.Open();
                if (conn.State == System.Data.ConnectionState.Closed)
                {
                    return iFilasAfectadas;
                }
                cmd.CommandText = sComando;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                // A null name array skips the loop and gives a command without parameters. When
                // names are present, a null or shorter value array throws here and the method
                // returns 0. Concatenating an empty string turns each name into text, and turns a
                // null name into an empty name instead of throwing.
                for (int i = 0; paramName != null && i < paramName.Length; i++)
                    cmd.Parameters.AddWithValue(paramName[i] + "", paramValue[i]);
                iFilasAfectadas = cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                conn = null;
                cmd = null;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; the caller only sees 0.
                _log.Error(ex);
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                conn = null;
                cmd = null;
            }
            return iFilasAfectadas;
        }
        /// <summary>
        /// Every Debug call sets this to the fixed log path, so any value assigned elsewhere is
        /// replaced before the next write.
        /// </summary>
        public static string filename { get; set; }

        /// <summary>
        /// Appends one timestamped line to a fixed log file, but only when the "log" app setting
        /// reads as true.
        /// </summary>
        public static void Debug(string text)
        {
            filename = Path.Combine("C:\\Servicios_PRISATRO\\Log\\", "Conexion.log");
            // Convert.ToBoolean gives false for a missing setting, which turns logging off, but a
            // value that is neither true nor false throws FormatException to the caller.
            bool log = Convert.ToBoolean(ConfigurationManager.AppSettings["log"]);
            if (log == true)
            {
                // The date comes from Today and the time from Now, giving a prefix shaped
                // yyyyMMdd-HH:mm:ss fff; the text follows after a pipe.
                string strDateLine = DateTime.Today.ToString("yyyyMMdd") + '-' + DateTime.Now.ToString("HH:mm:ss fff");
                // File.AppendText creates the file when it is absent, but the folder must already
                // exist or the write throws.
                using (StreamWriter writer = File.AppendText(filename))
                {
                    writer.WriteLine(strDateLine + '|' + text);
                }
            }
        }

        /// <summary>
        /// Runs a SQL query, with its parameters paired by index, and returns its rows. It returns an
        /// empty table when the connection or query fails.
        /// </summary>
        public DataTable EjecutarConsulta(string sConsulta, object[] paramName = null, object[] paramValue = null)
        {
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            // Created before the try, so the method still has a table to return, empty, when
            // opening or reading fails.
            DataTable oDT = new DataTable();
            MySqlCommand cmd = new MySqlCommand();
            MySqlDataReader dr = null;
            MySqlConnection conn = new MySqlConnection();
            try
            {
                conn.ConnectionString = sConexion;
                conn.Open();
                if (conn.State == System.Data.ConnectionState.Closed)
                {
                    return oDT;
                }
                cmd.CommandText = sConsulta;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                for (int i = 0; paramName != null && i < paramName.Length; i++)
                    cmd.Parameters.AddWithValue(paramName[i] + "", paramValue[i]);
                dr = cmd.ExecuteReader();
                // Load reads the reader to its end and builds the columns from the result's
                // schema.
                oDT.Load(dr);
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                dr.Dispose();
                conn = null;
                cmd = null;
                dr = null;
            }
            catch (Exception e)
            {
                // Writes both the full exception text and the bare message. If writing the log
                // throws, that exception leaves this method and no empty table is returned.
                Debug("Error db: " + e.ToString());
                Debug("Error db: " + e.Message);
                // Exact match on the server's message text, so any change in wording, column name
                // or row number skips the extra explanatory line.
                if (e.Message.Equals("Incorrect datetime value: '' for column 'FEC_BOL_RESUM_AFEC' at row 1"))
                {
                    Debug("No se pudo Generar el Resumen de Boletas, porque el documento al que referencia a la Anulacion, no esta aceptado o no existe.");
                }
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                if (dr != null) dr.Dispose();
                conn = null;
                cmd = null;
                dr = null;
            }
            return oDT;
        }
        
        /// <summary>
        /// Runs a stored procedure and loads its rows into the table the caller passes; the bool
        /// tells whether the whole run succeeded.
        /// </summary>
        public bool EjecutarSpConParametros(string nombreSp,object[] nombreParametro,object[] valorParametro,DataTable datos) {
            bool isOk = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand cmd = new MySqlCommand();
            // The timeout is in seconds, so the procedure gets 100 seconds before the command
            // times out.
            cmd.CommandTimeout = 100;
            MySqlDataReader dr = null;
            MySqlConnection conn = new MySqlConnection();
            try {
                conn.ConnectionString = sConexion;
                // This method has no closed-state check; a failed Open throws, and the catch
                // returns false.
                conn.Open();
                cmd.CommandText = nombreSp;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Connection = conn;
                //Agregamos los parametros
                for (int i = 0; i<nombreParametro.Length; i++) {
                    // Names are turned into strings; values keep their own types, and a null value
                    // is sent as NULL. A null name, or a value array shorter than the name array,
                    // throws here and the method returns false.
                    cmd.Parameters.AddWithValue(nombreParametro[i].ToString(), valorParametro[i]);
                }
              
                dr = cmd.ExecuteReader();

                // Rows go into the caller's own table, so the caller reads the results through its
                // reference; a null table throws and the method returns false.
                datos.Load(dr);

                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                dr.Dispose();
                conn = null;
                cmd = null;
                dr = null;

                // Set only after Load finishes, so true means the full result was read.
                isOk = true;
            } catch(Exception ex) {
                _log.Error(ex);
                isOk = false;
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                if (dr != null) dr.Dispose();
                conn = null;
                cmd = null;
                dr = null;
            }
            return isOk;
        }
        /// <summary>
        /// Runs a parameterised non-query and reports only success or failure, not the row count.
        /// </summary>
        public bool EjecutaComandoConParametros(string sComando, object[] paramName, object[] paramValue)
        {
            bool bIsoOK = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand cmd = new MySqlCommand();
            MySqlConnection conn = new MySqlConnection();
            try
            {
                conn.ConnectionString = sConexion;
                conn.Open();

                if (conn.State == System.Data.ConnectionState.Closed)
                {
                    // Turns the closed state into an exception so that it reaches the same catch
                    // and yields false.
                    throw new InvalidOperationException("La conexión a BD esta cerrada.");
                }
                cmd.CommandText = sComando;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                // There is no null check on the name array here, unlike EjecutaComando, so a null
                // array throws and gives false.
                for (int i = 0; i < paramName.Length; i++)
                {
                    // Adding an empty string lets a null name become an empty parameter name
                    // instead of throwing. Values keep their own types, as in
                    // EjecutarSpConParametros.
                    cmd.Parameters.AddWithValue(paramName[i] + "", paramValue[i]);
                }
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                conn = null;
                cmd = null;
                bIsoOK = true;

            }
            catch (Exception ex)
            {
                // The exception is not logged; the caller sees only false.
                bIsoOK = false;
            }
            return bIsoOK;
        }
        /// <summary>
        /// Runs a stored procedure that takes a client code and a scenario type code, and hands its
        /// rows back through oDT.
        /// </summary>
        public bool EjecutarConsultaSP(string codCli, string cod_escenario, ref DataTable oDT, string pNombreSP)
        {
            bool bIsoOK = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand cmd = new MySqlCommand();
            cmd.CommandTimeout = 100;

            MySqlDataReader dr = null;
            MySqlConnection conn = new MySqlConnection();
            // Replaced before the try, so the caller's table is discarded and the caller always
            // gets a new one, which is empty if the call fails.
            oDT = new DataTable();
            try
            {
                conn.ConnectionString = sConexion;
                conn.Open();
                if (conn.State == System.Data.ConnectionState.Closed)
                {
                    return bIsoOK;
                }
                cmd.CommandText = pNombreSP;
                cmd.CommandType = CommandType.StoredProcedure;
                // Both inputs are typed as VarChar explicitly, and their names must match the
                // procedure's parameter names because the command runs as a stored procedure.
                MySqlParameter Param1 = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.VarChar);
                Param1.Direction = ParameterDirection.Input;
                Param1.Value = codCli;
                MySqlParameter Param2 = new MySqlParameter("pCOD_TIP_ESCENARIO", MySqlDbType.VarChar);
                Param2.Direction = ParameterDirection.Input;
                Param2.Value = cod_escenario;
                cmd.Parameters.Add(Param1);
                cmd.Parameters.Add(Param2);
                cmd.Connection = conn;
                dr = cmd.ExecuteReader();
                oDT.Load(dr);
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                conn = null;
                cmd = null;
                bIsoOK = true;
            }
            catch (Exception ex)
            {
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                if (dr != null) dr.Dispose();
                conn = null;
                cmd = null;
                dr = null;
                bIsoOK = false;
            }
            return bIsoOK;
        }
        /// <summary>
        /// Follows the same steps as EjecutarConsultaSP, with the client code as the only input.
        /// </summary>
        public bool EjecutarConsultaSPBolNotasBaja(string codCli, ref DataTable oDT, string NombreSP)
        {
            bool bIsoOK = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand cmd = new MySqlCommand();
            cmd.CommandTimeout = 100;

            MySqlDataReader dr = null;
            MySqlConnection conn = new MySqlConnection();
            // As in EjecutarConsultaSP, the caller's table is replaced up front, so a failure
            // hands back an empty table.
            oDT = new DataTable();
            try
            {
                conn.ConnectionString = sConexion;
                conn.Open();
                if (conn.State == System.Data.ConnectionState.Closed)
                {
                    return bIsoOK;
                }
                cmd.CommandText = NombreSP;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", codCli);
                cmd.Connection = conn;
                dr = cmd.ExecuteReader();
                oDT.Load(dr);
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                conn = null;
                cmd = null;
                bIsoOK = true;
            }
            catch (Exception ex)
            {
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                if (dr != null) dr.Dispose();
                conn = null;
                cmd = null;
                dr = null;
                bIsoOK = false;
            }
            return bIsoOK;
        }
        /// <summary>
        /// Calls a procedure with a client code and an issue date, and returns the CANT_BAJAS count
        /// it reports, or 0 when the call fails.
        /// </summary>
        public int EjecutarConsultaSPBajasBolNotasPorResumen(string codCli, string FechaEmision, string NombreSP)
        {
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand cmd = new MySqlCommand();
            cmd.CommandTimeout = 100;

            MySqlDataReader dr = null;
            MySqlConnection conn = new MySqlConnection();
            // The table is local, so a failure leaves it empty. The CANT_BAJAS read happens after
            // the try, so a result without that column, or with NULL in it, throws to the caller.
            // A first row holding 4 returns 4.
            DataTable oDT = new DataTable();
            try
            {
                conn.ConnectionString = sConexion;
                conn.Open();
                if (conn.State == System.Data.ConnectionState.Closed)
                {
                    return 0;
                }
                cmd.CommandText = NombreSP;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", codCli);
                // The date is sent as a string, so its format is left for the server to interpret.
                cmd.Parameters.AddWithValue("pFEC_EMIS", FechaEmision);
                cmd.Connection = conn;
                dr = cmd.ExecuteReader();
                oDT.Load(dr);
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                conn = null;
                cmd = null;
            }
            catch (Exception ex)
            {
                // The failure is not rethrown; the empty-table check below turns it into 0.
                conn.Close();
                conn.Dispose();
                cmd.Dispose();
                if (dr != null) dr.Dispose();
                conn = null;
                cmd = null;
                dr = null;
            }
            // Reads CANT_BAJAS from the first row. If the procedure returns no rows, or the query
            // failed and left the table empty, the count is 0.
            return oDT.Rows.Count > 0 ? Convert.ToInt32(oDT.Rows[0]["CANT_BAJAS"]) : 0;
        }
    }
}

/*
 * Wraps access to one MySQL database, whose connection string each database method reads from the
 * ConexionMysqlInter app setting, and appends lines to a log file through the static Debug method.
 * Each database method opens its own connection, runs SQL text or a stored procedure, copies any
 * result set into a DataTable and closes the connection on its normal path. The SP_INSERTAR
 * methods work inside one transaction. A header procedure returns a number through an output
 * parameter, the two document methods key their detail and related inserts to it, and each commits
 * only when that number is positive. Most other methods report failure through a count, a bool or
 * an empty table, while the insert methods roll back and rethrow.
 */
using System;
using System.Collections.Generic;
using SEE_PRISATRO_BE;
using System.Data.Common;
using System.Data;
using System.Configuration;
using MySql.Data.MySqlClient;
using System.IO;
using VELVIRIO;

namespace VELVIRIO
{
    /// <summary>
    /// Holds no instance fields, so the only state shared between calls is the static filename.
    /// Each call builds and opens its own connection, so no two methods share a connection or a
    /// transaction, and a failure in one call leaves later calls unaffected.
    /// </summary>
    public class ClsConexionMysql_BD_Intermedia
    {
        /// <summary>
        /// Runs sComando as one SQL statement without parameters and returns the row count that
        /// ExecuteNonQuery reports. Every exception inside the try, from Open as well as from
        /// execution, is caught and leaves the result at 0. An UPDATE that touches 3 rows returns
        /// 3, while a failed one returns 0, the same value as an UPDATE that matched nothing.
        /// </summary>
        public int EjecutaComando(string sComando)
        {
            // The setting is read outside the try block here and in every other database method.
            // If the ConexionMysqlInter key is absent, the indexer yields null and ToString throws
            // NullReferenceException, which reaches the caller instead of becoming the method's
            // failure value.
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();
            int iResultado_Sp = 0;
            MySqlCommand oCommandSql = new MySqlCommand();
            MySqlConnection oConnection = new MySqlConnection();
            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();
                // Open signals failure by throwing, which lands in the catch; when the state still
                // reads Closed, the method returns 0 without building the command.
                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return iResultado_Sp;

                // define el procedimiento almacenado a ejecutar
                oCommandSql.CommandText = sComando;
                // CommandType.Text sends sComando exactly as given; since no parameters are added,
                // any values have to be part of the string already.
                oCommandSql.CommandType = System.Data.CommandType.Text;

                // define la conexión utilizada por el comandoSQL
                oCommandSql.Connection = oConnection;

                // This count is the only value that leaves the method; nothing is logged or
                // rethrown on failure.
                iResultado_Sp = oCommandSql.ExecuteNonQuery();

                // The same teardown runs here on success and again in the catch, so the connection
                // is closed on either path; the null assignments only drop the local references.
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();

                oConnection = null;
                oCommandSql = null;
            }
            catch (Exception)
            {
                // The locals are still set here because the null assignments are the try block's
                // last step. Close on a connection that never opened does not throw, so this also
                // covers a failed Open.
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();

                oConnection = null;
                oCommandSql = null;

            }

            return iResultado_Sp;
        }

        /// <summary>
        /// Runs a SELECT, with its parameters paired by index, and returns the rows. Any exception
        /// yields an empty or partly filled table rather than an error, so callers cannot tell
        /// failure from no rows.
        /// </summary>
        public DataTable EjecutaConsulta(string sConsulta, object[] paramName = null, object[] paramValue = null)
        {
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();
            DataTable oDataTable = new DataTable();
            MySqlCommand oCommandSql = new MySqlCommand();
            // CommandTimeout is in seconds: a query running past 100 seconds throws, and the catch
            // turns that into the table described above.
            oCommandSql.CommandTimeout = 100;
            MySqlDataReader oMsqlDataReader = null;
            MySqlConnection oConnection = new MySqlConnection();
            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();
                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return oDataTable;

                oCommandSql.CommandText = sConsulta;
                oCommandSql.CommandType = System.Data.CommandType.Text;
                oCommandSql.Connection = oConnection;
                // Names and values are paired by index, so paramValue needs at least as many items
                // as paramName; extra values are ignored. A shorter or null paramValue throws
                // inside the try and yields an empty table, and a null paramName skips the loop.
                // For example, names {"@id","@serie"} with values {7,"A1"} add @id = 7 and @serie
                // = "A1". Each name passes through Convert.ToString, so a non-string name becomes
                // its text form.
                for (int i = 0; paramName != null && i < paramName.Length; i++)
                    oCommandSql.Parameters.AddWithValue(Convert.ToString(paramName[i]), paramValue[i]);
                oMsqlDataReader = oCommandSql.ExecuteReader();
                // Load copies every row of the result into the table and takes the columns from
                // the reader's schema, so a query that matches no rows still gives a table with
                // those columns.
                oDataTable.Load(oMsqlDataReader);

                // The connection is closed before the reader is disposed; by then Load has already
                // copied every row, so nothing more is read.
                oConnection.Close();
                oConnection.Dispose();


                oCommandSql.Dispose();
                oMsqlDataReader.Dispose();

                oConnection = null;
                oCommandSql = null;
                oMsqlDataReader = null;
            }
            catch (Exception)
            {
                oConnection.Close();
                oConnection.Dispose();

                oCommandSql.Dispose();
                // The reader is still null when the failure came before ExecuteReader, hence the
                // null-conditional Dispose.
                oMsqlDataReader?.Dispose();

                oConnection = null;
                oCommandSql = null;
                oMsqlDataReader = null;
            }
            return oDataTable;
        }

        /// <summary>
        /// Runs sComando as text with parameters paired by index, as in EjecutaConsulta, and
        /// reports only whether execution finished. This loop has no null guard, so a null
        /// paramName, or a paramValue shorter than paramName, throws inside the try and returns
        /// false. The affected-row count is dropped, so an UPDATE matching zero rows still returns
        /// true.
        /// </summary>
        public bool EjecutaComandoConParametros(string sComando, object[] paramName, object[] paramValue)
        {
            bool bResultadoSP = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();
            MySqlCommand oCommandSql = new MySqlCommand();
            MySqlConnection oConnection = new MySqlConnection();

            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();
                // This throw sits inside the try, so the catch below absorbs it and the method
                // returns false like any other failure.
                if (oConnection.State == System.Data.ConnectionState.Closed)
                    throw new InvalidOperationException("La conexión a BD esta cerrada.");

                // define el procedimiento almacenado a ejecutar
                oCommandSql.CommandText = sComando;
                oCommandSql.CommandType = System.Data.CommandType.Text;

                // define la conexión utilizada por el comandoSQL
                oCommandSql.Connection = oConnection;

                // parámetros para el comando
                for (int i = 0; i < paramName.Length; i++)
                    oCommandSql.Parameters.AddWithValue(Convert.ToString(paramName[i]), paramValue[i]);

                // ejecuta el procedimiento almacenado
                oCommandSql.ExecuteNonQuery();

                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();

                oConnection = null;
                oCommandSql = null;
                // The flag turns true only after both execution and teardown have finished, so any
                // exception before this line leaves it false.
                bResultadoSP = true;
            }
            catch (Exception)
            {
                // Same teardown as the success path, after which the method returns false.
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();
                bResultadoSP = false;
            }

            return bResultadoSP;
        }

        /// <summary>
        /// Static, so one value is shared by every instance and thread. Debug overwrites it on each
        /// call with the fixed log path, so a value set from outside does not last until the next
        /// write.
        /// </summary>
        public static string filename { get; set; }
        /// <summary>
        /// Appends one line per call to the log file. File.AppendText creates the file when it does
        /// not exist but throws when the directory is missing. Nothing is caught here, so I/O
        /// failures reach the caller. The file is opened and closed within each call, so nothing
        /// stays open between calls.
        /// </summary>
        public static void Debug(string text)
        {
            filename = Path.Combine(@"C:\Servicios_PRISATRO\Log\", "Servicio_WS_BD_INTERMEDIA.log");
            if (true)
            {
                // The timestamp joins DateTime.Today formatted as yyyyMMdd, a dash, and
                // DateTime.Now as HH:mm:ss followed by a space and three millisecond digits. The
                // text follows a pipe, so each line has the shape yyyyMMdd-HH:mm:ss fff|text with
                // the digits filled in.
                var fecha = DateTime.Today.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HH:mm:ss fff");
                // The using block disposes the writer, which flushes the line to the file before
                // the method returns.
                using (StreamWriter writer = File.AppendText(filename))
                {
                    writer.WriteLine(fecha + "|" + text);
                }
            }
        }

        /// <summary>
        /// Calls the stored procedure named by pNombreSP with one input, pcliente, set to vstring,
        /// and loads its result set into oDT. Returns true only after the rows are loaded. A
        /// MySqlException yields false, while exceptions of other types propagate to the caller.
        /// </summary>
        public bool EjecutarConsultaSP_CABECERA(string vstring, ref DataTable oDT, string pNombreSP)
        {
            bool bResultadoSP = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();

            MySqlCommand oCommandSql = new MySqlCommand();
            oCommandSql.CommandTimeout = 100;
            MySqlDataReader oSqlDataReader = null;
            MySqlConnection oConnection = new MySqlConnection();
            // oDT is replaced before the try, so the table the caller passed in is discarded. The
            // caller always gets back a new table, which is empty when the call fails before
            // loading.
            oDT = new DataTable();
            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return bResultadoSP;

                // define el procedimiento almacenado a ejecutar
                oCommandSql.CommandText = pNombreSP;
                // With CommandType.StoredProcedure the CommandText holds only the procedure name,
                // and the connector builds the call from it and the parameter collection.
                // pNombreSP must therefore name a procedure whose parameter is called pcliente.
                oCommandSql.CommandType = System.Data.CommandType.StoredProcedure;

                // parámetros para el procedimiento almacenado

                MySqlParameter param = new MySqlParameter("pcliente", MySqlDbType.VarChar);
                param.Direction = System.Data.ParameterDirection.Input;
                param.Value = vstring;
                oCommandSql.Parameters.Add(param);
               

                // define la conexión utilizada por el comandoSQL
                oCommandSql.Connection = oConnection;

                // ejecuta el procedimiento almacenado
                oSqlDataReader = oCommandSql.ExecuteReader();
                // The rows are copied into oDT while the connection is still open, so the table
                // stays usable after the close below.
                oDT.Load(oSqlDataReader);

                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();

                oConnection = null;
                oCommandSql = null;
                bResultadoSP = true;
            }
            catch (MySqlException)
            {
                // Only MySqlException arrives here. The reader is disposed through ?. because it
                // stays null when the failure came before ExecuteReader.
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();
                oSqlDataReader?.Dispose();

                oConnection = null;
                oCommandSql = null;
                oSqlDataReader = null;
                bResultadoSP = false;
            }

            return bResultadoSP;
        }
        /// <summary>
        /// Same pattern as EjecutarConsultaSP_CABECERA, with two inputs, pnumcpe and pcodcliente,
        /// and a longer timeout. pnumcpe is declared Int32 but receives the string vstring, so
        /// vstring has to hold numeric text such as "15".
        /// </summary>
        public bool EjecutarConsultaSP_DET_CABECERA(string vstring, string vstring2, ref DataTable oDT, string pNombreSP)
        {
            bool bResultadoSP = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();

            MySqlCommand oCommandSql = new MySqlCommand();
            // CommandTimeout is in seconds; this query and the quota query get 200, twice the 100
            // given to the other commands.
            oCommandSql.CommandTimeout = 200;
            MySqlDataReader oSqlDataReader = null;
            MySqlConnection oConnection = new MySqlConnection();
            oDT = new DataTable();

            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return bResultadoSP;

                // define el procedimiento almacenado a ejecutar
                oCommandSql.CommandText = pNombreSP;
                oCommandSql.CommandType = System.Data.CommandType.StoredProcedure;

                // parámetros para el procedimiento almacenado

                MySqlParameter param = new MySqlParameter("pnumcpe", MySqlDbType.Int32);
                MySqlParameter param2 = new MySqlParameter("pcodcliente", MySqlDbType.VarChar);

                param.Direction = System.Data.ParameterDirection.Input;
                param.Value = vstring;
                oCommandSql.Parameters.Add(param);

                param2.Direction = System.Data.ParameterDirection.Input;
                param2.Value = vstring2;
                oCommandSql.Parameters.Add(param2);


                // define la conexión utilizada por el comandoSQL
                oCommandSql.Connection = oConnection;

                // ejecuta el procedimiento almacenado
                oSqlDataReader = oCommandSql.ExecuteReader();
                oDT.Load(oSqlDataReader);

                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();

                oConnection = null;
                oCommandSql = null;
                bResultadoSP = true;
            }
            catch (MySqlException)
            {
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();
                oSqlDataReader?.Dispose();

                oConnection = null;
                oCommandSql = null;
                oSqlDataReader = null;
                bResultadoSP = false;
            }

            return bResultadoSP;
        }

        /// <summary>
        /// Loads the rows that the procedure named by pNombreSP returns for the single Int32 input
        /// pnumcpe, which is given as the string vstring. Like the other query methods, it returns
        /// true once the table is filled and false on MySqlException, and oDT is a fresh table
        /// either way.
        /// </summary>
        public bool EjecutarConsultaSP_CREDITO_CUOTA(string vstring, ref DataTable oDT, string pNombreSP)
        {
            bool bResultadoSP = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();

            MySqlCommand oCommandSql = new MySqlCommand();
            oCommandSql.CommandTimeout = 200;
            MySqlDataReader oSqlDataReader = null;
            MySqlConnection oConnection = new MySqlConnection();
            oDT = new DataTable();

            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return bResultadoSP;

                // define el procedimiento almacenado a ejecutar
                oCommandSql.CommandText = pNombreSP;
                oCommandSql.CommandType = System.Data.CommandType.StoredProcedure;

                // parámetros para el procedimiento almacenado

                MySqlParameter param = new MySqlParameter("pnumcpe", MySqlDbType.Int32);

                param.Direction = System.Data.ParameterDirection.Input;
                param.Value = vstring;
                oCommandSql.Parameters.Add(param);

                // define la conexión utilizada por el comandoSQL
                oCommandSql.Connection = oConnection;

                // ejecuta el procedimiento almacenado
                oSqlDataReader = oCommandSql.ExecuteReader();
                oDT.Load(oSqlDataReader);

                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();

                oConnection = null;
                oCommandSql = null;
                bResultadoSP = true;
            }
            catch (MySqlException)
            {
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();
                oSqlDataReader?.Dispose();

                oConnection = null;
                oCommandSql = null;
                oSqlDataReader = null;
                bResultadoSP = false;
            }

            return bResultadoSP;
        }

        /// <summary>
        /// Runs the procedure named by pNombreSP with no parameters and loads its whole result set
        /// into a fresh oDT, so the procedure must declare no inputs. The return value follows the
        /// same true/false rule as the other query methods.
        /// </summary>
        public bool EjecutarConsultaSP_CLIENTE(ref DataTable oDT, string pNombreSP)
        {
            bool bResultadoSP = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();

            MySqlCommand oCommandSql = new MySqlCommand();
            oCommandSql.CommandTimeout = 100;
            MySqlDataReader oSqlDataReader = null;
            MySqlConnection oConnection = new MySqlConnection();
            oDT = new DataTable();

            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return bResultadoSP;

                // define el procedimiento almacenado a ejecutar
                oCommandSql.CommandText = pNombreSP;
                oCommandSql.CommandType = System.Data.CommandType.StoredProcedure;

                // define la conexión utilizada por el comandoSQL
                oCommandSql.Connection = oConnection;

                // ejecuta el procedimiento almacenado
                oSqlDataReader = oCommandSql.ExecuteReader();
                oDT.Load(oSqlDataReader);

                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();

                oConnection = null;
                oCommandSql = null;
                bResultadoSP = true;
            }
            catch (MySqlException)
            {
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();
                oSqlDataReader?.Dispose();

                oConnection = null;
                oCommandSql = null;
                oSqlDataReader = null;
                bResultadoSP = false;
            }

            return bResultadoSP;
        }

        /// <summary>
        /// Runs the procedure named by pNombreSP with three inputs, pCOD_EST_DOC, pCOD_CLIENTE_EMIS
        /// and pNUM_CPE_INTER, and returns the row count from ExecuteNonQuery. A MySqlException
        /// leaves the count at 0, and other exception types propagate.
        /// </summary>
        public int EjecutarComandoSP(
            string vcod_est_doc, string vcodCli, int vnum_cpe_inter,
            ref DataTable oDT, string pNombreSP)
        {
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();
            int iResultado_Sp = 0;
            MySqlCommand oCommandSql = new MySqlCommand();
            oCommandSql.CommandTimeout = 100;
            MySqlDataReader oSqlDataReader = null;
            MySqlConnection oConnection = new MySqlConnection();
            oDT = new DataTable();
            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return iResultado_Sp;

                // define el procedimiento almacenado a ejecutar
                oCommandSql.CommandText = pNombreSP;
                oCommandSql.CommandType = System.Data.CommandType.StoredProcedure;

                // parámetros para el procedimiento almacenado

                MySqlParameter param = new MySqlParameter("pCOD_EST_DOC", vcod_est_doc);
                MySqlParameter param2 = new MySqlParameter("pCOD_CLIENTE_EMIS", vcodCli);
                MySqlParameter param3 = new MySqlParameter("pNUM_CPE_INTER", vnum_cpe_inter);

                param.Direction = System.Data.ParameterDirection.Input;
                oCommandSql.Parameters.Add(param);

                param2.Direction = System.Data.ParameterDirection.Input;
                oCommandSql.Parameters.Add(param2);

                param3.Direction = System.Data.ParameterDirection.Input;
                oCommandSql.Parameters.Add(param3);

                oCommandSql.Connection = oConnection;
                // The count is whatever the server reports for the procedure call, so a result of
                // 0 means either that nothing changed or that a MySqlException was caught.
                iResultado_Sp = oCommandSql.ExecuteNonQuery();
 
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();
                oConnection = null;
                oCommandSql = null;
            }
            catch (MySqlException)
            {
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();
                oSqlDataReader?.Dispose();
                oConnection = null;
                oCommandSql = null;
                oSqlDataReader = null;
            }

            return iResultado_Sp;
        }
        /// <summary>
        /// Passes thirteen values to the procedure named by pNombreSP and returns ExecuteNonQuery's
        /// count, or 0 after a MySqlException. Every argument arrives as a string, while the date
        /// parameters are typed DateTime and pNUM_CPE_INTERMEDIA is typed Int32, so those strings
        /// must convert to those types when the command runs.
        /// </summary>
        public int EjecutarComando_RespSunatSP(
            ref DataTable oDT, 
            string tipoCpe,
            string fecha_envio_sunat,
            string ticket_recep,
            string fecha_recp,
            string fecha_gene_doc_sunat,
            string cod_resp_envio,
            string cod_est_sunat,
            string cod_est_doc,
            string flag_correo,
            string flag_num_intentos,
            string fecha_recp_doc2,
            string codCli,
            string txt_resp,
            string numcpe_inter,
            string pNombreSP)
        {
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();
            int iResultado_Sp = 0;
            MySqlCommand oCommandSql = new MySqlCommand();
            oCommandSql.CommandTimeout = 100;
            MySqlDataReader oSqlDataReader = null;
            MySqlConnection oConnection = new MySqlConnection();
            oDT = new DataTable();
            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return iResultado_Sp;

                // define el procedimiento almacenado a ejecutar
                oCommandSql.CommandText = pNombreSP;
                oCommandSql.CommandType = System.Data.CommandType.StoredProcedure;

                // parámetros para el procedimiento almacenado

                MySqlParameter param1 = new MySqlParameter("pFECHA_ENVIO_SUNAT", MySqlDbType.DateTime);
                MySqlParameter param2 = new MySqlParameter("pTICKET_SUNAT", MySqlDbType.VarChar);
                MySqlParameter param3 = new MySqlParameter("pFECHA_RECP_SUNAT", MySqlDbType.DateTime);
                MySqlParameter param4 = new MySqlParameter("pFEC_GENE_DOC_SUNAT", MySqlDbType.DateTime);
                MySqlParameter param5 = new MySqlParameter("pCOD_RPTA_ENVIO_SUNAT", MySqlDbType.VarChar);
                MySqlParameter param6 = new MySqlParameter("pCOD_ESTADO_SUNAT", MySqlDbType.String);
                MySqlParameter param7 = new MySqlParameter("pCOD_ESTADO_DOC", MySqlDbType.String);
                MySqlParameter param8 = new MySqlParameter("pFLAG_NUM_INT", MySqlDbType.String);
                MySqlParameter param9 = new MySqlParameter("pFLAG_CORREO", MySqlDbType.String);
                MySqlParameter param10 = new MySqlParameter("pFEC_RECP_DOC2", MySqlDbType.DateTime);
                MySqlParameter param11 = new MySqlParameter("pTXT_RESP", MySqlDbType.String);
                MySqlParameter param12 = new MySqlParameter("pNUM_CPE_INTERMEDIA", MySqlDbType.Int32);
                MySqlParameter param13 = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.String);

                param1.Direction = System.Data.ParameterDirection.Input;
                param1.Value = fecha_envio_sunat;
                oCommandSql.Parameters.Add(param1);

                param2.Direction = System.Data.ParameterDirection.Input;
                param2.Value = ticket_recep;
                oCommandSql.Parameters.Add(param2);

                param3.Direction = System.Data.ParameterDirection.Input;
                param3.Value = fecha_recp;
                oCommandSql.Parameters.Add(param3);

                param4.Direction = System.Data.ParameterDirection.Input;
                param4.Value = fecha_gene_doc_sunat;
                oCommandSql.Parameters.Add(param4);

                param5.Direction = System.Data.ParameterDirection.Input;
                param5.Value = cod_resp_envio;
                oCommandSql.Parameters.Add(param5);

                param6.Direction = System.Data.ParameterDirection.Input;
                param6.Value = cod_est_sunat;
                oCommandSql.Parameters.Add(param6);

                param7.Direction = System.Data.ParameterDirection.Input;
                param7.Value = cod_est_doc;
                oCommandSql.Parameters.Add(param7);

                param8.Direction = System.Data.ParameterDirection.Input;
                // The signature lists flag_correo before flag_num_intentos, but here
                // flag_num_intentos goes to pFLAG_NUM_INT and flag_correo to pFLAG_CORREO, so
                // callers must keep the signature's order.
                param8.Value = flag_num_intentos;
                oCommandSql.Parameters.Add(param8);

                param9.Direction = System.Data.ParameterDirection.Input;
                param9.Value = flag_correo;
                oCommandSql.Parameters.Add(param9);

                param10.Direction = System.Data.ParameterDirection.Input;
                param10.Value = fecha_recp_doc2;
                oCommandSql.Parameters.Add(param10);

                param11.Direction = System.Data.ParameterDirection.Input;
                param11.Value = txt_resp;
                oCommandSql.Parameters.Add(param11);

                param12.Direction = System.Data.ParameterDirection.Input;
                param12.Value = numcpe_inter;
                oCommandSql.Parameters.Add(param12);

                param13.Direction = System.Data.ParameterDirection.Input;
                // codCli is added last, as pCOD_CLIENTE_EMIS, although it comes before txt_resp
                // and numcpe_inter in the signature.
                param13.Value = codCli;
                oCommandSql.Parameters.Add(param13);


                // define la conexión utilizada por el comandoSQL
                oCommandSql.Connection = oConnection;

                // ejecuta el procedimiento almacenado
                iResultado_Sp = oCommandSql.ExecuteNonQuery();

                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();

                oConnection = null;
                oCommandSql = null;
            }
            catch (MySqlException)
            {
                // Only MySqlException is caught. The count stays 0 and is returned, while any
                // other exception type reaches the caller.
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();
                oSqlDataReader?.Dispose();
                oConnection = null;
                oCommandSql = null;
                oSqlDataReader = null;
            }
            return iResultado_Sp;
        }

        /// <summary>
        /// Runs the procedure named by pNombreSP with the single Int32 input pNumcpeIntermedia.
        /// Returns true once the procedure completes and false after a MySqlException.
        /// ActualizarFlag_Intermedia does the same with a parameter named pNUM_CPE_INTERMEDIA, so
        /// the choice between the two follows the parameter name that the target procedure
        /// declares.
        /// </summary>
        public bool EjecutarComando_ActualizarFlagSP(int pnumcpeinter, string pNombreSP)
        {
            bool bResultadoSP = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();

            MySqlCommand oCommandSql = new MySqlCommand();
            oCommandSql.CommandTimeout = 100;
            MySqlDataReader oSqlDataReader = null;
            MySqlConnection oConnection = new MySqlConnection();
            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return bResultadoSP;

                // define el procedimiento almacenado a ejecutar
                oCommandSql.CommandText = pNombreSP;
                // pNombreSP is used verbatim as the procedure name, and pnumcpeinter is already an
                // int, so the Int32 parameter needs no conversion.
                oCommandSql.CommandType = System.Data.CommandType.StoredProcedure;

                MySqlParameter param = new MySqlParameter("pNumcpeIntermedia", MySqlDbType.Int32);
                param.Direction = System.Data.ParameterDirection.Input;
                param.Value = pnumcpeinter;
                oCommandSql.Parameters.Add(param);


                // define la conexión utilizada por el comandoSQL
                oCommandSql.Connection = oConnection;


                // ejecuta el procedimiento almacenado
                oCommandSql.ExecuteNonQuery();


                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();

                oConnection = null;
                oCommandSql = null;
                bResultadoSP = true;
            }
            catch (MySqlException ex)
            {
                string msg = ex.ToString();
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();
                oSqlDataReader?.Dispose();

                oConnection = null;
                oCommandSql = null;
                oSqlDataReader = null;
                bResultadoSP = false;
            }
            return bResultadoSP;
        }

        /// <summary>
        /// Sends the same thirteen values as EjecutarComando_RespSunatSP, but builds them as an
        /// array with declared VarChar sizes, converts numcpe_inter with int.Parse and returns a
        /// bool instead of a count. int.Parse runs inside the try, but it throws FormatException,
        /// ArgumentNullException or OverflowException, which the MySqlException catch does not
        /// handle, so a bad number reaches the caller.
        /// </summary>
        public bool EjecutarComando_SP_Actualizar_Resp_Sunat(
             ref DataTable oDT, 
             string tipoCpe,
            string fecha_envio_sunat,
            string ticket_recep,
            string fecha_recp,
            string fecha_gene_doc_sunat,
            string cod_resp_envio,
            string cod_est_sunat,
            string cod_est_doc,
            string flag_correo,
            string flag_num_intentos,
            string fecha_recp_doc2,
            string codCli,
            string txt_resp,
            string numcpe_inter,
            string pNombreSP)
        {
            bool bResultadoSP = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();

            MySqlCommand oComandSql = new MySqlCommand();
            oComandSql.CommandTimeout = 100;
            MySqlDataReader oSqlDataReader = null;
            MySqlConnection oConnection = new MySqlConnection();
            oDT = new DataTable();
            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();
                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return bResultadoSP;

                // parámetros para el procedimiento almacenado
                MySqlParameter[] spParams = new MySqlParameter[13];

                // The array has exactly thirteen slots, indexes 0 to 12. Each slot is filled below
                // before AddRange adds them all in index order.
                spParams[0] = new MySqlParameter("pFECHA_ENVIO_SUNAT", MySqlDbType.DateTime);
                spParams[0].Direction = System.Data.ParameterDirection.Input;
                spParams[0].Value = fecha_envio_sunat;

                // Sizes are declared for the VarChar parameters: 50 here, then 10, 3, 2, 2, 1, 2
                // and 1 for the later VarChar slots in array order.
                spParams[1] = new MySqlParameter("pTICKET_SUNAT", MySqlDbType.VarChar, 50);
                spParams[1].Direction = System.Data.ParameterDirection.Input;
                spParams[1].Value = ticket_recep;


                spParams[2] = new MySqlParameter("pFECHA_RECP_SUNAT", MySqlDbType.DateTime);
                spParams[2].Direction = System.Data.ParameterDirection.Input;
                spParams[2].Value = fecha_recp;

                spParams[3] = new MySqlParameter("pFEC_GENE_DOC_SUNAT", MySqlDbType.DateTime);
                spParams[3].Direction = System.Data.ParameterDirection.Input;
                spParams[3].Value = fecha_gene_doc_sunat;

                spParams[4] = new MySqlParameter("pCOD_RPTA_ENVIO_SUNAT", MySqlDbType.VarChar, 10);
                spParams[4].Direction = System.Data.ParameterDirection.Input;
                spParams[4].Value = cod_resp_envio;

                spParams[5] = new MySqlParameter("pCOD_ESTADO_SUNAT", MySqlDbType.VarChar, 3);
                spParams[5].Direction = System.Data.ParameterDirection.Input;
                spParams[5].Value = cod_est_sunat;

                spParams[6] = new MySqlParameter("pCOD_ESTADO_DOC", MySqlDbType.VarChar, 2);
                spParams[6].Direction = System.Data.ParameterDirection.Input;
                spParams[6].Value = cod_est_doc;

                spParams[7] = new MySqlParameter("pFLAG_NUM_INT", MySqlDbType.VarChar, 2);
                spParams[7].Direction = System.Data.ParameterDirection.Input;
                spParams[7].Value = flag_num_intentos;

                spParams[8] = new MySqlParameter("pFLAG_CORREO", MySqlDbType.VarChar, 1);
                spParams[8].Direction = System.Data.ParameterDirection.Input;
                spParams[8].Value = flag_correo;


                spParams[9] = new MySqlParameter("pFEC_RECP_DOC2", MySqlDbType.DateTime);
                spParams[9].Direction = System.Data.ParameterDirection.Input;
                spParams[9].Value = fecha_recp_doc2;

                spParams[10] = new MySqlParameter("pTXT_RESP", MySqlDbType.VarChar, 2);
                spParams[10].Direction = System.Data.ParameterDirection.Input;
                spParams[10].Value = txt_resp;

                spParams[11] = new MySqlParameter("pNUM_CPE_INTERMEDIA", MySqlDbType.Int32, 11);
                spParams[11].Direction = System.Data.ParameterDirection.Input;
                // int.Parse turns "15" into 15. An empty or non-numeric string throws
                // FormatException and null throws ArgumentNullException, both before anything is
                // sent to the database.
                spParams[11].Value = int.Parse(numcpe_inter);

                spParams[12] = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.VarChar, 1);
                spParams[12].Direction = System.Data.ParameterDirection.Input;
                spParams[12].Value = codCli;

                // define la conexión utilizada por el comandoSQL
                oComandSql.Connection = oConnection;
                // define el procedimiento almacenado a ejecutar
                oComandSql.CommandType = System.Data.CommandType.StoredProcedure;
                // CommandType and CommandText are set after the parameter array is built. The
                // order does not matter, because nothing is sent until ExecuteNonQuery.
                oComandSql.CommandText = pNombreSP;
                // parámetros para el procedimiento almacenado
                oComandSql.Parameters.AddRange(spParams);
                // ejecuta el procedimiento almacenado
                oComandSql.ExecuteNonQuery();


                oConnection.Close();
                oConnection.Dispose();
                oComandSql.Dispose();

                oConnection = null;
                oComandSql = null;
                bResultadoSP = true;
            }
            catch (MySqlException)
            {
                // Only MySqlException lands here, after which the method returns false.
                oConnection.Close();
                oConnection.Dispose();
                oComandSql.Dispose();
                oSqlDataReader?.Dispose();

                oConnection = null;
                oComandSql = null;
                oSqlDataReader = null;
                bResultadoSP = false;
            }
            return bResultadoSP;
        }

        /// <summary>
        /// Runs the procedure named by pNombreSP with pUSUARIO and pPASSWORD and returns the same
        /// table it stores in oDT, so the caller can use either one. The table holds rows when the
        /// procedure returns them and is empty when the call fails before loading. No flag is
        /// returned, so callers decide on the outcome from the row count. Exceptions other than
        /// MySqlException propagate.
        /// </summary>
        public DataTable Ejecutar_ConsultaValidaSP(ref DataTable oDT, string vusuario, string ppasword, string pNombreSP)
        {
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();

            MySqlCommand oCommandSql = new MySqlCommand();
            oCommandSql.CommandTimeout = 100;
            MySqlDataReader oSqlDataReader = null;
            MySqlConnection oConnection = new MySqlConnection();
            oDT = new DataTable();
            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return oDT;

                // define el procedimiento almacenado a ejecutar
                oCommandSql.CommandText = pNombreSP;
                oCommandSql.CommandType = System.Data.CommandType.StoredProcedure;

                // parámetros para el procedimiento almacenado

                MySqlParameter param = new MySqlParameter("pUSUARIO", MySqlDbType.VarChar, 100);
                param.Direction = System.Data.ParameterDirection.Input;
                param.Value = vusuario;
                oCommandSql.Parameters.Add(param);

                MySqlParameter param2 = new MySqlParameter("pPASSWORD", MySqlDbType.VarChar, 50);
                param2.Direction = System.Data.ParameterDirection.Input;
                param2.Value = ppasword;
                oCommandSql.Parameters.Add(param2);

                // define la conexión utilizada por el comandoSQL
                oCommandSql.Connection = oConnection;

                // ejecuta el procedimiento almacenado
                oSqlDataReader = oCommandSql.ExecuteReader();
                oDT.Load(oSqlDataReader);

                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();

                oConnection = null;
                oCommandSql = null;
            }
            catch (MySqlException ex)
            {
                string msg = ex.ToString();

                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();
                oSqlDataReader?.Dispose();

                oConnection = null;
                oCommandSql = null;
                oSqlDataReader = null;

            }

            // oDT and the returned value are the same object, created before the try.
            return oDT;
        }

        /// <summary>
        /// Stores one document in a single transaction. The header procedure runs first, then one
        /// detail call per item in listaDet, one quota per item in listaCreditoCuota, one advance
        /// per item in listaAnticipo, and at most one withholding call. The header's output num_cpe
        /// is written back into oCabecera.NUM_CPE and keys every later insert. Returns true only
        /// after the commit, and false when num_cpe is not a positive integer; any exception rolls
        /// the transaction back and is rethrown.
        /// </summary>
        public bool SP_INSERTAR_CPES_INTER(
            FAC_CABECERA_INTER oCabecera,
            ICollection<FAC_DET_CABECERA_INTER> listaDet,
            ICollection<FAC_CREDITO_CUOTA_INTER> listaCreditoCuota,
            ICollection<FAC_ANTICIPO_INTER> listaAnticipo,
            ref string mensaje)
        {
            bool resultado_sp = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();
            MySqlConnection oConnection = new MySqlConnection();
            MySqlCommand oCommandCabecera = new MySqlCommand();
            MySqlCommand oCommandDetCab = new MySqlCommand();
            MySqlCommand oCommandFactApp = new MySqlCommand();
            MySqlCommand oCommandRetencion = new MySqlCommand();
            MySqlCommand oCommandAnticipo = new MySqlCommand();

            // Each of the five commands waits up to 100 seconds; a timeout on any of them throws
            // and rolls back the whole document.
            oCommandCabecera.CommandTimeout = 100;
            oCommandDetCab.CommandTimeout = 100;
            oCommandFactApp.CommandTimeout = 100;
            oCommandRetencion.CommandTimeout = 100;
            oCommandAnticipo.CommandTimeout = 100;

            // oTransaction stays null until BeginTransaction succeeds, which is why the catch
            // calls Rollback through ?.; a failure in Open leaves nothing to roll back.
            MySqlTransaction oTransaction = null;
            try
            {
                // abre la conexion a BD
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                //inicio la transaccion
                oTransaction = oConnection.BeginTransaction();
                //se lo asigno al command
                //insertar cabecera
                oCommandCabecera.Transaction = oTransaction;
                // All five commands share one connection and one transaction, so the header and
                // every later insert become visible together at Commit or not at all.
                oCommandCabecera.CommandText = "SEE_PRISATRO_INSERTAR_FACTURA_BOLETA_UBL2_1";
                oCommandCabecera.CommandType = System.Data.CommandType.StoredProcedure;
                oCommandCabecera.Connection = oConnection;

                //insertar detalle cabecera
                oCommandDetCab.Transaction = oTransaction;
                oCommandDetCab.CommandText = "SEE_PRISATRO_INSERTAR_DET_FACTURA_BOLETA_UBL2_1";
                oCommandDetCab.CommandType = System.Data.CommandType.StoredProcedure;
                oCommandDetCab.Connection = oConnection;

                //insertar credito_cuota
                oCommandFactApp.Transaction = oTransaction;
                oCommandFactApp.CommandText = "SEE_PRISATRO_INSERTAR_CREDITO_CUOTA_UBL2_1";
                oCommandFactApp.CommandType = System.Data.CommandType.StoredProcedure;
                oCommandFactApp.Connection = oConnection;

                //insertar retencion
                oCommandRetencion.Transaction = oTransaction;
                oCommandRetencion.CommandText = "SEE_PRISATRO_INSERTAR_RETENCION2_1";
                oCommandRetencion.CommandType = System.Data.CommandType.StoredProcedure;
                oCommandRetencion.Connection = oConnection;

                //insertar anticipo
                oCommandAnticipo.Transaction = oTransaction;
                oCommandAnticipo.CommandText = "SEE_PRISATRO_INSERTAR_ANTICIPOS_UBL2_1";
                oCommandAnticipo.CommandType = System.Data.CommandType.StoredProcedure;
                oCommandAnticipo.Connection = oConnection;


                // Header values go straight from oCabecera through AddWithValue, whose inferred
                // types follow the .NET property types; the names must match the header
                // procedure's parameters.
                oCommandCabecera.Parameters.AddWithValue("pFEC_EMIS", oCabecera.FEC_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pHORA_EMIS", oCabecera.HORA_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_SERIE", oCabecera.TXT_SERIE);
                oCommandCabecera.Parameters.AddWithValue("pTXT_CORRELATIVO", oCabecera.TXT_CORRELATIVO);
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_CPE", oCabecera.COD_TIP_CPE);
                oCommandCabecera.Parameters.AddWithValue("pCOD_MND", oCabecera.COD_MND);
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_ESCENARIO", oCabecera.COD_TIP_ESCENARIO);
                oCommandCabecera.Parameters.AddWithValue("pTXT_PLACA", oCabecera.TXT_PLACA);
                oCommandCabecera.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", oCabecera.COD_CLIENTE_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pNUM_RUC_EMIS", oCabecera.NUM_RUC_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pNOM_RZN_SOC_EMIS", oCabecera.NOM_RZN_SOC_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_NIF_EMIS", oCabecera.COD_TIP_NIF_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pCOD_LOC_EMIS", oCabecera.COD_LOC_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pCOD_UBI_EMIS", oCabecera.COD_UBI_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_DMCL_FISC_EMIS", oCabecera.TXT_DMCL_FISC_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_URB_EMIS", oCabecera.TXT_URB_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_PROV_EMIS", oCabecera.TXT_PROV_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_DPTO_EMIS", oCabecera.TXT_DPTO_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_DISTR_EMIS", oCabecera.TXT_DISTR_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pNUM_IDEN_RECP", oCabecera.NUM_IDEN_RECP);
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_NIF_RECP", oCabecera.COD_TIP_NIF_RECP);
                oCommandCabecera.Parameters.AddWithValue("pNOM_RZN_SOC_RECP", oCabecera.NOM_RZN_SOC_RECP);
                oCommandCabecera.Parameters.AddWithValue("pTXT_DMCL_FISC_RECEP", oCabecera.TXT_DMCL_FISC_RECEP);
                oCommandCabecera.Parameters.AddWithValue("pTXT_CORREO_ADQUIRIENTE", oCabecera.TXT_CORREO_ADQUIRIENTE);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_GRAVADAS", oCabecera.MNT_TOT_GRAVADAS);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_INAFECTAS", oCabecera.MNT_TOT_INAFECTAS);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_EXONERADAS", oCabecera.MNT_TOT_EXONERADAS);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_GRATUITAS", oCabecera.MNT_TOT_GRATUITAS);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_DESC_GLOBAL", oCabecera.MNT_TOT_DESC_GLOBAL);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_IGV", oCabecera.MNT_TOT_IGV);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_IGV_ISC", oCabecera.MNT_TOT_IGV_ISC);

                try
                {
                    // An ICBPER total of "0.00" or "" is sent as the decimal 0.00m, and any other
                    // string, such as "1.20", is sent unchanged as text. A null value matches
                    // neither test and takes the else branch.
                    if (oCabecera.MNT_TOT_ICBPER == "0.00" || oCabecera.MNT_TOT_ICBPER == "")
                    {
                        oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_ICBPER", 0.00m);
                    }
                    else
                    {
                        oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_ICBPER", oCabecera.MNT_TOT_ICBPER);
                    }
                }
                catch (Exception)
                {
                }

                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_BASE_IMPONIBLE", oCabecera.MNT_TOT_BASE_IMPONIBLE);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_PERCEPCION", oCabecera.MNT_TOT_PERCEPCION);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_A_PERCIBIR", oCabecera.MNT_TOT_A_PERCIBIR);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT", oCabecera.MNT_TOT);
                oCommandCabecera.Parameters.AddWithValue("pCOD_OPERACION", oCabecera.COD_OPERACION);
                oCommandCabecera.Parameters.AddWithValue("pPORCENTAJE_DSCTO", oCabecera.PORCENTAJE_DSCTO);
                oCommandCabecera.Parameters.AddWithValue("pMNT_ANTICIPO", oCabecera.MNT_ANTICIPO);
                oCommandCabecera.Parameters.AddWithValue("pMNT_OTROS_CARGOS", oCabecera.MNT_OTROS_CARGOS);
                oCommandCabecera.Parameters.AddWithValue("pTIPO_PERCEPCION", oCabecera.TIPO_PERCEPCION);
                oCommandCabecera.Parameters.AddWithValue("pPORCENTAJE_PERCEPCION", oCabecera.PORCENTAJE_PERCEPCION);
                oCommandCabecera.Parameters.AddWithValue("pTIPO_CAMBIO", oCabecera.TIPO_CAMBIO);
                oCommandCabecera.Parameters.AddWithValue("pTXT_CONDICION_PAGO", oCabecera.TXT_CONDICION_PAGO);
                oCommandCabecera.Parameters.AddWithValue("pFLAG_PAGADO", oCabecera.FLAG_PAGADO);
                oCommandCabecera.Parameters.AddWithValue("pTXT_OBSERV", oCabecera.OBSERVACIONES);  // OBS
                oCommandCabecera.Parameters.AddWithValue("pORDEN_COMPRA", oCabecera.ORDEN_COMPRA); // OC
                oCommandCabecera.Parameters.AddWithValue("pGUIA_REMISION", oCabecera.GUIA_REMISION); // GR
                oCommandCabecera.Parameters.AddWithValue("pFLAG_ENVIO_AUTOMATICO", oCabecera.FLAG_ENVIO_AUTOMATICO); // FE_AUTOMATICO
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_COD_UBIG", oCabecera.GUIA_TXT_COD_UBIG); // G_UBIGEO_S
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_DMCL_FISC", oCabecera.GUIA_TXT_DMCL_FISC); // G_DIRE_SALID
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_URB", oCabecera.GUIA_TXT_URB);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_PROV", oCabecera.GUIA_TXT_PROV);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_DPTO", oCabecera.GUIA_TXT_DPTO);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_DISTR", oCabecera.GUIA_TXT_DISTR);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_PAIS", oCabecera.GUIA_TXT_PAIS);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_COD_UBIG_LLEGDA", oCabecera.GUIA_COD_UBIG_LLEGDA); // G_UBIGEO_LLE
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_DMCL_FISC_LLEGDA", oCabecera.GUIA_TXT_DMCL_FISC_LLEGDA); //G_DIRE_LLEGA
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_URB_LLEGDA", oCabecera.GUIA_TXT_URB_LLEGDA);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_PROV_LLEGDA", oCabecera.GUIA_TXT_PROV_LLEGDA);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_DPTO_LLEGDA", oCabecera.GUIA_TXT_DPTO_LLEGDA);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_DISTR_LLEGDA", oCabecera.GUIA_TXT_DISTR_LLEGDA);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_PAIS_LLEGDA", oCabecera.GUIA_TXT_PAIS_LLEGDA);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_PLACA_AUTO_TRNSP", oCabecera.GUIA_TXT_PLACA_AUTO_TRNSP);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_CERT_AUTO_TRNSP", oCabecera.GUIA_TXT_CERT_AUTO_TRNSP);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_MARCA_AUTO_TRNSP", oCabecera.GUIA_TXT_MARCA_AUTO_TRNSP);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_LIC_COND_TRNSP", oCabecera.GUIA_TXT_LIC_COND_TRNSP);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_RUC_TRNSP", oCabecera.GUIA_TXT_RUC_TRNSP);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_COD_OTR_TRNSP", oCabecera.GUIA_TXT_COD_OTR_TRNSP);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_RZN_SCL_TRNSP", oCabecera.GUIA_TXT_RZN_SCL_TRNSP);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_TXT_COD_MOD_TRNSP", oCabecera.GUIA_TXT_COD_MOD_TRNSP);
                oCommandCabecera.Parameters.AddWithValue("pGUIA_MNT_TOTAL_BRUTO", oCabecera.GUIA_MNT_TOTAL_BRUTO); //G_PESO_BRUTO
                oCommandCabecera.Parameters.AddWithValue("pGUIA_COD_UNID_MED", oCabecera.GUIA_COD_UNID_MED); //G_UM_PESO_BRUTO
                oCommandCabecera.Parameters.AddWithValue("pDATO_EXTRA_1", oCabecera.DATO_EXTRA_1);
                oCommandCabecera.Parameters.AddWithValue("pDATO_EXTRA_2", oCabecera.DATO_EXTRA_2);
                oCommandCabecera.Parameters.AddWithValue("pDATO_EXTRA_3", oCabecera.DATO_EXTRA_3);
                oCommandCabecera.Parameters.AddWithValue("pDATO_EXTRA_4", oCabecera.DATO_EXTRA_4);
                //ADD CAMPOS EXPORTACION
                oCommandCabecera.Parameters.AddWithValue("pMARCA_EXPOR", oCabecera.MARCA_EXPOR);
                oCommandCabecera.Parameters.AddWithValue("pORIGEN_EXPOR", oCabecera.ORIGEN_EXPOR);
                oCommandCabecera.Parameters.AddWithValue("pDESPACHO_EXPOR", oCabecera.DESPACHO_EXPOR);
                oCommandCabecera.Parameters.AddWithValue("pSOLDTO_EXPOR", oCabecera.SOLDTO_EXPOR);
                // pSHIPTO_EXPOR takes its value from the property SHIITO_EXPOR; the two names
                // differ.
                oCommandCabecera.Parameters.AddWithValue("pSHIPTO_EXPOR", oCabecera.SHIITO_EXPOR);
                oCommandCabecera.Parameters.AddWithValue("pNUMEROCAJAS_EXPOR", oCabecera.NUMEROCAJAS_EXPOR);
                oCommandCabecera.Parameters.AddWithValue("pPESOBRUTO_EXPOR", oCabecera.PESOBRUTO_EXPOR);
                oCommandCabecera.Parameters.AddWithValue("pPESONETO_EXPOR", oCabecera.PESONETO_EXPOR);
                oCommandCabecera.Parameters.AddWithValue("pVOLUMEN_EXPOR", oCabecera.VOLUMEN_EXPOR);
                //ADD Campos
                oCommandCabecera.Parameters.AddWithValue("pFEC_VENCI", oCabecera.FEC_VENCI);
                //ADD DETRACCION / PAYMENTS
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_DETRAC", oCabecera.MNT_TOT_DETRAC);
                oCommandCabecera.Parameters.AddWithValue("pPERCENT_DETRAC", oCabecera.PERCENT_DETRAC);
                oCommandCabecera.Parameters.AddWithValue("pDESCRIP_DETRAC", oCabecera.DESCRIP_DETRAC);
                oCommandCabecera.Parameters.AddWithValue("pNUM_CTA_BN", oCabecera.NUM_CTA_BN);
                oCommandCabecera.Parameters.AddWithValue("pTIP_DETRAC", oCabecera.TIP_DETRAC);
                oCommandCabecera.Parameters.AddWithValue("pINFOS_DETRAC", oCabecera.INFOS_DETRAC);
                //ADD ANTICIPO
                oCommandCabecera.Parameters.AddWithValue("pTXT_SERIE_ANTICIPO", oCabecera.TXT_SERIE_ANTICIPO);
                oCommandCabecera.Parameters.AddWithValue("pTXT_CORRELATIVO_ANTICIPO", oCabecera.TXT_CORRELATIVO_ANTICIPO);
                oCommandCabecera.Parameters.AddWithValue("pTXT_COD_CPE_ANTICIPO", oCabecera.TXT_COD_CPE_ANTICIPO);
                //ADD COD FORMA DE PAGO Y MONTO
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_FRMPGO", oCabecera.COD_TIP_FRMPGO);
                oCommandCabecera.Parameters.AddWithValue("pMNTO_CRDT_TTAL", oCabecera.MNTO_CRDT_TTAL);

                // The procedure fills three output parameters: num_cpe with the header id, mensaje
                // with its message and resultado with a status. AddWithValue returns the new
                // parameter, so Direction can be set on the same line.
                oCommandCabecera.Parameters.AddWithValue("num_cpe", "").Direction = System.Data.ParameterDirection.Output;
                oCommandCabecera.Parameters.AddWithValue("mensaje", "").Direction = System.Data.ParameterDirection.Output;
                oCommandCabecera.Parameters.AddWithValue("resultado", "").Direction = System.Data.ParameterDirection.Output;

                // ejecuto SP
                oCommandCabecera.ExecuteNonQuery();

                //obtengo el id de cabecera devuelto por el SP
                oCabecera.NUM_CPE = Convert.ToString(oCommandCabecera.Parameters["num_cpe"].Value);

                // Because mensaje is a ref parameter, the caller's variable holds the procedure's
                // message from this point on. If a later step throws, the catch replaces it with
                // the exception's message.
                mensaje = Convert.ToString(oCommandCabecera.Parameters["mensaje"].Value);
                // Convert.ToInt32 throws InvalidCastException when resultado comes back as DBNull
                // and FormatException on non-numeric text; either one rolls back the whole
                // document.
                int id_sp = Convert.ToInt32(oCommandCabecera.Parameters["resultado"].Value);

                oCommandCabecera.Parameters.Clear();

                int num_cpe = 0;
                // TryParse leaves num_cpe at 0 when NUM_CPE is empty, null or not an integer. For
                // example, "15" gives 15 and the inserts continue, while "" gives 0 and the block
                // below is skipped.
                int.TryParse(oCabecera.NUM_CPE, out num_cpe);

                // When num_cpe is 0 or below, no child row is inserted and Commit is never called;
                // the connection is closed and the method returns false.
                if (num_cpe > 0)
                {
                    // recorro el detalle
                    foreach (FAC_DET_CABECERA_INTER oDet in listaDet)
                    {
                        //limpio command de detalle
                        oCommandDetCab.Parameters.Clear();

                        // The detail command serves every item, so its parameters are cleared just
                        // above before each new set. Without that, AddWithValue would add a second
                        // parameter with each name.
                        oCommandDetCab.Parameters.AddWithValue("pNUM_LIN_ITEM", oDet.NUM_LIN_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pCOD_UNID_ITEM", oDet.COD_UNID_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pCANT_UNID_ITEM", oDet.CANT_UNID_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pVAL_VTA_ITEM", oDet.VAL_VTA_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pCOD_TIP_AFECT_IGV_ITEM",
                            oDet.COD_TIP_AFECT_IGV_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pPRC_VTA_UNIT_ITEM", oDet.PRC_VTA_UNIT_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pMNT_DSCTO_ITEM", oDet.MNT_DSCTO_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pMNT_IGV_ITEM", oDet.MNT_IGV_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pTXT_DESCR_ITEM", oDet.TXT_DESCR_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pCOD_PROD_SUNAT", oDet.COD_PROD_SUNAT);
                        oCommandDetCab.Parameters.AddWithValue("pCOD_ITEM", oDet.COD_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pVAL_UNIT_ITEM", oDet.VAL_UNIT_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pCOD_TIP_SIST_ISC", oDet.COD_TIP_SIST_ISC);
                        // add
                        oCommandDetCab.Parameters.AddWithValue("pMNT_ISC_ITEM", oDet.MNT_ISC_ITEM);
                        // NUM_CPE already parsed to a positive num_cpe above, so int.Parse yields
                        // that same number for every item.
                        oCommandDetCab.Parameters.AddWithValue("pNUM_CPE_INTERMEDIA", int.Parse(oCabecera.NUM_CPE));
                        oCommandDetCab.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", oCabecera.COD_CLIENTE_EMIS);
                        oCommandDetCab.Parameters.AddWithValue("pPORCENTAJE_ISC", oDet.PORCENTAJE_ISC);
                        //add
                        oCommandDetCab.Parameters.AddWithValue("pVAL_UNIT_ICBPER", oDet.VAL_UNIT_ICBPER);
                        oCommandDetCab.Parameters.AddWithValue("pCANT_ICBPER_ITEM", oDet.CANT_ICBPER_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pMNT_ICBPER_ITEM", oDet.MNT_ICBPER_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pDATO_EXTRA_1", oDet.DATO_EXTRA_1);
                        oCommandDetCab.Parameters.AddWithValue("pDATO_EXTRA_2", oDet.DATO_EXTRA_2);
                        oCommandDetCab.Parameters.AddWithValue("pIMPORTE_TOTAL_ITEM", oDet.IMPORTE_TOTAL_ITEM);

                        oCommandDetCab.Parameters.AddWithValue("num_det_cabecera", "").Direction =
                            System.Data.ParameterDirection.Output;

                        oCommandDetCab.Parameters.AddWithValue("resultado", "").Direction =
                            System.Data.ParameterDirection.Output;

                        oCommandDetCab.Parameters.AddWithValue("mensaje", "").Direction =
                            System.Data.ParameterDirection.Output;

                        // ejecuto SP
                        oCommandDetCab.ExecuteNonQuery();

                        //obtengo el id de detalle devuelto por el SP
                        int num_det_cabecera = Convert.ToInt32(oCommandDetCab.Parameters["num_det_cabecera"].Value);
                        // Each detail call returns its own outputs. Converting a DBNull
                        // num_det_cabecera or resultado throws InvalidCastException, which rolls
                        // back the header and every item inserted so far.
                        int resul_sp_Det = Convert.ToInt32(oCommandDetCab.Parameters["resultado"].Value);
                        String mensaj_sp_Det = Convert.ToString(oCommandDetCab.Parameters["mensaje"].Value);
                    }

                    //recorro el credito_cuota si es que hay
                    if (listaCreditoCuota != null && listaCreditoCuota.Count > 0)
                    {
                        // Quota numbers come from the enumeration order, not from the items, so
                        // three quotas are sent as 1, 2 and 3. The block runs only for a non-null,
                        // non-empty collection.
                        int num_cuota = 0;
                        foreach (FAC_CREDITO_CUOTA_INTER oCredito in listaCreditoCuota)
                        {
                            num_cuota = num_cuota + 1;
                            oCommandFactApp.Parameters.Clear();

                            // num_cpe is the integer parsed from the header output, the same key
                            // that the detail rows use.
                            oCommandFactApp.Parameters.AddWithValue("pNUM_CPE", num_cpe);
                            oCommandFactApp.Parameters.AddWithValue("pNUM_CUOTA", num_cuota);
                            oCommandFactApp.Parameters.AddWithValue("pMNT_CRDT_CTA", oCredito.MNTO_CRDT_CTA);
                            oCommandFactApp.Parameters.AddWithValue("pFCHA_CTA", oCredito.FCH_CTA);


                            // ejecuto SP CREDITO_CUOTA
                            oCommandFactApp.ExecuteNonQuery();
                        }
                    }

                    //RECORRO ANTICIPO
                    if (listaAnticipo != null && listaAnticipo.Count > 0)
                    {
                        foreach (FAC_ANTICIPO_INTER oAnticipo in listaAnticipo)
                        {
                            // One command serves every advance, so its parameters are emptied
                            // before each new set.
                            oCommandAnticipo.Parameters.Clear();
                            oCommandAnticipo.Parameters.AddWithValue("pTXT_SERIE", oAnticipo.Txt_serie_anticipo);
                            oCommandAnticipo.Parameters.AddWithValue("pTXT_CORRELATIVO", oAnticipo.Txt_correlativo_anticipo);
                            oCommandAnticipo.Parameters.AddWithValue("pCOD_AFECTAC_IGV", oAnticipo.Cod_afectacion_igv);
                                                      
                            // Txt_cod_cpe_anticipo is sent as pCOD_REL_ATRI, and each advance row
                            // is keyed by pNUM_CPE, the header number.
                            oCommandAnticipo.Parameters.AddWithValue("pMONTO", oAnticipo.Mnt_anticipo);
                            oCommandAnticipo.Parameters.AddWithValue("pCOD_REL_ATRI", oAnticipo.Txt_cod_cpe_anticipo);
                            oCommandAnticipo.Parameters.AddWithValue("pNUM_CPE", num_cpe);

                            // ejecuto SP ANTICIPO
                            oCommandAnticipo.ExecuteNonQuery();
                        }
                    }

                    // The withholding procedure runs once, and only when RETENCION_CODIGO is
                    // neither null, empty nor "0". Its command needs no clearing first, because
                    // nothing has been added to it before this point.
                    if (!string.IsNullOrEmpty(oCabecera.RETENCION_CODIGO) && oCabecera.RETENCION_CODIGO != "0")
                    {
                        //recorro si hay FACT RETENCION
                        oCommandRetencion.Parameters.AddWithValue("pRETENCION_CODIGO", oCabecera.RETENCION_CODIGO);
                        oCommandRetencion.Parameters.AddWithValue("pRETENCION_FACTOR", oCabecera.RETENCION_FACTOR);
                        oCommandRetencion.Parameters.AddWithValue("pRETENCION_BASE", oCabecera.RETENCION_BASE);
                        oCommandRetencion.Parameters.AddWithValue("pRETENCION_MONTO", oCabecera.RETENCION_MONTO);
                        // Parsed again from NUM_CPE, which gives the same positive number as
                        // num_cpe.
                        oCommandRetencion.Parameters.AddWithValue("pNUM_CPE_INTERMEDIA", int.Parse(oCabecera.NUM_CPE));
                        // ejecuto SP RETENCION
                        oCommandRetencion.ExecuteNonQuery();
                    }

                    // limpio command
                    oCommandDetCab.Parameters.Clear();
                    oCommandFactApp.Parameters.Clear();
                    oCommandRetencion.Parameters.Clear();
                    oCommandAnticipo.Parameters.Clear();

                    //confirmo transaccion
                    oTransaction.Commit();
                    // true is set only after Commit returns; if Commit throws, the catch rolls
                    // back and rethrows.
                    resultado_sp = true;
                }

                //cierro conexion
                oConnection.Close();
            }
            catch (Exception err)
            {
                // The catch stores the exception's text in mensaje, rolls back when a transaction
                // was started, closes the connection and rethrows. Callers therefore see the
                // exception rather than a false return, and mensaje is still updated through ref.
                mensaje = err.Message;
                resultado_sp = false;
                oTransaction?.Rollback();
                oConnection.Close();
                throw;
            }

            // false reaches the caller only when num_cpe was not positive; every exception path
            // rethrows instead.
            return resultado_sp;
        }

        /// <summary>
        /// Stores one document through the note header and detail procedures in one transaction, in
        /// the same order as SP_INSERTAR_CPES_INTER. It differs in that MNT_TOT_ICBPER is passed
        /// unchanged and the header also carries pCOD_TIP_NC_ND_REF through pTXT_SUSTENTO. There
        /// are no advance or withholding inserts, and quota numbers come from each item's
        /// NUM_CUOTA.
        /// </summary>
        public bool SP_INSERTAR_CPES_NOTAS_INTER(
            FAC_CABECERA_INTER oCabecera,
            ICollection<FAC_DET_CABECERA_INTER> listaDet,
            ICollection<FAC_CREDITO_CUOTA_INTER> listaCredCuota,
            ref string mensaje)
        {
            bool resultado_sp = false;

            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();
            MySqlConnection oConnection = new MySqlConnection();
            MySqlCommand oCommandCabecera = new MySqlCommand();
            MySqlCommand oCommandDetCab = new MySqlCommand();
            MySqlCommand oCommandFactApp = new MySqlCommand();
            oCommandCabecera.CommandTimeout = 100;
            oCommandDetCab.CommandTimeout = 100;
            oCommandFactApp.CommandTimeout = 100;

            MySqlTransaction oTransaction = null;
            try
            {
                // abre la conexion a BD
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                //inicio la transaccion
                oTransaction = oConnection.BeginTransaction();
                //se lo asigno al command
                //insertar cabecera
                oCommandCabecera.Transaction = oTransaction;
                // The three commands share the connection and transaction, so the header, detail
                // rows and quotas are committed together or not at all.
                oCommandCabecera.CommandText = "SEE_PRISATRO_INSERTAR_NOTA_CREDITO_DEBITO_UBL2_1";
                oCommandCabecera.CommandType = System.Data.CommandType.StoredProcedure;
                oCommandCabecera.Connection = oConnection;

                //insertar detalle cabecera
                oCommandDetCab.Transaction = oTransaction;
                oCommandDetCab.CommandText = "SEE_PRISATRO_INSERTAR_DET_NOTA_CREDITO_DEBITO_UBL2_1";
                oCommandDetCab.CommandType = System.Data.CommandType.StoredProcedure;
                oCommandDetCab.Connection = oConnection;

                //insertar credito_cuota
                oCommandFactApp.Transaction = oTransaction;
                oCommandFactApp.CommandText = "SEE_PRISATRO_INSERTAR_CREDITO_CUOTA_UBL2_1";
                oCommandFactApp.CommandType = System.Data.CommandType.StoredProcedure;
                oCommandFactApp.Connection = oConnection;

                oCommandCabecera.Parameters.AddWithValue("pFEC_EMIS", oCabecera.FEC_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pHORA_EMIS", oCabecera.HORA_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_SERIE", oCabecera.TXT_SERIE);
                oCommandCabecera.Parameters.AddWithValue("pTXT_CORRELATIVO", oCabecera.TXT_CORRELATIVO);

                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_CPE", oCabecera.COD_TIP_CPE);
                oCommandCabecera.Parameters.AddWithValue("pCOD_MND", oCabecera.COD_MND);
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_ESCENARIO", oCabecera.COD_TIP_ESCENARIO);
                oCommandCabecera.Parameters.AddWithValue("pTXT_PLACA", oCabecera.TXT_PLACA);
                oCommandCabecera.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", oCabecera.COD_CLIENTE_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pNUM_RUC_EMIS", oCabecera.NUM_RUC_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pNOM_RZN_SOC_EMIS", oCabecera.NOM_RZN_SOC_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_NIF_EMIS", oCabecera.COD_TIP_NIF_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pCOD_LOC_EMIS", oCabecera.COD_LOC_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pCOD_UBI_EMIS", oCabecera.COD_UBI_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_DMCL_FISC_EMIS", oCabecera.TXT_DMCL_FISC_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_URB_EMIS", oCabecera.TXT_URB_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_PROV_EMIS", oCabecera.TXT_PROV_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_DPTO_EMIS", oCabecera.TXT_DPTO_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pTXT_DISTR_EMIS", oCabecera.TXT_DISTR_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pNUM_IDEN_RECP", oCabecera.NUM_IDEN_RECP);
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_NIF_RECP", oCabecera.COD_TIP_NIF_RECP);
                oCommandCabecera.Parameters.AddWithValue("pNOM_RZN_SOC_RECP", oCabecera.NOM_RZN_SOC_RECP);
                oCommandCabecera.Parameters.AddWithValue("pTXT_DMCL_FISC_RECEP", oCabecera.TXT_DMCL_FISC_RECEP);
                oCommandCabecera.Parameters.AddWithValue("pTXT_CORREO_ADQUIRIENTE", oCabecera.TXT_CORREO_ADQUIRIENTE);

                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_GRAVADAS", oCabecera.MNT_TOT_GRAVADAS);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_INAFECTAS", oCabecera.MNT_TOT_INAFECTAS);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_EXONERADAS", oCabecera.MNT_TOT_EXONERADAS);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_GRATUITAS", oCabecera.MNT_TOT_GRATUITAS);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_DESC_GLOBAL", oCabecera.MNT_TOT_DESC_GLOBAL);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_IGV", oCabecera.MNT_TOT_IGV);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_IGV_ISC", oCabecera.MNT_TOT_IGV_ISC);
                // Unlike the method above, the ICBPER total goes through as the raw string, with
                // no mapping of "0.00" or "" to a decimal zero.
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_ICBPER", oCabecera.MNT_TOT_ICBPER);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_BASE_IMPONIBLE", oCabecera.MNT_TOT_BASE_IMPONIBLE);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_PERCEPCION", oCabecera.MNT_TOT_PERCEPCION);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT_A_PERCIBIR", oCabecera.MNT_TOT_A_PERCIBIR);
                oCommandCabecera.Parameters.AddWithValue("pMNT_TOT", oCabecera.MNT_TOT);
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_NC_ND_REF", oCabecera.COD_TIP_NC_ND_REF);
                oCommandCabecera.Parameters.AddWithValue("pTXT_SERIE_REF", oCabecera.TXT_SERIE_REF);
                oCommandCabecera.Parameters.AddWithValue("pTXT_CORRELATIVO_CPE_REF", oCabecera.TXT_CORRELATIVO_CPE_REF);
                oCommandCabecera.Parameters.AddWithValue("pCOD_CPE_REF", oCabecera.COD_CPE_REF);
                oCommandCabecera.Parameters.AddWithValue("pFEC_EMIS_REF", oCabecera.FEC_EMIS_REF);
                oCommandCabecera.Parameters.AddWithValue("pTXT_SUSTENTO", oCabecera.TXT_SUSTENTO);

                oCommandCabecera.Parameters.AddWithValue("pCOD_OPERACION", oCabecera.COD_OPERACION);
                oCommandCabecera.Parameters.AddWithValue("pPORCENTAJE_DSCTO", oCabecera.PORCENTAJE_DSCTO);
                oCommandCabecera.Parameters.AddWithValue("pMNT_ANTICIPO", oCabecera.MNT_ANTICIPO);
                oCommandCabecera.Parameters.AddWithValue("pMNT_OTROS_CARGOS", oCabecera.MNT_OTROS_CARGOS);
                oCommandCabecera.Parameters.AddWithValue("pTIPO_PERCEPCION", oCabecera.TIPO_PERCEPCION);
                oCommandCabecera.Parameters.AddWithValue("pPORCENTAJE_PERCEPCION", oCabecera.PORCENTAJE_PERCEPCION);
                oCommandCabecera.Parameters.AddWithValue("pTIPO_CAMBIO", oCabecera.TIPO_CAMBIO);
                oCommandCabecera.Parameters.AddWithValue("pTXT_CONDICION_PAGO", oCabecera.TXT_CONDICION_PAGO);
                oCommandCabecera.Parameters.AddWithValue("pFLAG_PAGADO", oCabecera.FLAG_PAGADO);
                oCommandCabecera.Parameters.AddWithValue("pTXT_OBSERV", oCabecera.OBSERVACIONES);
                oCommandCabecera.Parameters.AddWithValue("pFLAG_ENVIO_AUTOMATICO", oCabecera.FLAG_ENVIO_AUTOMATICO);
                oCommandCabecera.Parameters.AddWithValue("pDATO_EXTRA_1", oCabecera.DATO_EXTRA_1);
                oCommandCabecera.Parameters.AddWithValue("pDATO_EXTRA_2", oCabecera.DATO_EXTRA_2);
                oCommandCabecera.Parameters.AddWithValue("pDATO_EXTRA_3", oCabecera.DATO_EXTRA_3);
                oCommandCabecera.Parameters.AddWithValue("pDATO_EXTRA_4", oCabecera.DATO_EXTRA_4);
                //ADD COD FORMA DE PAGO Y MONTO
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_FRMPGO", oCabecera.COD_TIP_FRMPGO);
                oCommandCabecera.Parameters.AddWithValue("pMNTO_CRDT_TTAL", oCabecera.MNTO_CRDT_TTAL);

                // The outputs are read as in SP_INSERTAR_CPES_INTER: num_cpe becomes
                // oCabecera.NUM_CPE, mensaje goes to the ref argument and resultado is converted
                // to int.
                oCommandCabecera.Parameters.AddWithValue("num_cpe", "").Direction = System.Data.ParameterDirection.Output;
                oCommandCabecera.Parameters.AddWithValue("mensaje", "").Direction = System.Data.ParameterDirection.Output;
                oCommandCabecera.Parameters.AddWithValue("resultado", "").Direction = System.Data.ParameterDirection.Output;

                // ejecuto SP
                oCommandCabecera.ExecuteNonQuery();

                //obtengo el id de cabecera devuelto por el SP
                oCabecera.NUM_CPE = Convert.ToString(oCommandCabecera.Parameters["num_cpe"].Value);

                mensaje = Convert.ToString(oCommandCabecera.Parameters["mensaje"].Value);
                int id_sp = Convert.ToInt32(oCommandCabecera.Parameters["resultado"].Value);

                oCommandCabecera.Parameters.Clear();

                int nNUM_CPE = 0;
                // A NUM_CPE that is not a positive integer skips every child insert and the
                // commit, and the method returns false.
                int.TryParse(oCabecera.NUM_CPE, out nNUM_CPE);


                if (nNUM_CPE > 0)
                {
                    // recorro el detalle
                    foreach (FAC_DET_CABECERA_INTER oDet in listaDet)
                    {
                        //limpio command de detalle
                        oCommandDetCab.Parameters.Clear();

                        // As in the method above, the detail command is reused for each item after
                        // its parameters are cleared. Its outputs are converted to int, so a
                        // DBNull output rolls back the whole note.
                        oCommandDetCab.Parameters.AddWithValue("pNUM_LIN_ITEM", oDet.NUM_LIN_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pCOD_UNID_ITEM", oDet.COD_UNID_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pCANT_UNID_ITEM", oDet.CANT_UNID_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pVAL_VTA_ITEM", oDet.VAL_VTA_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pCOD_TIP_AFECT_IGV_ITEM",
                            oDet.COD_TIP_AFECT_IGV_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pPRC_VTA_UNIT_ITEM", oDet.PRC_VTA_UNIT_ITEM);
                        //add
                        oCommandDetCab.Parameters.AddWithValue("pMNT_DSCTO_ITEM", oDet.MNT_DSCTO_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pMNT_IGV_ITEM", oDet.MNT_IGV_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pTXT_DESCR_ITEM", oDet.TXT_DESCR_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pCOD_PROD_SUNAT", oDet.COD_PROD_SUNAT);
                        oCommandDetCab.Parameters.AddWithValue("pCOD_ITEM", oDet.COD_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pVAL_UNIT_ITEM", oDet.VAL_UNIT_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pCOD_TIP_SIST_ISC", oDet.COD_TIP_SIST_ISC);
                        // add
                        oCommandDetCab.Parameters.AddWithValue("pMNT_ISC_ITEM", oDet.MNT_ISC_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pNUM_CPE_INTERMEDIA", int.Parse(oCabecera.NUM_CPE));
                        oCommandDetCab.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", oCabecera.COD_CLIENTE_EMIS);
                        oCommandDetCab.Parameters.AddWithValue("pPORCENTAJE_ISC", oDet.PORCENTAJE_ISC);
                        oCommandDetCab.Parameters.AddWithValue("pVAL_UNIT_ICBPER", oDet.VAL_UNIT_ICBPER);
                        oCommandDetCab.Parameters.AddWithValue("pCANT_ICBPER_ITEM", oDet.CANT_ICBPER_ITEM);
                        oCommandDetCab.Parameters.AddWithValue("pMNT_ICBPER_ITEM", oDet.MNT_ICBPER_ITEM);

                        oCommandDetCab.Parameters.AddWithValue("pDATO_EXTRA_1", oDet.DATO_EXTRA_1);
                        oCommandDetCab.Parameters.AddWithValue("pDATO_EXTRA_2", oDet.DATO_EXTRA_2);
                        oCommandDetCab.Parameters.AddWithValue("pIMPORTE_TOTAL_ITEM", oDet.IMPORTE_TOTAL_ITEM);

                        oCommandDetCab.Parameters.AddWithValue("num_det_cabecera", "").Direction = 
                            System.Data.ParameterDirection.Output;

                        oCommandDetCab.Parameters.AddWithValue("resultado", "").Direction = System.Data.ParameterDirection.Output;

                        oCommandDetCab.Parameters.AddWithValue("mensaje", "").Direction = System.Data.ParameterDirection.Output;

                        // ejecuto SP
                        oCommandDetCab.ExecuteNonQuery();

                        //obtengo el id de detalle devuelto por el SP
                        int num_det_cabecera = Convert.ToInt32(oCommandDetCab.Parameters["num_det_cabecera"].Value);
                        int resul_sp_Det = Convert.ToInt32(oCommandDetCab.Parameters["resultado"].Value);
                        String mensaj_sp_Det = Convert.ToString(oCommandDetCab.Parameters["mensaje"].Value);
                    }

                    //recorro el credito_cuota si es que hay
                    if (listaCredCuota != null)
                    {
                        // Runs for any non-null collection, so an empty one simply adds no quotas.
                        // pNUM_CUOTA comes from each item's NUM_CUOTA, so here the caller supplies
                        // the numbering, whereas SP_INSERTAR_CPES_INTER counts 1, 2, 3 itself.
                        foreach (FAC_CREDITO_CUOTA_INTER oCredito in listaCredCuota)
                        {
                            oCommandFactApp.Parameters.Clear();

                            oCommandFactApp.Parameters.AddWithValue("pNUM_CPE", int.Parse(oCabecera.NUM_CPE));
                            oCommandFactApp.Parameters.AddWithValue("pNUM_CUOTA", oCredito.NUM_CUOTA);
                            oCommandFactApp.Parameters.AddWithValue("pMNT_CRDT_CTA", oCredito.MNTO_CRDT_CTA);
                            oCommandFactApp.Parameters.AddWithValue("pFCHA_CTA", oCredito.FCH_CTA);

                            // ejecuto SP CREDITO_CUOTA
                            oCommandFactApp.ExecuteNonQuery();
                        }
                    }

                    // limpio command
                    oCommandDetCab.Parameters.Clear();
                    oCommandFactApp.Parameters.Clear();

                    //confirmo transaccion
                    oTransaction.Commit();
                    resultado_sp = true;
                }

                //cierro conexion
                oConnection.Close();
            }
            catch (Exception err)
            {
                err.ToString();

                // mensaje is left as it was, so after an exception it holds the header procedure's
                // message, or the caller's own value if the failure came before the header ran.
                // The rollback and rethrow match the method above.
                resultado_sp = false;
                oTransaction?.Rollback();
                oConnection.Close();
                throw;
            }

            return resultado_sp;
        }

        /// <summary>
        /// Runs a single header procedure inside a transaction, with the fields below and three
        /// outputs, and commits only when the returned num_cpe parses to a positive integer. There
        /// are no child inserts. mensaje receives the procedure's message and oCabecera.NUM_CPE the
        /// returned number, and any exception rolls back and is rethrown.
        /// </summary>
        public bool SP_INSERTAR_CPES_CB_INTER(FAC_CABECERA_INTER oCabecera, ref string mensaje)
        {
            bool resultado_sp = false;

            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();
            MySqlConnection oConnection = new MySqlConnection();
            MySqlCommand oCommandCabecera = new MySqlCommand();
            oCommandCabecera.CommandTimeout = 100;

            MySqlTransaction oTransaction = null;
            try
            {
                // abre la conexion a BD
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                //inicio la transaccion
                oTransaction = oConnection.BeginTransaction();
                //se lo asigno al command
                //insertar comunicacion de baja
                oCommandCabecera.Transaction = oTransaction;
                oCommandCabecera.CommandText = "SEE_PRISATRO_INSERTAR_COMUNICACION_BAJA";
                oCommandCabecera.CommandType = System.Data.CommandType.StoredProcedure;
                oCommandCabecera.Connection = oConnection;

                oCommandCabecera.Parameters.AddWithValue("pFEC_EMIS", oCabecera.FEC_EMIS);
                // FEC_GENER_BAJA and COD_IDEN_CB are sent only by this method, and
                // TXT_DESCR_MOTIVO_BAJA goes under the shorter name pTXT_DESCR_MTVO_BAJA.
                oCommandCabecera.Parameters.AddWithValue("pFEC_GENER_BAJA", oCabecera.FEC_GENER_BAJA);
                oCommandCabecera.Parameters.AddWithValue("pTXT_SERIE", oCabecera.TXT_SERIE);
                oCommandCabecera.Parameters.AddWithValue("pTXT_CORRELATIVO", oCabecera.TXT_CORRELATIVO);
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_CPE", oCabecera.COD_TIP_CPE);
                oCommandCabecera.Parameters.AddWithValue("pCOD_TIP_ESCENARIO", oCabecera.COD_TIP_ESCENARIO);
                oCommandCabecera.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", oCabecera.COD_CLIENTE_EMIS);
                oCommandCabecera.Parameters.AddWithValue("pCOD_IDEN_CB", oCabecera.COD_IDEN_CB);
                oCommandCabecera.Parameters.AddWithValue("pTXT_DESCR_MTVO_BAJA", oCabecera.TXT_DESCR_MOTIVO_BAJA);

                oCommandCabecera.Parameters.AddWithValue("num_cpe", "").Direction = System.Data.ParameterDirection.Output;
                oCommandCabecera.Parameters.AddWithValue("mensaje", "").Direction = System.Data.ParameterDirection.Output;
                oCommandCabecera.Parameters.AddWithValue("resultado", "").Direction = System.Data.ParameterDirection.Output;

                // ejecuto SP
                oCommandCabecera.ExecuteNonQuery();

                //obtengo el id de cabecera devuelto por el SP
                oCabecera.NUM_CPE = Convert.ToString(oCommandCabecera.Parameters["num_cpe"].Value);

                mensaje = Convert.ToString(oCommandCabecera.Parameters["mensaje"].Value);
                int id_sp = Convert.ToInt32(oCommandCabecera.Parameters["resultado"].Value);

                oCommandCabecera.Parameters.Clear();


                int num_cpen = 0;
                int.TryParse(oCabecera.NUM_CPE, out num_cpen);

                // With no child rows, this check alone decides between Commit and leaving the
                // transaction uncommitted.
                if (num_cpen > 0)
                {
                    //confirmo transaccion
                    oTransaction.Commit();
                    resultado_sp = true;
                }

                //cierro conexion
                oConnection.Close();
            }
            catch (Exception err)
            {
                // As in the note method, mensaje keeps the procedure's message if the header ran,
                // the transaction is rolled back when one exists, and the exception is rethrown.
                err.ToString();
                resultado_sp = false;
                oTransaction?.Rollback();
                oConnection.Close();
                throw;
            }

            return resultado_sp;
        }

        /// <summary>
        /// Same flow as EjecutarComando_ActualizarFlagSP, but the Int32 input pnumcpeinter is sent
        /// as pNUM_CPE_INTERMEDIA. Returns true after the procedure completes and false after a
        /// MySqlException; other exception types propagate.
        /// </summary>
        public bool ActualizarFlag_Intermedia(int pnumcpeinter, string pNombreSP)
        {
            bool bResultadoSP = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysqlInter"].ToString();

            MySqlCommand oCommandSql = new MySqlCommand();
            oCommandSql.CommandTimeout = 100;
            MySqlDataReader oSqlDataReader = null;
            MySqlConnection oConnection = new MySqlConnection();
            try
            {
                oConnection.ConnectionString = sConexion;
                oConnection.Open();

                if (oConnection.State == System.Data.ConnectionState.Closed)
                    return bResultadoSP;

                // define el procedimiento almacenado a ejecutar
                oCommandSql.CommandText = pNombreSP;
                oCommandSql.CommandType = System.Data.CommandType.StoredProcedure;

                MySqlParameter param = new MySqlParameter("pNUM_CPE_INTERMEDIA", MySqlDbType.Int32);
                param.Direction = System.Data.ParameterDirection.Input;
                param.Value = pnumcpeinter;
                oCommandSql.Parameters.Add(param);

                // define la conexión utilizada por el comandoSQL
                oCommandSql.Connection = oConnection;


                // ejecuta el procedimiento almacenado
                oCommandSql.ExecuteNonQuery();


                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();

                oConnection = null;
                oCommandSql = null;
                bResultadoSP = true;
            }
            catch (MySqlException ex)
            {
                string msg = ex.ToString();
                oConnection.Close();
                oConnection.Dispose();
                oCommandSql.Dispose();
                oSqlDataReader?.Dispose();

                oConnection = null;
                oCommandSql = null;
                oSqlDataReader = null;
                bResultadoSP = false;
            }
            return bResultadoSP;
        }
    }
}

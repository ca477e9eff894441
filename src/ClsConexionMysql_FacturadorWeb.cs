/*
 * Runs stored procedures on the MySQL database named by the ConexionMysqlFacturador app setting,
 * except one method that uses ConexionMysql, and reports the outcome as a bool. Each method opens
 * its own connection and runs one procedure whose name the caller passes in. It closes and
 * disposes the connection and command on both the success path and the error path, so calls share
 * no state except the static logger. Query methods fill the caller's DataTable through a data
 * reader, while update methods bind typed input parameters and call ExecuteNonQuery. Which
 * exception types turn into false differs from method to method.
 */
using log4net;
using MySql.Data.MySqlClient;
using System;
using System.Configuration;
using System.Data;

namespace VELVIRIO
{
    /// <summary>
    /// Has no instance fields, so one instance can serve any number of independent calls.
    /// </summary>
    public class ClsConexionMysql_FacturadorWeb
    {
        /// <summary>
        /// Only the two flag-update methods write to this logger; the other methods report a
        /// failure only through their false return.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClsConexionMysql_FacturadorWeb));

        /// <summary>
        /// Runs a stored procedure with no parameters and loads its first result set into oDT.
        /// Returns true once the rows are loaded. A MySqlException returns false and leaves oDT as
        /// the empty table created at the start. Any other exception type reaches the caller.
        /// </summary>
        public bool EjecutarConsultaSP_EMISOR(ref DataTable oDT, string pNombreSP)
        {
            bool resultado = false;
            // This line runs before the try block, so a missing ConexionMysqlFacturador key throws
            // NullReferenceException to the caller instead of producing false.
            string ConexionMysqlFacturador = ConfigurationManager.AppSettings["ConexionMysqlFacturador"].ToString();
            MySqlCommand mysqlCommand = new MySqlCommand();
            // Timeout in seconds. It is 100 here, 500 for the fourteen-parameter update and 200
            // for the detail loaders.
            mysqlCommand.CommandTimeout = 100;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection connection = new MySqlConnection();
            // The table is replaced before anything can fail, so the caller never keeps rows from
            // an earlier call, even when false comes back.
            oDT = new DataTable();
            try
            {
                connection.ConnectionString = ConexionMysqlFacturador;
                connection.Open();
                // If Open leaves the connection Closed, the method returns false without running
                // the procedure.
                if (connection.State == ConnectionState.Closed)
                    return resultado;
                mysqlCommand.CommandText = pNombreSP;
                mysqlCommand.CommandType = CommandType.StoredProcedure;
                mysqlCommand.Connection = connection;
                mySqlDataReader = mysqlCommand.ExecuteReader();
                // Reads the whole first result set while the connection is still open, which is
                // why Close comes only after this line.
                oDT.Load(mySqlDataReader);
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                connection = null;
                mysqlCommand = null;
                resultado = true;
            }
            catch (MySqlException ex)
            {
                // This path also handles an error thrown by Open, so the connection and command
                // objects are released before false is returned.
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                if (mySqlDataReader != null) mySqlDataReader.Dispose();
                connection = null;
                mysqlCommand = null;
                mySqlDataReader = null;
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Writes one document's SUNAT response by passing fourteen named input values to the
        /// procedure pNombreSP through ExecuteNonQuery. oDT is only reset to a new empty table, and
        /// nothing is loaded into it. Returns true when the procedure ran and false on a
        /// MySqlException. The three numeric fields fall back to defaults instead of failing the
        /// call.
        /// </summary>
        public bool Ejecutar_SP_Actualizar_Resp_Sunat(ref DataTable oDT, string tipoCpe
            , string fecha_envio_sunat
            , string ticket_recep
            , string fecha_recp
            , string fecha_gene_doc_sunat
            , string cod_resp_envio
            , string cod_est_sunat
            , string cod_est_doc
            , string flag_correo
            , string flag_num_intentos
            , string fecha_recp_doc2
            , string codCli
            , string txt_resp
            , string numcpe_inter
            , string pNombreSP)
        {
            bool resultado = false;
            string ConexionMysqlFacturador = ConfigurationManager.AppSettings["ConexionMysqlFacturador"].ToString();
            MySqlCommand mysqlCommand = new MySqlCommand();
            // 500 seconds, the longest timeout in the class.
            mysqlCommand.CommandTimeout = 500;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection connection = new MySqlConnection();
            oDT = new DataTable();
            try
            {
                connection.ConnectionString = ConexionMysqlFacturador;
                connection.Open();
                if (connection.State == ConnectionState.Closed)
                    return resultado;

                // The array has fourteen slots, filled from 0 to 13. Every slot is assigned before
                // AddRange, because each numeric parameter is constructed inside its try block
                // before int.Parse runs.
                MySqlParameter[] parametros = new MySqlParameter[14];

                // The date arguments are assigned as the caller's strings; this method does not
                // parse them.
                parametros[0] = new MySqlParameter("pFECHA_ENVIO_SUNAT", MySqlDbType.DateTime);
                parametros[0].Direction = ParameterDirection.Input;
                parametros[0].Value = fecha_envio_sunat;

                parametros[1] = new MySqlParameter("pTICKET_SUNAT", MySqlDbType.VarChar, 50);
                parametros[1].Direction = ParameterDirection.Input;
                parametros[1].Value = ticket_recep;

                parametros[2] = new MySqlParameter("pFECHA_RECP_SUNAT", MySqlDbType.DateTime);
                parametros[2].Direction = ParameterDirection.Input;
                parametros[2].Value = fecha_recp;

                parametros[3] = new MySqlParameter("pFEC_GENE_DOC_SUNAT", MySqlDbType.DateTime);
                parametros[3].Direction = ParameterDirection.Input;
                parametros[3].Value = fecha_gene_doc_sunat;

                parametros[4] = new MySqlParameter("pCOD_RPTA_ENVIO_SUNAT", MySqlDbType.VarChar, 10);
                parametros[4].Direction = ParameterDirection.Input;
                parametros[4].Value = cod_resp_envio;

                parametros[5] = new MySqlParameter("pCOD_ESTADO_SUNAT", MySqlDbType.VarChar, 3);
                parametros[5].Direction = ParameterDirection.Input;
                parametros[5].Value = cod_est_sunat;
                parametros[6] = new MySqlParameter("pCOD_ESTADO_DOC", MySqlDbType.VarChar, 2);
                parametros[6].Direction = ParameterDirection.Input;
                parametros[6].Value = cod_est_doc;
                parametros[7] = new MySqlParameter("pFLAG_NUM_INT", MySqlDbType.VarChar, 2);
                parametros[7].Direction = ParameterDirection.Input;
                parametros[7].Value = flag_num_intentos;
                parametros[8] = new MySqlParameter("pFLAG_CORREO", MySqlDbType.VarChar, 1);
                parametros[8].Direction = ParameterDirection.Input;
                parametros[8].Value = flag_correo;
                parametros[9] = new MySqlParameter("pFEC_RECP_DOC2", MySqlDbType.DateTime);
                parametros[9].Direction = ParameterDirection.Input;
                parametros[9].Value = fecha_recp_doc2;
                parametros[10] = new MySqlParameter("pTXT_RESP", MySqlDbType.VarChar, 2);
                parametros[10].Direction = ParameterDirection.Input;
                parametros[10].Value = txt_resp;
                // Each numeric field has its own try block, so a bad value affects only that
                // field. For example, numcpe_inter "123" is sent as 123. For "abc", null or
                // "99999999999", int.Parse throws FormatException, ArgumentNullException or
                // OverflowException, and the value becomes 0.
                try
                {
                    parametros[11] = new MySqlParameter("pNUM_CPE_FACTURADOR", MySqlDbType.Int16, 11);
                    parametros[11].Direction = ParameterDirection.Input;
                    parametros[11].Value = int.Parse(numcpe_inter);
                }
                catch (Exception ex)
                {
                    // The parameter already exists because its constructor ran before int.Parse
                    // threw, so only its Value changes here.
                    parametros[11].Value = 0;
                }
                // The client code uses the same fallback: a codCli that does not parse is sent as
                // 0.
                try
                {
                    parametros[12] = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.Int16, 11);
                    parametros[12].Direction = ParameterDirection.Input;
                    parametros[12].Value = int.Parse(codCli);
                }
                catch (Exception ex)
                {
                    parametros[12].Value = 0;
                }
                // tipoCpe is parsed to an int even though the parameter is VarChar, so "01" is
                // sent as 1. A value that does not parse is sent as an empty string rather than 0.
                try
                {
                    parametros[13] = new MySqlParameter("pCOD_TIP_CPE", MySqlDbType.VarChar);
                    parametros[13].Direction = ParameterDirection.Input;
                    parametros[13].Value = int.Parse(tipoCpe);
                }
                catch (Exception ex)
                {
                    parametros[13].Value = "";
                }

                mysqlCommand.Connection = connection;
                mysqlCommand.CommandType = CommandType.StoredProcedure;
                mysqlCommand.CommandText = pNombreSP;
                // The whole array is attached only after all fourteen values are settled, so the
                // fallback values set above are what the procedure receives.
                mysqlCommand.Parameters.AddRange(parametros);
                mysqlCommand.ExecuteNonQuery();
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                connection = null;
                mysqlCommand = null;
                resultado = true;
            }
            catch (MySqlException ex)
            {
                ex.ToString();
                // Only a MySqlException reaches this path. The numeric parse errors are handled by
                // their own try blocks, and other exception types reach the caller.
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                if (mySqlDataReader != null) mySqlDataReader.Dispose();
                connection = null;
                mysqlCommand = null;
                mySqlDataReader = null;
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Same update as Ejecutar_SP_Actualizar_Resp_Sunat but with 12 parameters: there is no
        /// mail flag and no document type. Here int.Parse runs without a fallback, so a non-numeric
        /// document number or client code makes the call return false.
        /// </summary>
        public bool Ejecutar_SP_Actualizar_Resp_Sunat_Retencion(ref DataTable oDT, string tipoCpe
           , string fecha_envio_sunat
           , string ticket_recep
           , string fecha_recp
           , string fecha_gene_doc_sunat
           , string cod_resp_envio
           , string cod_est_sunat
           , string cod_est_doc
           , string flag_correo
           , string flag_num_intentos
           , string fecha_recp_doc2
           , string codCli
           , string txt_resp
           , string numcpe_inter
           , string pNombreSP)
        {
            bool resultado = false;
            string ConexionMysqlFacturador = ConfigurationManager.AppSettings["ConexionMysqlFacturador"].ToString();
            MySqlCommand mysqlCommand = new MySqlCommand();
            // 100 seconds, a fifth of the timeout the fourteen-parameter update allows.
            mysqlCommand.CommandTimeout = 100;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection connection = new MySqlConnection();
            // The table is only reset to an empty one; ExecuteNonQuery never fills it.
            oDT = new DataTable();
            try
            {
                connection.ConnectionString = ConexionMysqlFacturador;
                connection.Open();
                if (connection.State == ConnectionState.Closed)
                    return resultado;
                // The twelve slots follow a different order from the fourteen-parameter update:
                // pFLAG_NUM_INT is at 7 and pFEC_RECP_DOC2 is at 8. Each parameter carries its own
                // name.
                MySqlParameter[] parametros = new MySqlParameter[12];

                parametros[0] = new MySqlParameter("pFECHA_ENVIO_SUNAT", MySqlDbType.DateTime);
                parametros[0].Direction = ParameterDirection.Input;
                parametros[0].Value = fecha_envio_sunat;
                parametros[1] = new MySqlParameter("pTICKET_SUNAT", MySqlDbType.VarChar, 50);
                parametros[1].Direction = ParameterDirection.Input;
                parametros[1].Value = ticket_recep;
                parametros[2] = new MySqlParameter("pFECHA_RECP_SUNAT", MySqlDbType.DateTime);
                parametros[2].Direction = ParameterDirection.Input;
                parametros[2].Value = fecha_recp;
                parametros[3] = new MySqlParameter("pFEC_GENE_DOC_SUNAT", MySqlDbType.DateTime);
                parametros[3].Direction = ParameterDirection.Input;
                parametros[3].Value = fecha_gene_doc_sunat;
                parametros[4] = new MySqlParameter("pCOD_RPTA_ENVIO_SUNAT", MySqlDbType.VarChar, 10);
                parametros[4].Direction = ParameterDirection.Input;
                parametros[4].Value = cod_resp_envio;
                parametros[5] = new MySqlParameter("pCOD_ESTADO_SUNAT", MySqlDbType.VarChar, 3);
                parametros[5].Direction = ParameterDirection.Input;
                parametros[5].Value = cod_est_sunat;
                parametros[6] = new MySqlParameter("pCOD_ESTADO_DOC", MySqlDbType.VarChar, 2);
                parametros[6].Direction = ParameterDirection.Input;
                parametros[6].Value = cod_est_doc;
                parametros[7] = new MySqlParameter("pFLAG_NUM_INT", MySqlDbType.VarChar, 2);
                parametros[7].Direction = ParameterDirection.Input;
                parametros[7].Value = flag_num_intentos;
                parametros[8] = new MySqlParameter("pFEC_RECP_DOC2", MySqlDbType.DateTime);
                parametros[8].Direction = ParameterDirection.Input;
                parametros[8].Value = fecha_recp_doc2;
                parametros[9] = new MySqlParameter("pTXT_RESP", MySqlDbType.VarChar, 2);
                parametros[9].Direction = ParameterDirection.Input;
                parametros[9].Value = txt_resp;
                parametros[10] = new MySqlParameter("pNUM_CPE_FACTURADOR", MySqlDbType.Int16, 11);
                parametros[10].Direction = ParameterDirection.Input;
                // These two parses have no fallback. A FormatException, ArgumentNullException or
                // OverflowException goes to the outer catch, so the procedure never runs and the
                // connection is released.
                parametros[10].Value = int.Parse(numcpe_inter);
                parametros[11] = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.Int16, 11);
                parametros[11].Direction = ParameterDirection.Input;
                parametros[11].Value = int.Parse(codCli);
                mysqlCommand.Connection = connection;
                mysqlCommand.CommandType = CommandType.StoredProcedure;
                mysqlCommand.CommandText = pNombreSP;
                mysqlCommand.Parameters.AddRange(parametros);
                mysqlCommand.ExecuteNonQuery();
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                connection = null;
                mysqlCommand = null;
                resultado = true;
            }
            catch (Exception ex)
            {
                // This catch takes every exception type, unlike the MySqlException-only catch of
                // the fourteen-parameter update.
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                if (mySqlDataReader != null) mySqlDataReader.Dispose();
                connection = null;
                mysqlCommand = null;
                mySqlDataReader = null;
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Loads headers for one issuing client. pcodCli must parse as an int; otherwise the call
        /// returns false.
        /// </summary>
        public bool EjecutarConsulta_SP_CARGAR_CABECERA(string pcodCli, ref DataTable oDT, string pNombreSP)
        {
            bool resultado = false;
            string ConexionMysqlFacturador = ConfigurationManager.AppSettings["ConexionMysqlFacturador"].ToString();
            MySqlCommand mysqlCommand = new MySqlCommand();
            mysqlCommand.CommandTimeout = 100;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection connection = new MySqlConnection();
            oDT = new DataTable();

            try
            {
                connection.ConnectionString = ConexionMysqlFacturador;
                connection.Open();
                if (connection.State == ConnectionState.Closed)
                    return resultado;
                mysqlCommand.CommandText = pNombreSP;
                mysqlCommand.CommandType = CommandType.StoredProcedure;
                // The client code is bound as pcodCliente, typed Int16. int.Parse runs before the
                // command executes, so a bad code fails after Open but before the procedure is
                // called.
                MySqlParameter sqlParameter = new MySqlParameter("pcodCliente", MySqlDbType.Int16, 11);
                sqlParameter.Direction = ParameterDirection.Input;
                sqlParameter.Value = int.Parse(pcodCli);
                mysqlCommand.Parameters.Add(sqlParameter);
                mysqlCommand.Connection = connection;
                mySqlDataReader = mysqlCommand.ExecuteReader();
                // An empty result set gives an empty table and still returns true. Callers must
                // check the row count to tell an empty result from loaded headers.
                oDT.Load(mySqlDataReader);
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                connection = null;
                mysqlCommand = null;
                resultado = true;
            }
            catch (Exception ex)
            {
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                if (mySqlDataReader != null) mySqlDataReader.Dispose();
                connection = null;
                mysqlCommand = null;
                mySqlDataReader = null;
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Loads the rows for one document of one issuing client. The document number is parsed to
        /// Int32, and a parse failure returns false. The client code is passed as the caller's
        /// string with no parsing, typed VarChar of size 2, where the other methods parse it to
        /// Int16. Any exception type is caught and returns false with oDT empty.
        /// </summary>
        public bool EjecutarConsulta_SP_CARGAR_DET_CABECERA(string pNUM_CPE, string pCOD_CLIENTE_EMIS, ref DataTable oDT, string pNombreSP)
        {
            bool resultado = false;
            string ConexionMysqlFacturador = ConfigurationManager.AppSettings["ConexionMysqlFacturador"].ToString();
            MySqlCommand mysqlCommand = new MySqlCommand();
            // 200 seconds, the same timeout as the general-data loader.
            mysqlCommand.CommandTimeout = 200;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection connection = new MySqlConnection();
            oDT = new DataTable();
            try
            {
                connection.ConnectionString = ConexionMysqlFacturador;
                connection.Open();
                if (connection.State == ConnectionState.Closed)
                    return resultado;
                mysqlCommand.CommandText = pNombreSP;
                mysqlCommand.CommandType = CommandType.StoredProcedure;
                MySqlParameter sqlParameter1 = new MySqlParameter("pNUM_CPE", MySqlDbType.Int32, 11);
                MySqlParameter sqlParameter2 = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.VarChar, 2);
                sqlParameter1.Direction = ParameterDirection.Input;
                sqlParameter1.Value = int.Parse(pNUM_CPE);
                mysqlCommand.Parameters.Add(sqlParameter1);
                sqlParameter2.Direction = ParameterDirection.Input;
                sqlParameter2.Value = pCOD_CLIENTE_EMIS;
                mysqlCommand.Parameters.Add(sqlParameter2);
                mysqlCommand.Connection = connection;
                mySqlDataReader = mysqlCommand.ExecuteReader();
                oDT.Load(mySqlDataReader);
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                connection = null;
                mysqlCommand = null;
                resultado = true;
            }
            catch (Exception ex)
            {
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                if (mySqlDataReader != null) mySqlDataReader.Dispose();
                connection = null;
                mysqlCommand = null;
                mySqlDataReader = null;
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Loads general data for one document number; pNUM_CPE must parse as an int or the call
        /// returns false.
        /// </summary>
        public bool EjecutarConsulta_SP_CargarDatosGen(string pNUM_CPE, ref DataTable oDT, string pNombreSP)
        {
            bool resultado = false;
            string ConexionMysqlFacturador = ConfigurationManager.AppSettings["ConexionMysqlFacturador"].ToString();
            MySqlCommand mysqlCommand = new MySqlCommand();
            mysqlCommand.CommandTimeout = 200;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection connection = new MySqlConnection();
            oDT = new DataTable();
            try
            {
                connection.ConnectionString = ConexionMysqlFacturador;
                connection.Open();
                if (connection.State == ConnectionState.Closed)
                    return resultado;
                mysqlCommand.CommandText = pNombreSP;
                mysqlCommand.CommandType = CommandType.StoredProcedure;
                // int.Parse accepts values up to 2147483647. A larger number throws
                // OverflowException, and the method returns false without calling the procedure.
                MySqlParameter sqlParameter = new MySqlParameter("pNUM_CPE", MySqlDbType.Int32, 11);
                sqlParameter.Direction = ParameterDirection.Input;
                sqlParameter.Value = int.Parse(pNUM_CPE);
                mysqlCommand.Parameters.Add(sqlParameter);
                mysqlCommand.Connection = connection;
                mySqlDataReader = mysqlCommand.ExecuteReader();
                oDT.Load(mySqlDataReader);
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                connection = null;
                mysqlCommand = null;
                resultado = true;
            }
            catch (Exception ex)
            {
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                if (mySqlDataReader != null) mySqlDataReader.Dispose();
                connection = null;
                mysqlCommand = null;
                mySqlDataReader = null;
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Passes pNumCpe as pNUM_CPE to pNombreSP through ExecuteNonQuery. The number arrives as
        /// an int, so no parsing can fail here. A MySqlException is logged through _log and returns
        /// false, while other exception types reach the caller.
        /// </summary>
        public bool EjecutarComando_Actualizar_Flag_Carga_Facturador(int pNumCpe, string pNombreSP)
        {
            bool resultado = false;
            string ConexionMysqlFacturador = ConfigurationManager.AppSettings["ConexionMysqlFacturador"].ToString();
            MySqlCommand mysqlCommand = new MySqlCommand();
            mysqlCommand.CommandTimeout = 200;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection connection = new MySqlConnection();
            try
            {
                connection.ConnectionString = ConexionMysqlFacturador;
                connection.Open();
                if (connection.State == ConnectionState.Closed)
                    return resultado;
                mysqlCommand.CommandText = pNombreSP;
                mysqlCommand.CommandType = CommandType.StoredProcedure;
                MySqlParameter sqlParameter = new MySqlParameter("pNUM_CPE", MySqlDbType.Int32, 11);
                sqlParameter.Direction = ParameterDirection.Input;
                sqlParameter.Value = pNumCpe;
                mysqlCommand.Parameters.Add(sqlParameter);
                mysqlCommand.Connection = connection;
                mysqlCommand.ExecuteNonQuery();
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                connection = null;
                mysqlCommand = null;
                resultado = true;
            }
            catch (MySqlException ex)
            {
                _log.Error(ex);
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                if (mySqlDataReader != null) mySqlDataReader.Dispose();
                connection = null;
                mysqlCommand = null;
                mySqlDataReader = null;
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Runs the same kind of flag update as the method above, but connects with the
        /// ConexionMysql app setting instead of ConexionMysqlFacturador, so it reaches whichever
        /// database that setting names. No CommandTimeout is set, so the connector's default
        /// applies.
        /// </summary>
        public bool EjecutarComando_Actualizar_Flag_Carga_Facturador_GuiaRemision(int pNumCpe, string pNombreSP)
        {
            bool resultado = false;
            string ConexionMysql = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand mysqlCommand = new MySqlCommand();
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection connection = new MySqlConnection();
            try
            {
                connection.ConnectionString = ConexionMysql;
                connection.Open();
                mysqlCommand.CommandText = pNombreSP;
                mysqlCommand.CommandType = CommandType.StoredProcedure;
                // pNUM_CPE is declared VarChar here and given the caller's int, whereas the other
                // flag update declares it Int32.
                MySqlParameter sqlParameter = new MySqlParameter("pNUM_CPE", MySqlDbType.VarChar);
                sqlParameter.Direction = ParameterDirection.Input;
                sqlParameter.Value = pNumCpe;
                mysqlCommand.Parameters.Add(sqlParameter);
                mysqlCommand.Connection = connection;
                mysqlCommand.ExecuteNonQuery();
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                connection = null;
                mysqlCommand = null;
                resultado = true;
            }
            catch (MySqlException ex)
            {
                // The error is logged before the connection is released, as in the other flag
                // update.
                _log.Error(ex);
                connection.Close();
                connection.Dispose();
                mysqlCommand.Dispose();
                if (mySqlDataReader != null) mySqlDataReader.Dispose();
                connection = null;
                mysqlCommand = null;
                mySqlDataReader = null;
                resultado = false;
            }
            return resultado;
        }
    }
}

/*
 * Wraps MySQL access for a partial class. Each public method reads the connection string from the
 * ConexionMysql app setting, opens its own connection, and runs one stored procedure or text
 * command. It then closes and disposes the connection and command before returning. No connection
 * or command is kept between calls, so the methods share no state beyond configuration and can be
 * called in any order. Results come back as a bool that reports whether execution finished, or as
 * a DataTable filled from a reader, often also handed back through a ref argument. Database errors
 * become false or an empty or partly loaded table instead of being thrown, and each method catches
 * different exception types.
 */
using log4net;
using MySql.Data.MySqlClient;
using SEE_PRISATRO_BE;
using System;
using System.Configuration;
using System.Data;

namespace VELVIRIO {
    public partial class ClsConexionMysql {
        /// <summary>
        /// Sends one item row's twenty values to the stored procedure named by pNombreSP through
        /// ExecuteNonQuery. Returns true once the call completes and false when a MySqlException is
        /// raised. Other exception types are not caught here and reach the caller.
        /// </summary>
        public bool EjecutarConsulta_SP_INSERTARDETCABECERA(int pNUM_LIN_ITEM, string pCOD_UNID_ITEM, decimal pCANT_UNID_ITEM, decimal pVAL_VTA_ITEM, string pCOD_TIP_AFECT_IGV_ITEM, decimal pPRC_VTA_UNIT_ITEM, decimal pMNT_DSCTO_ITEM, decimal pMNT_IGV_ITEM, string pTXT_DESCR_ITEM, string pCOD_ITEM, decimal pVAL_UNIT_ITEM, string pCOD_TIP_SIST_ISC, decimal pMNT_ISC_ITEM, int pNUM_CPE, int pFK_CPE_INTERMEDIA, string pCOD_CLIENTE_EMIS, string pPORCENTAJE_ISC, string pDATO_EXTRA_1, string pDATO_EXTRA_2, decimal pIMPORTE_TOTAL_ITEM, string pNombreSP) {
            bool resultado = false;
            // This read sits outside the try, so a missing ConexionMysql key throws a
            // NullReferenceException to the caller instead of producing false.
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand mySqlCommand = new MySqlCommand();
            // CommandTimeout is in seconds, so a procedure running longer than 100 seconds fails
            // with a MySqlException and the method returns false.
            mySqlCommand.CommandTimeout = 100;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection mySqlConnection = new MySqlConnection();
            try {
                mySqlConnection.ConnectionString = sConexion;
                mySqlConnection.Open();
                // If the connection still reports Closed after Open, the method returns false
                // without running anything. An Open that fails throws instead and is handled by
                // the catch only when it is a MySqlException.
                if (mySqlConnection.State == ConnectionState.Closed)
                    return resultado;
                // The array has exactly one slot per argument, indexes 0 through 19. Names are
                // sent exactly as written, so they must match the parameters declared by the
                // procedure that pNombreSP names.
                MySqlParameter[] parameters = new MySqlParameter[20];
                parameters[0] = new MySqlParameter("pNUM_LIN_ITEM", MySqlDbType.Int16, 11);
                parameters[0].Direction = ParameterDirection.Input;
                parameters[0].Value = pNUM_LIN_ITEM;
                parameters[1] = new MySqlParameter("pCOD_UNID_ITEM", MySqlDbType.VarChar, 3);
                parameters[1].Direction = ParameterDirection.Input;
                parameters[1].Value = pCOD_UNID_ITEM;
                parameters[2] = new MySqlParameter("pCANT_UNID_ITEM", MySqlDbType.Decimal);
                parameters[2].Direction = ParameterDirection.Input;
                parameters[2].Value = pCANT_UNID_ITEM;
                parameters[3] = new MySqlParameter("pVAL_VTA_ITEM", MySqlDbType.Decimal);
                parameters[3].Direction = ParameterDirection.Input;
                parameters[3].Value = pVAL_VTA_ITEM;
                parameters[4] = new MySqlParameter("pCOD_TIP_AFECT_IGV_ITEM", MySqlDbType.VarChar, 3);
                parameters[4].Direction = ParameterDirection.Input;
                parameters[4].Value = pCOD_TIP_AFECT_IGV_ITEM;
                parameters[5] = new MySqlParameter("pPRC_VTA_UNIT_ITEM", MySqlDbType.Decimal);
                parameters[5].Direction = ParameterDirection.Input;
                parameters[5].Value = pPRC_VTA_UNIT_ITEM;
                parameters[6] = new MySqlParameter("pMNT_DSCTO_ITEM", MySqlDbType.Decimal);
                parameters[6].Direction = ParameterDirection.Input;
                parameters[6].Value = pMNT_DSCTO_ITEM;
                parameters[7] = new MySqlParameter("pMNT_IGV_ITEM", MySqlDbType.Decimal);
                parameters[7].Direction = ParameterDirection.Input;
                parameters[7].Value = pMNT_IGV_ITEM;
                parameters[8] = new MySqlParameter("pTXT_DESCR_ITEM", MySqlDbType.VarChar, 120);
                parameters[8].Direction = ParameterDirection.Input;
                parameters[8].Value = pTXT_DESCR_ITEM;
                parameters[9] = new MySqlParameter("pCOD_ITEM", MySqlDbType.VarChar, 10);
                parameters[9].Direction = ParameterDirection.Input;
                parameters[9].Value = pCOD_ITEM;
                parameters[10] = new MySqlParameter("pVAL_UNIT_ITEM", MySqlDbType.Decimal);
                parameters[10].Direction = ParameterDirection.Input;
                parameters[10].Value = pVAL_UNIT_ITEM;
                parameters[11] = new MySqlParameter("pCOD_TIP_SIST_ISC", MySqlDbType.VarChar, 2);
                parameters[11].Direction = ParameterDirection.Input;
                parameters[11].Value = pCOD_TIP_SIST_ISC;
                parameters[12] = new MySqlParameter("pMNT_ISC_ITEM", MySqlDbType.Decimal);
                parameters[12].Direction = ParameterDirection.Input;
                parameters[12].Value = pMNT_ISC_ITEM;
                parameters[13] = new MySqlParameter("pNUM_CPE", MySqlDbType.Int32, 11);
                parameters[13].Direction = ParameterDirection.Input;
                parameters[13].Value = pNUM_CPE;
                parameters[14] = new MySqlParameter("pFK_CPE_INTERMEDIA", MySqlDbType.Int32, 11);
                parameters[14].Direction = ParameterDirection.Input;
                parameters[14].Value = pFK_CPE_INTERMEDIA;
                parameters[15] = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.VarChar, 2);
                parameters[15].Direction = ParameterDirection.Input;
                parameters[15].Value = pCOD_CLIENTE_EMIS;
                parameters[16] = new MySqlParameter("pPORCENTAJE_ISC", MySqlDbType.VarChar, 10);
                parameters[16].Direction = ParameterDirection.Input;
                parameters[16].Value = pPORCENTAJE_ISC;
                parameters[17] = new MySqlParameter("pDATO_EXTRA_1", MySqlDbType.VarChar, 300);
                parameters[17].Direction = ParameterDirection.Input;
                parameters[17].Value = pDATO_EXTRA_1;
                parameters[18] = new MySqlParameter("pDATO_EXTRA_2", MySqlDbType.VarChar, 300);
                parameters[18].Direction = ParameterDirection.Input;
                parameters[18].Value = pDATO_EXTRA_2;
                parameters[19] = new MySqlParameter("pIMPORTE_TOTAL_ITEM", MySqlDbType.Decimal);
                parameters[19].Direction = ParameterDirection.Input;
                parameters[19].Value = pIMPORTE_TOTAL_ITEM;
                // The command is wired to the connection only after all twenty parameters exist.
                // AddRange attaches them in array order.
                mySqlCommand.Connection = mySqlConnection;
                mySqlCommand.CommandType = CommandType.StoredProcedure;
                mySqlCommand.CommandText = pNombreSP;
                mySqlCommand.Parameters.AddRange(parameters);
                // The affected-row count is discarded. True therefore means the procedure ran
                // without an exception, not that any row was actually inserted.
                mySqlCommand.ExecuteNonQuery();
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                mySqlConnection = null;
                mySqlCommand = null;
                resultado = true;
            } catch (MySqlException ex) {
                // Cleanup mirrors the success path so the connection is released when the
                // procedure fails.
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                mySqlDataReader?.Dispose();
                mySqlConnection = null;
                mySqlCommand = null;
                mySqlDataReader = null;
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Turns a value into a SQL literal for text that callers build themselves.
        /// </summary>
        public string ParString(string parametro) {
            string str = "";
            // Null or empty input yields the bare unquoted word null. Any other text is wrapped in
            // single quotes with each inner quote doubled, so it's becomes 'it''s'.
            if (parametro == null || parametro == "")
                str = "null";
            else
                str = "'" + parametro.ToString().Replace("'", "''") + "'";
            return str;
        }

        /// <summary>
        /// Runs an arbitrary text command with parameters paired by index from the two arrays.
        /// Returns true on completion and false on any exception.
        /// </summary>
        public bool EjecutaComandoConParametrosSP2(
          string sComando,
          object[] paramName,
          object[] paramValue) {
            bool resultado = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand mySqlCommand = new MySqlCommand();
            MySqlConnection mySqlConnection = new MySqlConnection();
            try {
                mySqlConnection.ConnectionString = sConexion;
                mySqlConnection.Open();
                // Throwing here, rather than returning, sends the closed-connection case through
                // the same catch, which reports false.
                if (mySqlConnection.State == ConnectionState.Closed)
                    throw new InvalidOperationException("La conexión a BD esta cerrada.");
                mySqlCommand.CommandText = sComando;
                mySqlCommand.CommandType = CommandType.Text;
                mySqlCommand.Connection = mySqlConnection;
                // The loop length comes from paramName, so paramValue needs at least as many
                // entries. Names pass through string.Concat, which turns a null name into an empty
                // string. For example, names {"@id"} with values {5} add one parameter @id = 5.
                for (int index = 0; index < paramName.Length; ++index)
                    mySqlCommand.Parameters.AddWithValue(string.Concat(paramName[index]), paramValue[index]);
                mySqlCommand.ExecuteNonQuery();
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                mySqlConnection = null;
                mySqlCommand = null;
                resultado = true;
            } catch (Exception) {
                // Every exception type lands here, including an index error from a short
                // paramValue array. The caller sees only false.
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                resultado = false;
            }
            return resultado;
        }

        /// <summary>
        /// Runs a stored procedure with a client code, a user and a password, and returns its
        /// result set as a table.
        /// </summary>
        public DataTable Ejecutar_ConsultaSP(
          ref DataTable oDT,
          int pcodcliente,
          string vusuario,
          string ppasword,
          string pNombreSP) {
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand mySqlCommand = new MySqlCommand();
            mySqlCommand.CommandTimeout = 100;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection mySqlConnection = new MySqlConnection();
            // A fresh table is assigned to the ref argument before the try. The caller's variable
            // and the return value are therefore the same instance, and on failure that table is
            // empty or partly filled.
            oDT = new DataTable();
            try {
                mySqlConnection.ConnectionString = sConexion;
                mySqlConnection.Open();
                if (mySqlConnection.State == ConnectionState.Closed)
                    return oDT;
                mySqlCommand.CommandText = pNombreSP;
                mySqlCommand.CommandType = CommandType.StoredProcedure;
                // The three parameter names pCODCLIENTE, pUSUARIO and pPASSWORD must match the
                // procedure's declared arguments.
                MySqlParameter mySqlParameter1 = new MySqlParameter("pCODCLIENTE", MySqlDbType.Int32);
                mySqlParameter1.Direction = ParameterDirection.Input;
                mySqlParameter1.Value = pcodcliente;
                mySqlCommand.Parameters.Add(mySqlParameter1);
                MySqlParameter mySqlParameter2 = new MySqlParameter("pUSUARIO", MySqlDbType.VarChar, 100);
                mySqlParameter2.Direction = ParameterDirection.Input;
                mySqlParameter2.Value = vusuario;
                mySqlCommand.Parameters.Add(mySqlParameter2);
                MySqlParameter mySqlParameter3 = new MySqlParameter("pPASSWORD", MySqlDbType.VarChar, 50);
                mySqlParameter3.Direction = ParameterDirection.Input;
                mySqlParameter3.Value = ppasword;
                mySqlCommand.Parameters.Add(mySqlParameter3);
                mySqlCommand.Connection = mySqlConnection;
                mySqlDataReader = mySqlCommand.ExecuteReader();
                // Load builds the table's columns from the reader's schema and copies the result
                // rows before the connection is closed.
                oDT.Load(mySqlDataReader);
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                mySqlConnection = null;
                mySqlCommand = null;
            } catch (MySqlException ex) {
                // On a MySqlException the returned table keeps whatever Load managed to add,
                // possibly nothing.
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                mySqlDataReader?.Dispose();
                mySqlConnection = null;
                mySqlCommand = null;
                mySqlDataReader = null;
            }
            return oDT;
        }

        /// <summary>
        /// Unlike its sibling methods, this one does not replace oDT. The caller must pass a
        /// non-null table, and the procedure's rows are loaded into whatever that table already
        /// holds.
        /// </summary>
        public DataTable EjecutarSPSinParametros(ref DataTable oDT, string pNombreSP) {
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand mySqlCommand = new MySqlCommand();
            mySqlCommand.CommandTimeout = 100;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection mySqlConnection = new MySqlConnection();
            try {
                mySqlConnection.ConnectionString = sConexion;
                mySqlConnection.Open();
                // A connection reporting Closed returns the caller's table unchanged.
                if (mySqlConnection.State == ConnectionState.Closed)
                    return oDT;
                mySqlCommand.CommandText = pNombreSP;
                mySqlCommand.CommandType = CommandType.StoredProcedure;
                mySqlCommand.Connection = mySqlConnection;
                mySqlDataReader = mySqlCommand.ExecuteReader();
                oDT.Load(mySqlDataReader);
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                mySqlConnection = null;
                mySqlCommand = null;
            } catch (MySqlException ex) {
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                mySqlDataReader?.Dispose();
                mySqlConnection = null;
                mySqlCommand = null;
                mySqlDataReader = null;
            }
            return oDT;
        }

        /// <summary>
        /// Runs a stored procedure filtered by an emission date and a client code, and returns the
        /// rows as a new table.
        /// </summary>
        public DataTable SP_ConsultaEstadopendienteResumen(
          ref DataTable oDT,
          string fechaemision,
          string codcliente,
          string pNombreSP) {
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand mySqlCommand = new MySqlCommand();
            mySqlCommand.CommandTimeout = 100;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection mySqlConnection = new MySqlConnection();
            // The new table replaces the caller's through ref before the try, so every exit
            // returns this instance.
            oDT = new DataTable();
            try {
                mySqlConnection.ConnectionString = sConexion;
                mySqlConnection.Open();
                if (mySqlConnection.State == ConnectionState.Closed)
                    return oDT;
                mySqlCommand.CommandText = pNombreSP;
                mySqlCommand.CommandType = CommandType.StoredProcedure;
                MySqlParameter mySqlParameter1 = new MySqlParameter("pFechaEmision", MySqlDbType.DateTime);
                mySqlParameter1.Direction = ParameterDirection.Input;
                // Convert.ToDateTime parses the text with the current culture, so which input
                // formats are accepted depends on the machine's culture settings. The parsed value
                // is then sent as a string in yyyy-MM-dd HH:mm:ss form. A parse failure throws a
                // FormatException, which the catch below turns into an empty table.
                mySqlParameter1.Value = Convert.ToDateTime(fechaemision).ToString("yyyy-MM-dd HH:mm:ss");
                mySqlCommand.Parameters.Add(mySqlParameter1);
                // No size is given for this VarChar, so the value is sent at whatever length the
                // caller passes.
                MySqlParameter mySqlParameter2 = new MySqlParameter("pcodcliente", MySqlDbType.VarChar);
                mySqlParameter2.Direction = ParameterDirection.Input;
                mySqlParameter2.Value = codcliente;
                mySqlCommand.Parameters.Add(mySqlParameter2);
                mySqlCommand.Connection = mySqlConnection;
                mySqlDataReader = mySqlCommand.ExecuteReader();
                oDT.Load(mySqlDataReader);
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                mySqlConnection = null;
                mySqlCommand = null;
            } catch (Exception ex) {
                // This catch takes every exception type, so both parse errors and database errors
                // end in the same empty or partial table.
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                mySqlDataReader?.Dispose();
                mySqlConnection = null;
                mySqlCommand = null;
                mySqlDataReader = null;
            }
            return oDT;
        }

        /// <summary>
        /// Loads the result of the procedure named by pNombreSP for one issuing client into oDT,
        /// and reports through the bool whether loading finished.
        /// </summary>
        public bool ConsultaResp_EnvioSunat_Retencion(
          string pCOD_CLIENTE_EMIS,
          ref DataTable oDT,
          string pNombreSP) {
            bool resultado = false;
            string sConexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand mySqlCommand = new MySqlCommand();
            mySqlCommand.CommandTimeout = 100;
            MySqlDataReader mySqlDataReader = null;
            MySqlConnection mySqlConnection = new MySqlConnection();
            // The caller always receives a new table through ref, even when the method returns
            // false before executing.
            oDT = new DataTable();
            try {
                mySqlConnection.ConnectionString = sConexion;
                mySqlConnection.Open();
                if (mySqlConnection.State == ConnectionState.Closed)
                    return resultado;
                mySqlCommand.CommandText = pNombreSP;
                mySqlCommand.CommandType = CommandType.StoredProcedure;
                MySqlParameter mySqlParameter = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.VarChar);
                mySqlParameter.Direction = ParameterDirection.Input;
                mySqlParameter.Value = pCOD_CLIENTE_EMIS;
                mySqlCommand.Parameters.Add(mySqlParameter);
                mySqlCommand.Connection = mySqlConnection;
                mySqlDataReader = mySqlCommand.ExecuteReader();
                oDT.Load(mySqlDataReader);
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                mySqlConnection = null;
                mySqlCommand = null;
                // True is set only after Load returns. A procedure that yields no rows still gives
                // true, with a zero-row table.
                resultado = true;
            } catch (MySqlException ex) {
                // A MySqlException gives false, and the ref table holds whatever rows were loaded
                // before the error.
                mySqlConnection.Close();
                mySqlConnection.Dispose();
                mySqlCommand.Dispose();
                mySqlDataReader?.Dispose();
                mySqlConnection = null;
                mySqlCommand = null;
                mySqlDataReader = null;
                resultado = false;
            }
            return resultado;
        }
    }
}

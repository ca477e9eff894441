/*
 * Saves withholding receipts in MySQL and reads the rows still pending email delivery, all through
 * stored procedures whose names the caller passes in. Each method reads the ConexionMysql app
 * setting, opens its own connection, binds named parameters, runs one procedure and closes the
 * connection, so no connection or transaction is shared between calls. A caller first inserts the
 * header, which hands back a document number through a ref argument, and then passes that number
 * as pNUM_CPE to each detail insert. The third method loads the result rows for one issuer code
 * into a DataTable.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using log4net;
using log4net.Config;
using System.Data;
using System.Configuration;

namespace VELVIRIO
{
    public partial class ClsConexionMysql
    {
        /// <summary>
        /// Inserts one withholding receipt header through the stored procedure named by pNombreSP
        /// and, on success, writes the document number the procedure returns into pNumcpeOut.
        /// Returns true only when the call completes; any exception (a database error, bad number
        /// or date text, a null argument) is logged and yields false.
        /// </summary>
        public bool EjecutarConsulta_SP_INSERTARCABECERA_RETENCION(string pNUM_CPE_RETENCION, string pCOD_TIP_CPE, string pCOD_MND, string pCOD_ESTADO_DOC, string pCOD_ESTADO_SUNAT, string pCOD_CLIENTE_EMIS, string pNUM_RUC_EMIS, string pNOM_RZN_SOC_EMIS, string pCOD_TIP_NIF_EMIS, string pCOD_UBI_EMIS, string pTXT_DMCL_FISC_EMIS, string pTXT_URB_EMIS, string pTXT_PROV_EMIS, string pTXT_DPTO_EMIS, string pTXT_DISTR_EMIS, string pCOD_PAIS_EMIS, string pTXT_SERIE, string pTXT_CORRELATIVO, string pCOD_TIP_ESCENARIO, string pNUM_IDEN_PROV, string pCOD_TIP_NIF_PROV, string pNOM_RZN_SOC_PROV, string pCOD_UBI_PROV, string pTXT_DMCL_FISC_PROV, string pTXT_URB_PROV, string pTXT_PROV_PROV, string pTXT_DPTO_PROV, string pTXT_DISTR_PROV, string pCOD_PAIS_PROV, string pTXT_TASA_RETENCION, decimal pTXT_PERCENT_TASA, string pTXT_OBSERVACIONES, string pFLAG_ENVIO_AUTOMATICO, decimal pMNT_TOT_RETENIDO, decimal pMNT_TOT_PAGADO, string pFEC_EMIS, string pFEC_RECP_DOC1, string pTXT_CORREO_PROVEEDOR, ref int pNumcpeOut,string pNombreSP)
        {
            // Stays false until the last step of the try block, so an early return or any caught
            // exception yields false.
            bool BlnResult = false;
            // This read sits outside the try block, so a missing ConexionMysql key makes ToString
            // throw NullReferenceException to the caller instead of returning false.
            string oWebConfigMysql = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand oComand = new MySqlCommand();
            // CommandTimeout is in seconds, so the procedure may run up to 100 seconds before the
            // command times out.
            oComand.CommandTimeout = 100;
            MySqlDataReader Reader = null;

            MySqlConnection cnn = new MySqlConnection();
            try
            {
                cnn.ConnectionString = oWebConfigMysql;
                cnn.Open();
                // If the connection is still closed after Open, the method returns false without
                // running the procedure or assigning pNumcpeOut.
                if (cnn.State == System.Data.ConnectionState.Closed) return BlnResult;

                // Holds 38 inputs and 1 output. The connector binds stored procedure parameters by
                // name, so each name here must match the procedure's declared parameter, and the
                // array length must match the number of filled slots or AddRange receives a null
                // element.
                MySqlParameter[] pr = new MySqlParameter[39];
                pr[0] = new MySqlParameter("pNUM_CPE_RETENCION", MySqlDbType.Int32, 11);
                pr[0].Direction = ParameterDirection.Input;
                // pNUM_CPE_RETENCION must be numeric text in Int32 range; Int32.Parse throws
                // FormatException or OverflowException, which the handler turns into false.
                pr[0].Value = System.Int32.Parse(pNUM_CPE_RETENCION);
                Debug(pr[0].Value.ToString());

                pr[1] = new MySqlParameter("pCOD_TIP_CPE", MySqlDbType.String, 2);
                pr[1].Direction = ParameterDirection.Input;
                pr[1].Value = pCOD_TIP_CPE;
                // A null string argument makes Value.ToString() throw NullReferenceException, so
                // every input passed to Debug must be non-null for the call to succeed.
                Debug(pr[1].Value.ToString());

                pr[2] = new MySqlParameter("pCOD_MND", MySqlDbType.String, 3);
                pr[2].Direction = ParameterDirection.Input;
                pr[2].Value = pCOD_MND;
                Debug(pr[2].Value.ToString());

                pr[3] = new MySqlParameter("pCOD_ESTADO_DOC", MySqlDbType.String, 2);
                pr[3].Direction = ParameterDirection.Input;
                pr[3].Value = pCOD_ESTADO_DOC;
                Debug(pr[3].Value.ToString());

                pr[4] = new MySqlParameter("pCOD_ESTADO_SUNAT", MySqlDbType.String, 3);
                pr[4].Direction = ParameterDirection.Input;
                pr[4].Value = pCOD_ESTADO_SUNAT;
                Debug(pr[4].Value.ToString());

                pr[5] = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.String, 1);
                pr[5].Direction = ParameterDirection.Input;
                pr[5].Value = pCOD_CLIENTE_EMIS;
                Debug(pr[5].Value.ToString());

                pr[6] = new MySqlParameter("pNUM_RUC_EMIS", MySqlDbType.String, 11);
                pr[6].Direction = ParameterDirection.Input;
                pr[6].Value = pNUM_RUC_EMIS;
                Debug(pr[6].Value.ToString());

                pr[7] = new MySqlParameter("pNOM_RZN_SOC_EMIS", MySqlDbType.String, 100);
                pr[7].Direction = ParameterDirection.Input;
                pr[7].Value = pNOM_RZN_SOC_EMIS;
                Debug(pr[7].Value.ToString());

                pr[8] = new MySqlParameter("pCOD_TIP_NIF_EMIS", MySqlDbType.String, 1);
                pr[8].Direction = ParameterDirection.Input;
                pr[8].Value = pCOD_TIP_NIF_EMIS;
                Debug(pr[8].Value.ToString());

                pr[9] = new MySqlParameter("pCOD_UBI_EMIS", MySqlDbType.String, 10);
                pr[9].Direction = ParameterDirection.Input;
                pr[9].Value = pCOD_UBI_EMIS;
                Debug(pr[9].Value.ToString());

                pr[10] = new MySqlParameter("pTXT_DMCL_FISC_EMIS", MySqlDbType.String, 250);
                pr[10].Direction = ParameterDirection.Input;
                pr[10].Value = pTXT_DMCL_FISC_EMIS;
                Debug(pr[10].Value.ToString());

                pr[11] = new MySqlParameter("pTXT_URB_EMIS", MySqlDbType.String, 100);
                pr[11].Direction = ParameterDirection.Input;
                pr[11].Value = pTXT_URB_EMIS;
                Debug(pr[11].Value.ToString());

                pr[12] = new MySqlParameter("pTXT_PROV_EMIS", MySqlDbType.String, 100);
                pr[12].Direction = ParameterDirection.Input;
                pr[12].Value = pTXT_PROV_EMIS;
                Debug(pr[12].Value.ToString());

                pr[13] = new MySqlParameter("pTXT_DPTO_EMIS", MySqlDbType.String, 100);
                pr[13].Direction = ParameterDirection.Input;
                pr[13].Value = pTXT_DPTO_EMIS;
                Debug(pr[13].Value.ToString());

                pr[14] = new MySqlParameter("pTXT_DISTR_EMIS", MySqlDbType.String, 100);
                pr[14].Direction = ParameterDirection.Input;
                pr[14].Value = pTXT_DISTR_EMIS;
                Debug(pr[14].Value.ToString());

                pr[15] = new MySqlParameter("pCOD_PAIS_EMIS", MySqlDbType.String, 5);
                pr[15].Direction = ParameterDirection.Input;
                pr[15].Value = pCOD_PAIS_EMIS;

                pr[16] = new MySqlParameter("pTXT_SERIE", MySqlDbType.String, 4);
                pr[16].Direction = ParameterDirection.Input;
                pr[16].Value = pTXT_SERIE;
                Debug(pr[16].Value.ToString());

                pr[17] = new MySqlParameter("pTXT_CORRELATIVO", MySqlDbType.String, 12);
                pr[17].Direction = ParameterDirection.Input;
                pr[17].Value = pTXT_CORRELATIVO;
                Debug(pr[17].Value.ToString());

                pr[18] = new MySqlParameter("pCOD_TIP_ESCENARIO", MySqlDbType.String, 2);
                pr[18].Direction = ParameterDirection.Input;
                pr[18].Value = pCOD_TIP_ESCENARIO;
                Debug(pr[18].Value.ToString());

                // From this slot through pr[34] the values are not passed to Debug, so a null
                // string here is not turned into a ToString exception in this method.
                pr[19] = new MySqlParameter("pNUM_IDEN_PROV", MySqlDbType.String, 20);
                pr[19].Direction = ParameterDirection.Input;
                pr[19].Value = pNUM_IDEN_PROV;

                pr[20] = new MySqlParameter("pCOD_TIP_NIF_PROV", MySqlDbType.String, 1);
                pr[20].Direction = ParameterDirection.Input;
                pr[20].Value = pCOD_TIP_NIF_PROV;

                pr[21] = new MySqlParameter("pNOM_RZN_SOC_PROV", MySqlDbType.String, 120);
                pr[21].Direction = ParameterDirection.Input;
                pr[21].Value = pNOM_RZN_SOC_PROV;

                pr[22] = new MySqlParameter("pCOD_UBI_PROV", MySqlDbType.String, 10);
                pr[22].Direction = ParameterDirection.Input;
                pr[22].Value = pCOD_UBI_PROV;

                pr[23] = new MySqlParameter("pTXT_DMCL_FISC_PROV", MySqlDbType.String, 250);
                pr[23].Direction = ParameterDirection.Input;
                pr[23].Value = pTXT_DMCL_FISC_PROV;

                pr[24] = new MySqlParameter("pTXT_URB_PROV", MySqlDbType.String, 100);
                pr[24].Direction = ParameterDirection.Input;
                pr[24].Value = pTXT_URB_PROV;

                pr[25] = new MySqlParameter("pTXT_PROV_PROV", MySqlDbType.String, 100);
                pr[25].Direction = ParameterDirection.Input;
                pr[25].Value = pTXT_PROV_PROV;

                pr[26] = new MySqlParameter("pTXT_DPTO_PROV", MySqlDbType.String, 100);
                pr[26].Direction = ParameterDirection.Input;
                pr[26].Value = pTXT_DPTO_PROV;

                pr[27] = new MySqlParameter("pTXT_DISTR_PROV", MySqlDbType.String, 100);
                pr[27].Direction = ParameterDirection.Input;
                pr[27].Value = pTXT_DISTR_PROV;

                pr[28] = new MySqlParameter("pCOD_PAIS_PROV", MySqlDbType.String, 5);
                pr[28].Direction = ParameterDirection.Input;
                pr[28].Value = pCOD_PAIS_PROV;

                pr[29] = new MySqlParameter("pTXT_TASA_RETENCION", MySqlDbType.String, 2);
                pr[29].Direction = ParameterDirection.Input;
                pr[29].Value = pTXT_TASA_RETENCION;

                // The three decimal inputs are bound without size or scale, so any rounding to the
                // column's precision happens in the database, not here.
                pr[30] = new MySqlParameter("pTXT_PERCENT_TASA", MySqlDbType.Decimal);
                pr[30].Direction = ParameterDirection.Input;
                pr[30].Value = pTXT_PERCENT_TASA;

                pr[31] = new MySqlParameter("pTXT_OBSERVACIONES", MySqlDbType.String, 300);
                pr[31].Direction = ParameterDirection.Input;
                pr[31].Value = pTXT_OBSERVACIONES;

                pr[32] = new MySqlParameter("pFLAG_ENVIO_AUTOMATICO", MySqlDbType.String, 1);
                pr[32].Direction = ParameterDirection.Input;
                pr[32].Value = pFLAG_ENVIO_AUTOMATICO;

                pr[33] = new MySqlParameter("pMNT_TOT_RETENIDO", MySqlDbType.Decimal);
                pr[33].Direction = ParameterDirection.Input;
                pr[33].Value = pMNT_TOT_RETENIDO;

                pr[34] = new MySqlParameter("pMNT_TOT_PAGADO", MySqlDbType.Decimal);
                pr[34].Direction = ParameterDirection.Input;
                pr[34].Value = pMNT_TOT_PAGADO;

                pr[35] = new MySqlParameter("pFEC_EMIS", MySqlDbType.DateTime);
                pr[35].Direction = ParameterDirection.Input;
                // Convert.ToDateTime parses the text using the current culture and the result is
                // rewritten as year-month-day text, so the parameter carries a string in that
                // fixed order. Unparseable text throws FormatException, which ends in false.
                pr[35].Value = Convert.ToDateTime(pFEC_EMIS).ToString("yyyy-MM-dd HH:mm:ss");
                Debug(pr[35].Value.ToString());

                pr[36] = new MySqlParameter("pFEC_RECP_DOC1", MySqlDbType.DateTime);
                pr[36].Direction = ParameterDirection.Input;
                // Same parsing and formatting as pFEC_EMIS, applied to the document reception
                // date.
                pr[36].Value = Convert.ToDateTime(pFEC_RECP_DOC1).ToString("yyyy-MM-dd HH:mm:ss");
                Debug(pr[36].Value.ToString());

                pr[37] = new MySqlParameter("pTXT_CORREO_PROVEEDOR", MySqlDbType.String, 1000);
                pr[37].Direction = ParameterDirection.Input;
                pr[37].Value = pTXT_CORREO_PROVEEDOR;
                Debug(pr[37].Value.ToString());

                // Direction Output means the procedure fills this value, and it can only be read
                // after ExecuteNonQuery. The name pNumcpe is the key used to read it back below.
                pr[38] = new MySqlParameter("pNumcpe", MySqlDbType.Int32, 11);
                pr[38].Direction = ParameterDirection.Output;

                oComand.Connection = cnn;
                oComand.CommandType = CommandType.StoredProcedure;
                // The procedure name comes straight from the caller, so the same binding code
                // works for any procedure that declares this exact parameter set.
                oComand.CommandText = pNombreSP;

                oComand.Parameters.AddRange(pr);
                // Runs the insert. A database error surfaces here as MySqlException and is handled
                // by the general catch below.
                oComand.ExecuteNonQuery();
                // Convert.ToInt32 on a DBNull output (the procedure never assigned pNumcpe) throws
                // InvalidCastException, which the handler turns into false.
                pNumcpeOut = Convert.ToInt32(oComand.Parameters["pNumcpe"].Value);
                Debug(pNumcpeOut.ToString());
                // pNumcpeOut is only assigned after the procedure succeeds, so on any failure the
                // caller's variable keeps the value it had before the call.
                cnn.Close();

                cnn.Dispose();
                oComand.Dispose();
                cnn = null;
                oComand = null;
                BlnResult = true;
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, goes to Debug before
                // resources are released.
                Debug(ex.ToString());
                // Close and Dispose run even if Open never succeeded, because cnn was created
                // before the try block.
                cnn.Close();
                cnn.Dispose();
                oComand.Dispose();
                if (Reader != null) Reader.Dispose();
                cnn = null;
                oComand = null;
                Reader = null;
                BlnResult = false;

            }
            // True only when the procedure ran and pNumcpeOut was assigned.
            return BlnResult;
        }
        /// <summary>
        /// Inserts one detail line of a withholding receipt through the procedure named by
        /// pNombreSP. pNUM_CPE is expected to be the number returned by the header insert, so the
        /// header must be saved first. Returns false on MySqlException, which is logged; other
        /// exceptions propagate.
        /// </summary>
        public bool EjecutarConsulta_SP_INSERTAR_DET_RETENCION(int pNUM_LIN_ITEM, string pCOD_TIP_CPE, string pSERIE_REL, string pCORRELATIVO_REL, string pFEC_EMIS_REL, string pCOD_MND, decimal pMNT_TOTAL_REL, decimal pTIPO_CAMBIO, string pFEC_TIPO_CAMBIO, decimal pMNT_SIN_RETENCION, string pNUM_PAGO, string pFECHA_PAGO, decimal pMNT_RETENIDO, decimal pMNT_TOT_NETO_PAGADO, string pFEC_RETENCION, int pNUM_CPE, int pFK_CPE_INTERMEDIA,string pCOD_CLIENTE_EMIS, string pNombreSP)
        {
            bool BlnResult = false;
            // Outside the try block, like in the header insert, so a missing setting throws to the
            // caller.
            string oWebConfigMysql = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand oComand = new MySqlCommand();
            oComand.CommandTimeout = 100;
            MySqlDataReader Reader = null;

            MySqlConnection cnn = new MySqlConnection();
            try
            {
                cnn.ConnectionString = oWebConfigMysql;
                cnn.Open();
                // A closed connection after Open returns false and the detail row is not written.
                if (cnn.State == System.Data.ConnectionState.Closed) return BlnResult;

                // 18 slots, all inputs. There is no output parameter, so the method gives no row
                // identifier back to the caller.
                MySqlParameter[] pr = new MySqlParameter[18];
                pr[0] = new MySqlParameter("pNUM_LIN_ITEM", MySqlDbType.Int32, 11);
                pr[0].Direction = ParameterDirection.Input;
                // pNUM_LIN_ITEM is already an int, so unlike the header's document number no
                // parsing can fail here.
                pr[0].Value = pNUM_LIN_ITEM;

                pr[1] = new MySqlParameter("pCOD_TIP_CPE", MySqlDbType.String, 2);
                pr[1].Direction = ParameterDirection.Input;
                pr[1].Value = pCOD_TIP_CPE;

                pr[2] = new MySqlParameter("pSERIE_REL", MySqlDbType.String, 4);
                pr[2].Direction = ParameterDirection.Input;
                pr[2].Value = pSERIE_REL;

                pr[3] = new MySqlParameter("pCORRELATIVO_REL", MySqlDbType.String, 12);
                pr[3].Direction = ParameterDirection.Input;
                pr[3].Value = pCORRELATIVO_REL;

                pr[4] = new MySqlParameter("pFEC_EMIS_REL", MySqlDbType.DateTime);
                pr[4].Direction = ParameterDirection.Input;
                // The date text is bound as it is, with no conversion in C#, so any interpretation
                // of the string is left to the connector and server. Unlike the header insert,
                // nothing here reformats it.
                pr[4].Value = pFEC_EMIS_REL;

                pr[5] = new MySqlParameter("pCOD_MND", MySqlDbType.String, 3);
                pr[5].Direction = ParameterDirection.Input;
                pr[5].Value = pCOD_MND;

                pr[6] = new MySqlParameter("pMNT_TOTAL_REL", MySqlDbType.Decimal);
                pr[6].Direction = ParameterDirection.Input;
                pr[6].Value = pMNT_TOTAL_REL;

                pr[7] = new MySqlParameter("pTIPO_CAMBIO", MySqlDbType.Decimal);
                pr[7].Direction = ParameterDirection.Input;
                pr[7].Value = pTIPO_CAMBIO;

                pr[8] = new MySqlParameter("pFEC_TIPO_CAMBIO", MySqlDbType.DateTime);
                pr[8].Direction = ParameterDirection.Input;
                // pFEC_TIPO_CAMBIO, pFECHA_PAGO and pFEC_RETENCION are bound the same way, as
                // unconverted strings under DateTime parameters.
                pr[8].Value = pFEC_TIPO_CAMBIO;

                pr[9] = new MySqlParameter("pMNT_SIN_RETENCION", MySqlDbType.Decimal);
                pr[9].Direction = ParameterDirection.Input;
                pr[9].Value = pMNT_SIN_RETENCION;

                pr[10] = new MySqlParameter("pNUM_PAGO", MySqlDbType.String, 10);
                pr[10].Direction = ParameterDirection.Input;
                pr[10].Value = pNUM_PAGO;

                pr[11] = new MySqlParameter("pFECHA_PAGO", MySqlDbType.DateTime);
                pr[11].Direction = ParameterDirection.Input;
                pr[11].Value = pFECHA_PAGO;

                pr[12] = new MySqlParameter("pMNT_RETENIDO", MySqlDbType.Decimal);
                pr[12].Direction = ParameterDirection.Input;
                pr[12].Value = pMNT_RETENIDO;

                pr[13] = new MySqlParameter("pMNT_TOT_NETO_PAGADO", MySqlDbType.Decimal);
                pr[13].Direction = ParameterDirection.Input;
                pr[13].Value = pMNT_TOT_NETO_PAGADO;

                pr[14] = new MySqlParameter("pFEC_RETENCION", MySqlDbType.DateTime);
                pr[14].Direction = ParameterDirection.Input;
                pr[14].Value = pFEC_RETENCION;

                pr[15] = new MySqlParameter("pNUM_CPE", MySqlDbType.Int32, 11);
                pr[15].Direction = ParameterDirection.Input;
                // Links this line to its header. Callers pass the value that the header insert
                // returned through pNumcpeOut.
                pr[15].Value = pNUM_CPE;

                // The procedure parameter is named pFK_CPE_RETENCION, and its value comes from the
                // method argument pFK_CPE_INTERMEDIA. Renaming either side changes what the
                // procedure receives.
                pr[16] = new MySqlParameter("pFK_CPE_RETENCION", MySqlDbType.Int32, 11);
                pr[16].Direction = ParameterDirection.Input;
                pr[16].Value = pFK_CPE_INTERMEDIA;

                pr[17] = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.String, 2);
                pr[17].Direction = ParameterDirection.Input;
                pr[17].Value = pCOD_CLIENTE_EMIS;

                oComand.Connection = cnn;
                oComand.CommandType = CommandType.StoredProcedure;
                oComand.CommandText = pNombreSP;

                oComand.Parameters.AddRange(pr);
                // Only MySqlException is caught below, so any other exception raised while binding
                // or executing leaves this method and skips the cleanup.
                oComand.ExecuteNonQuery();
                cnn.Close();

                cnn.Dispose();
                oComand.Dispose();
                cnn = null;
                oComand = null;
                // Reached only after ExecuteNonQuery returned, so true means the procedure ran
                // without a database error.
                BlnResult = true;
            }
            catch (MySqlException ex)
            {
                // The database error is logged, and the method reports failure through its return
                // value instead of rethrowing.
                Debug(ex.ToString());
                cnn.Close();
                cnn.Dispose();
                oComand.Dispose();
                if (Reader != null) Reader.Dispose();
                cnn = null;
                oComand = null;
                Reader = null;
                BlnResult = false;

            }
            // False means either the connection stayed closed or a MySqlException occurred, and
            // the caller cannot tell which from the result alone.
            return BlnResult;
        }
        /// <summary>
        /// Runs the procedure named by pNombreSP with the single input pCOD_CLIENTE_EMIS and loads
        /// every row it returns into oDT. Returns true when the load completes and false when the
        /// connection stays closed or a MySqlException occurs. Other exceptions propagate to the
        /// caller.
        /// </summary>
        public bool Obtener_Pendientes_EnvioCorreo(ref DataTable oDT, string pCOD_CLIENTE_EMIS, string pNombreSP)
        {
            bool BlnResult = false;
            string strSQLConnectionString = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand oComand = new MySqlCommand();
            oComand.CommandTimeout = 100;
            MySqlDataReader Reader = null;
            MySqlConnection cnn = new MySqlConnection();
            // oDT is replaced before the try block, so the caller's reference always points to a
            // new table. It stays empty on an early return and may hold partly loaded rows if an
            // error interrupts the load.
            oDT = new DataTable();
            try
            {
                cnn.ConnectionString = strSQLConnectionString;
                cnn.Open();
                // Returns false with the empty table already assigned to oDT.
                if (cnn.State == System.Data.ConnectionState.Closed) return BlnResult;

                oComand.CommandText = pNombreSP;
                oComand.CommandType = CommandType.StoredProcedure;
                // AddWithValue infers the parameter type from the .NET string, so no size is fixed
                // here, unlike the explicitly built parameters in the insert methods.
                oComand.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", pCOD_CLIENTE_EMIS);
                oComand.Connection = cnn;

                //Ejecutar SP
                Reader = oComand.ExecuteReader();

                //Llenar DataTable
                oDT.Load(Reader);

                // Closing the connection after DataTable.Load is safe because Load reads every
                // result row into oDT first.
                cnn.Close();

                cnn.Dispose();
                oComand.Dispose();
                cnn = null;
                oComand = null;
                BlnResult = true;
            }
            catch (MySqlException ex)
            {
                // The error is logged and false is returned. oDT keeps whatever rows were loaded
                // before the failure.
                Debug(ex.ToString());
                cnn.Close();
                cnn.Dispose();
                oComand.Dispose();
                // Here the reader may exist, because ExecuteReader could have succeeded before
                // Load failed, so it is disposed when it is not null.
                if (Reader != null) Reader.Dispose();
                cnn = null;
                oComand = null;
                Reader = null;
                BlnResult = false;

            }
            // True means oDT holds the procedure's full result set. It can still be empty when no
            // rows are pending for that issuer code.
            return BlnResult;
        }
    }
}

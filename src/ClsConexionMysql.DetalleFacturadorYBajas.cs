/*
 * Inserts invoice detail rows, reads rows pending cancellation for a client, and updates a status
 * flag, each through a MySQL stored procedure whose name the caller passes in. Every method reads
 * the "ConexionMysql" app setting, opens its own connection, runs one command, then closes and
 * disposes both, so no state is shared between calls and they can be called in any order. Success
 * comes back as a bool instead of an exception. The insert and the read catch only MySqlException,
 * while the flag update catches every Exception.
 */
using MySql.Data.MySqlClient;
using System;
using System.Configuration;
using System.Data;

namespace VELVIRIO
{
    public partial class ClsConexionMysql
    {

        //******CLASE DETALLE CABECERA**********************

        public bool EjecutarConsulta_SP_INSERTAR_DETCABECERA_FACTURADOR_PORTAL(int pNUM_LIN_ITEM, string pCOD_UNID_ITEM, decimal pCANT_UNID_ITEM, decimal pVAL_VTA_ITEM, string pCOD_TIP_AFECT_IGV_ITEM, decimal pPRC_VTA_UNIT_ITEM, decimal pMNT_DSCTO_ITEM, decimal pMNT_IGV_ITEM, string pTXT_DESCR_ITEM, string pCOD_ITEM, decimal pVAL_UNIT_ITEM, string pCOD_TIP_SIST_ISC, decimal pMNT_ISC_ITEM, int pNUM_CPE, int pFK_CPE_INTERMEDIA, string pCOD_CLIENTE_EMIS, string pPORCENTAJE_ISC, string pDATO_EXTRA_1, string pDATO_EXTRA_2, decimal pIMPORTE_TOTAL_ITEM, string pNombreSP)
        {
            // Stays false on every path except a completed ExecuteNonQuery, so callers learn only
            // whether the call ran, not what it changed.
            bool Resultado = false;
            // The setting is read before the try block, so an exception thrown here is not turned
            // into false and reaches the caller.
            string ConnectionString = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand Comando = new MySqlCommand();
            // CommandTimeout is in seconds, so a procedure running longer than 100 seconds raises
            // a MySqlException, which the catch below turns into false.
            Comando.CommandTimeout = 100;

            MySqlDataReader drObjeto = null;


            MySqlConnection cn = new MySqlConnection();

            try
            {
                cn.ConnectionString = ConnectionString;
                cn.Open();

                // Only reached if Open returned without throwing; in that case the method returns
                // false without sending any parameters.
                if (cn.State == ConnectionState.Closed)
                {
                    return Resultado;
                }
                // Slots 0 to 19 follow the order of the method's arguments. Each parameter's name
                // string is what ties it to the procedure's argument, so renaming an argument in
                // the procedure needs the same change here.
                MySqlParameter[] Parametros = new MySqlParameter[20];
                Parametros[0] = new MySqlParameter("pNUM_LIN_ITEM", MySqlDbType.Int16, 11);
                Parametros[0].Direction = ParameterDirection.Input;                             //Creando parametros
                Parametros[0].Value = pNUM_LIN_ITEM;                                            //Asignado valor a parametro

                Parametros[1] = new MySqlParameter("pCOD_UNID_ITEM", MySqlDbType.VarChar, 3);
                Parametros[1].Direction = ParameterDirection.Input;
                Parametros[1].Value = pCOD_UNID_ITEM;

                // No precision or scale is set on the Decimal parameters, so each amount is passed
                // as the caller gave it and any rounding is left to the procedure's column types.
                Parametros[2] = new MySqlParameter("pCANT_UNID_ITEM", MySqlDbType.Decimal);
                Parametros[2].Direction = ParameterDirection.Input;
                Parametros[2].Value = pCANT_UNID_ITEM;

                Parametros[3] = new MySqlParameter("pVAL_VTA_ITEM", MySqlDbType.Decimal);
                Parametros[3].Direction = ParameterDirection.Input;
                Parametros[3].Value = pVAL_VTA_ITEM;

                Parametros[4] = new MySqlParameter("pCOD_TIP_AFECT_IGV_ITEM", MySqlDbType.VarChar, 3);
                Parametros[4].Direction = ParameterDirection.Input;
                Parametros[4].Value = pCOD_TIP_AFECT_IGV_ITEM;

                Parametros[5] = new MySqlParameter("pPRC_VTA_UNIT_ITEM", MySqlDbType.Decimal);
                Parametros[5].Direction = ParameterDirection.Input;
                Parametros[5].Value = pPRC_VTA_UNIT_ITEM;

                Parametros[6] = new MySqlParameter("pMNT_DSCTO_ITEM", MySqlDbType.Decimal);
                Parametros[6].Direction = ParameterDirection.Input;
                Parametros[6].Value = pMNT_DSCTO_ITEM;

                Parametros[7] = new MySqlParameter("pMNT_IGV_ITEM", MySqlDbType.Decimal);
                Parametros[7].Direction = ParameterDirection.Input;
                Parametros[7].Value = pMNT_IGV_ITEM;

                Parametros[8] = new MySqlParameter("pTXT_DESCR_ITEM", MySqlDbType.VarChar, 1000);
                Parametros[8].Direction = ParameterDirection.Input;
                Parametros[8].Value = pTXT_DESCR_ITEM;

                Parametros[9] = new MySqlParameter("pCOD_ITEM", MySqlDbType.VarChar, 10);
                Parametros[9].Direction = ParameterDirection.Input;
                Parametros[9].Value = pCOD_ITEM;

                Parametros[10] = new MySqlParameter("pVAL_UNIT_ITEM", MySqlDbType.Decimal);
                Parametros[10].Direction = ParameterDirection.Input;
                Parametros[10].Value = pVAL_UNIT_ITEM;

                Parametros[11] = new MySqlParameter("pCOD_TIP_SIST_ISC", MySqlDbType.VarChar, 2);
                Parametros[11].Direction = ParameterDirection.Input;
                Parametros[11].Value = pCOD_TIP_SIST_ISC;

                Parametros[12] = new MySqlParameter("pMNT_ISC_ITEM", MySqlDbType.Decimal);
                Parametros[12].Direction = ParameterDirection.Input;
                Parametros[12].Value = pMNT_ISC_ITEM;

                Parametros[13] = new MySqlParameter("pNUM_CPE", MySqlDbType.Int32, 11);
                Parametros[13].Direction = ParameterDirection.Input;
                Parametros[13].Value = pNUM_CPE;

                Parametros[14] = new MySqlParameter("pFK_CPE_INTERMEDIA", MySqlDbType.Int32, 11);
                Parametros[14].Direction = ParameterDirection.Input;
                Parametros[14].Value = pFK_CPE_INTERMEDIA;

                Parametros[15] = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.VarChar, 2);
                Parametros[15].Direction = ParameterDirection.Input;
                Parametros[15].Value = pCOD_CLIENTE_EMIS;

                Parametros[16] = new MySqlParameter("pPORCENTAJE_ISC", MySqlDbType.VarChar, 10);
                Parametros[16].Direction = ParameterDirection.Input;
                Parametros[16].Value = pPORCENTAJE_ISC;

                Parametros[17] = new MySqlParameter("pDATO_EXTRA_1", MySqlDbType.VarChar, 300);
                Parametros[17].Direction = ParameterDirection.Input;
                Parametros[17].Value = pDATO_EXTRA_1;

                Parametros[18] = new MySqlParameter("pDATO_EXTRA_2", MySqlDbType.VarChar, 300);
                Parametros[18].Direction = ParameterDirection.Input;
                Parametros[18].Value = pDATO_EXTRA_2;

                Parametros[19] = new MySqlParameter("pIMPORTE_TOTAL_ITEM", MySqlDbType.Decimal);
                Parametros[19].Direction = ParameterDirection.Input;
                Parametros[19].Value = pIMPORTE_TOTAL_ITEM;



                Comando.Connection = cn;
                Comando.CommandType = CommandType.StoredProcedure;
                Comando.CommandText = pNombreSP;
                Comando.Parameters.AddRange(Parametros);
                // The three ICBPER arguments are not among this method's inputs, so they are added
                // as SQL NULL. Example: the procedure is called with 23 arguments, the 20 above
                // plus these 3.
                foreach (string faltante in new[] { "pVAL_UNIT_ICBPER", "pCANT_ICBPER_ITEM", "pMNT_ICBPER_ITEM" })
                    Comando.Parameters.AddWithValue(faltante, DBNull.Value);

                // The returned affected-row count is discarded; true means only that no exception
                // was raised, even if the procedure inserted nothing.
                Comando.ExecuteNonQuery();

                // Closing and disposing happen inside the try, before Resultado is set, so an
                // exception during cleanup also leads into the catch.
                cn.Close();

                cn.Dispose();
                Comando.Dispose();

                cn = null;
                Comando = null;


                Resultado = true;
            }
            catch (MySqlException)
            {
                // Only MySqlException is handled here; any other exception type thrown in the try
                // leaves the method uncaught.
                cn.Close();

                cn.Dispose();
                Comando.Dispose();
                if (drObjeto != null)
                    drObjeto.Dispose();

                cn = null;
                Comando = null;
                drObjeto = null;

                Resultado = false;
            }

            return Resultado;
        }




        /// <summary>
        /// The ref argument is replaced, not filled: on success it holds a new table with the
        /// procedure's rows, and after a MySqlException it is set to null. Callers must check the
        /// bool before using oDT.
        /// </summary>
        public bool Ejecutar_OBTENER_PENDIENTE_COMUNICACION_BAJA(ref DataTable oDT, string pcliente, string pNombreSP)
        {
            bool Resultado = false;
            string ConnectionString = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand Comando = new MySqlCommand();
            Comando.CommandTimeout = 100;

            MySqlDataReader drObjeto = null;

            MySqlConnection cn = new MySqlConnection();
            // Assigned before the try, so the early return for a closed connection still hands
            // back an empty table rather than the caller's original one.
            oDT = new DataTable();
            try
            {
                cn.ConnectionString = ConnectionString;
                cn.Open();


                if (cn.State == ConnectionState.Closed)
                {
                    return Resultado;
                }

                // No size is given for this VarChar, so the client code is sent at whatever length
                // the caller passes.
                MySqlParameter Parametros = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.VarChar);
                Parametros.Direction = ParameterDirection.Input;                             //Creando parametros
                Parametros.Value = pcliente;                                            //Asignado valor a parametro

                Comando.Parameters.Add(Parametros);
                Comando.Connection = cn;
                Comando.CommandType = CommandType.StoredProcedure;
                Comando.CommandText = pNombreSP;

                // DataTable.Load takes its columns from the reader's schema and loads the first
                // result set. A procedure that returns no rows still yields true, with an empty
                // table.
                drObjeto = Comando.ExecuteReader();
                oDT.Load(drObjeto);

                // The reader is not disposed on this path; closing the connection is what ends the
                // exchange with the server.
                cn.Close();

                cn.Dispose();
                Comando.Dispose();


                cn = null;
                Comando = null;


                Resultado = true;

            }
            catch (MySqlException)
            {
                cn.Close();

                cn.Dispose();
                Comando.Dispose();
                if (drObjeto != null)
                    drObjeto.Dispose();

                cn = null;
                Comando = null;
                drObjeto = null;

                Resultado = false;
                // Nulling the caller's table on failure means that a later access such as oDT.Rows
                // throws if the false result is ignored.
                oDT = null;
            }

            return Resultado;
        }



        //*************************************************
        // Nombre	: SP_ACTUALIZAR_FLAG_RESP_SUNAT
        //*************************************************
        public bool SP_ACTUALIZAR_FLAG_RESP_SUNAT(string pCOD_TIP_CPE, string pCOD_ESTADO_DOC, string pNUM_CPE, string pFK_NUM_CPE, string  pCOD_CLIENTE_EMIS, string pNombreSP)
        {
            bool Resultado = false;
            string ConnectionString = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand Comando = new MySqlCommand();
            Comando.CommandTimeout = 100;

            MySqlDataReader drObjeto = null;


            MySqlConnection cn = new MySqlConnection();

            try
            {
                cn.ConnectionString = ConnectionString;
                cn.Open();

                if (cn.State == ConnectionState.Closed)
                {
                    return Resultado;
                }
                // Two of the five inputs arrive as strings but are sent as Int32, so they are
                // converted below before the command is built.
                MySqlParameter[] Parametros = new MySqlParameter[5];
               
                Parametros[0] = new MySqlParameter("pCOD_TIP_CPE", MySqlDbType.VarChar, 2);
                Parametros[0].Direction = ParameterDirection.Input;
                Parametros[0].Value = pCOD_TIP_CPE;

                Parametros[1] = new MySqlParameter("pCOD_ESTADO_DOC", MySqlDbType.VarChar, 2);
                Parametros[1].Direction = ParameterDirection.Input;
                Parametros[1].Value = pCOD_ESTADO_DOC;

                Parametros[2] = new MySqlParameter("pNUM_CPE", MySqlDbType.Int32);
                Parametros[2].Direction = ParameterDirection.Input;
                // int.Parse throws FormatException or OverflowException on a non-numeric or
                // out-of-range string, which the catch below turns into false.
                Parametros[2].Value = int.Parse(pNUM_CPE);

                Parametros[3] = new MySqlParameter("pFK_NUM_CPE", MySqlDbType.Int32);
                Parametros[3].Direction = ParameterDirection.Input;
                // Parsed the same way as pNUM_CPE. Example: "00123" becomes 123, while a null
                // string throws ArgumentNullException, which the general catch also turns into
                // false.
                Parametros[3].Value = int.Parse(pFK_NUM_CPE);

                // Declared with length 5 here, while the insert method above declares the
                // same-named argument with length 2.
                Parametros[4] = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.VarChar, 5);
                Parametros[4].Direction = ParameterDirection.Input;
                Parametros[4].Value = pCOD_CLIENTE_EMIS;



                // The command is bound to the connection only after every parameter has parsed, so
                // a bad number fails before anything reaches the server.
                Comando.Connection = cn;
                Comando.CommandType = CommandType.StoredProcedure;
                Comando.CommandText = pNombreSP;
                Comando.Parameters.AddRange(Parametros);

                // As in the insert, the affected-row count is ignored; a status update that
                // matches no row still returns true.
                Comando.ExecuteNonQuery();

                cn.Close();

                cn.Dispose();
                Comando.Dispose();


                cn = null;
                Comando = null;


                Resultado = true;
            }
            catch (Exception)
            {
                // Catches every Exception, so parse failures from the numeric identifiers and
                // database errors both end here and return false.
                cn.Close();

                cn.Dispose();
                Comando.Dispose();
                if (drObjeto != null)
                    drObjeto.Dispose();

                cn = null;
                Comando = null;
                drObjeto = null;

                Resultado = false;
            }

            return Resultado;
        }

    }
}

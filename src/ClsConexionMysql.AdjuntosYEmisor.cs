/*
 * Runs MySQL stored procedures and copies their result sets into a caller's DataTable, returning
 * true on success and false on a handled failure. Both methods read the connection string from the
 * "ConexionMysql" app setting and open a new connection per call. Each closes and disposes the
 * connection and command on both the success and the handled-failure paths. The first passes a
 * document number and type to a caller-named procedure; the second calls a caller-named procedure
 * with no parameters.
 */
using System.Data;
using MySql.Data.MySqlClient;
using log4net;
using System.Configuration;

namespace VELVIRIO
{
    public partial class ClsConexionMysql
    {
        /// <summary>
        /// Fills oDT through a MySqlDataAdapter from the procedure named by pNombreSP, which must
        /// declare parameters named pNUM_CPE and pCOD_TIP_CPE; any exception inside the try yields
        /// false.
        /// </summary>
        public bool Consulta_Doc_Adjuntos(ref DataTable oDT, string pNumCpe, string pTipCpe, string pNombreSP)
        {           

            
            bool lResultado = false;
            string lConexion = System.Configuration.ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand command = new MySqlCommand();
            // CommandTimeout is in seconds, so a procedure running past 100 seconds throws and is
            // reported as false.
            command.CommandTimeout = 100;
            MySqlConnection lObjConexion = new MySqlConnection();
            // Assigned before the try, so the caller gets a new, non-null table even when the
            // method returns false.
            oDT = new DataTable();

            try
            {
                lObjConexion.ConnectionString = lConexion;
                lObjConexion.Open();
                // If the connection is still closed after Open, the method returns false with oDT
                // empty.
                if (lObjConexion.State == ConnectionState.Closed)
                {

                    return lResultado;
                }

                command.Connection = lObjConexion;
                command.CommandText = pNombreSP;
                command.CommandType = CommandType.StoredProcedure;
                // int.Parse throws FormatException or OverflowException on a non-numeric, empty or
                // out-of-range number; the catch below then returns false.
                command.Parameters.AddWithValue("pNUM_CPE", int.Parse(pNumCpe));
                command.Parameters.AddWithValue("pCOD_TIP_CPE", pTipCpe);
                MySqlDataAdapter adapter = new MySqlDataAdapter();
                adapter.SelectCommand = command;
                // The adapter uses the connection already opened above, so it is closed explicitly
                // afterwards.
                adapter.Fill(oDT);
                lObjConexion.Close();
                lObjConexion.Dispose();
                command.Dispose();
                lObjConexion = null;
                command = null;
                lResultado = true;
            }

            catch (System.Exception ex)
            {
                lObjConexion.Close();
                lObjConexion.Dispose();
                command.Dispose();
                lObjConexion = null;
                command = null;
                lResultado = false;
            }
            return lResultado;
        }

        /// <summary>
        /// Loads the procedure's first result set into oDT through a data reader.
        /// </summary>
        public bool EjecutarConsultaSP_EMISOR(ref DataTable oDT, string pNombreSP)
        {
            bool lResultado = false;
            string lConexion = System.Configuration.ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand command = new MySqlCommand();
            command.CommandTimeout = 100;
            MySqlDataReader consulta = null;
            MySqlConnection lObjConexion = new MySqlConnection();

            oDT = new DataTable();

            try
            {

                lObjConexion.ConnectionString = lConexion;								
				lObjConexion.Open();

                if (lObjConexion.State == ConnectionState.Closed)
                {

                    return lResultado;
                }
                
                command.CommandText = pNombreSP;
                command.CommandType = CommandType.StoredProcedure;
                command.Connection = lObjConexion;
                consulta = command.ExecuteReader();
                oDT.Load(consulta);
                lObjConexion.Close();
                lObjConexion.Dispose();
                command.Dispose();
                lObjConexion = null;
                command = null;
                lResultado = true;

            }

            catch (MySqlException ex)
            {
                lObjConexion.Close();
                lObjConexion.Dispose();
                command.Dispose();
                if (consulta != null)
                {
                    consulta.Dispose();
                }
                lObjConexion = null;
                command = null;
                consulta = null;
                lResultado = false;


            }
            return lResultado;
        }

    }
}

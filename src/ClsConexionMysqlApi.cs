/*
 * Stores electronic documents in a MySQL database and reads part of a stored header back. Saving
 * opens a connection from the "ConexionMysql" app setting and starts a transaction. It then runs
 * one stored procedure for the header and another once per detail line, linking them through the
 * header number that the first procedure returns. Reading runs a parameterized query against the
 * header table and maps the first matching row to a Cpe. Each method opens and closes its own
 * connection, so the class keeps no state between calls.
 */
using MySql.Data.MySqlClient;
using SEE_PRISATRO_BE;
using System;
using System.Configuration;
using System.Linq;
using System.Text;

namespace VELVIRIO
{
    public class ClsConexionMysqlApi
    {
        /// <summary>
        /// Saves a document's header and every item inside one transaction and returns true on
        /// success. On any failure it rolls back, closes the connection and rethrows, so callers
        /// get either true or an exception, never false. As a side effect it writes the generated
        /// header number into documento.NUM_CPE.
        /// </summary>
        public bool registrarDocumento(DOCUMENTO_ELECTRONICO documento)
        {
            bool retorno = false;

            // If the "ConexionMysql" key is missing, ToString on the null lookup throws here,
            // outside the try, before any connection exists, so there is nothing to clean up.
            String conexionMYSQL = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlConnection conexion = new MySqlConnection();

            MySqlCommand cmdComando = new MySqlCommand();
            MySqlCommand cmdComando2 = new MySqlCommand();
            // MySqlCommand measures CommandTimeout in seconds, so each procedure call may run for
            // up to 200 seconds before it fails.
            cmdComando.CommandTimeout = 200;
            cmdComando2.CommandTimeout = 200;
            // This stays null until BeginTransaction succeeds, and the catch relies on that to
            // know whether a rollback is possible.
            MySqlTransaction transaccion = null;

            try
            {
                conexion.ConnectionString = conexionMYSQL;
                conexion.Open();

                // Both commands get this same transaction below, so the header and the detail
                // inserts commit or roll back together.
                transaccion = conexion.BeginTransaction();
                cmdComando.Transaction = transaccion;
                cmdComando.CommandText = "SP_INSERTAR_CABECERA_INVOICE";
                cmdComando.CommandType = System.Data.CommandType.StoredProcedure;
                cmdComando.Connection = conexion;

                cmdComando2.Transaction = transaccion;
                cmdComando2.CommandText = "SP_INSERTAR_DET_CABECERA_INVOICE";
                cmdComando2.CommandType = System.Data.CommandType.StoredProcedure;
                cmdComando2.Connection = conexion;

                // Each name must match a parameter of SP_INSERTAR_CABECERA_INVOICE. AddWithValue
                // infers the database type from the runtime type of each property value.
                cmdComando.Parameters.AddWithValue("pFEC_EMIS", documento.FEC_EMIS);
                cmdComando.Parameters.AddWithValue("pTXT_SERIE", documento.TXT_SERIE);
                cmdComando.Parameters.AddWithValue("pTXT_CORRELATIVO", documento.TXT_CORRELATIVO);
                cmdComando.Parameters.AddWithValue("pCOD_TIP_CPE", documento.COD_TIP_CPE);
                cmdComando.Parameters.AddWithValue("pCOD_MND", documento.COD_MND);
                cmdComando.Parameters.AddWithValue("pCOD_TIP_ESCENARIO", documento.COD_TIP_ESCENARIO);
                cmdComando.Parameters.AddWithValue("pTXT_PLACA", documento.TXT_PLACA);
                cmdComando.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", documento.COD_CLIENTE_EMIS);
                cmdComando.Parameters.AddWithValue("pNUM_RUC_EMIS", documento.NUM_RUC_EMIS);
                cmdComando.Parameters.AddWithValue("pNOM_RZN_SOC_EMIS", documento.NOM_RZN_SOC_EMIS);
                cmdComando.Parameters.AddWithValue("pCOD_TIP_NIF_EMIS", documento.COD_TIP_NIF_EMIS);
                cmdComando.Parameters.AddWithValue("pCOD_LOC_EMIS", documento.COD_LOC_EMIS);
                cmdComando.Parameters.AddWithValue("pCOD_UBI_EMIS", documento.COD_UBI_EMIS);
                cmdComando.Parameters.AddWithValue("pTXT_DMCL_FISC_EMIS", documento.TXT_DMCL_FISC_EMIS);
                cmdComando.Parameters.AddWithValue("pTXT_URB_EMIS", documento.TXT_URB_EMIS);
                cmdComando.Parameters.AddWithValue("pTXT_PROV_EMIS", documento.TXT_PROV_EMIS);
                cmdComando.Parameters.AddWithValue("pTXT_DPTO_EMIS", documento.TXT_DPTO_EMIS);
                cmdComando.Parameters.AddWithValue("pTXT_DISTR_EMIS", documento.TXT_DISTR_EMIS);
                cmdComando.Parameters.AddWithValue("pNUM_IDEN_RECP", documento.NUM_IDEN_RECP);
                cmdComando.Parameters.AddWithValue("pCOD_TIP_NIF_RECP", documento.COD_TIP_NIF_RECP);
                cmdComando.Parameters.AddWithValue("pNOM_RZN_SOC_RECP", documento.NOM_RZN_SOC_RECP);
                cmdComando.Parameters.AddWithValue("pTXT_DMCL_FISC_RECEP", documento.TXT_DMCL_FISC_RECEP);
                cmdComando.Parameters.AddWithValue("pTXT_CORREO_ADQUIRIENTE", documento.TXT_CORREO_ADQUIRIENTE);
                cmdComando.Parameters.AddWithValue("pMNT_TOT_GRAVADAS", documento.MNT_TOT_GRAVADAS);
                cmdComando.Parameters.AddWithValue("pMNT_TOT_INAFECTAS", documento.MNT_TOT_INAFECTAS);
                cmdComando.Parameters.AddWithValue("pMNT_TOT_EXONERADAS", documento.MNT_TOT_EXONERADAS);
                cmdComando.Parameters.AddWithValue("pMNT_TOT_GRATUITAS", documento.MNT_TOT_GRATUITAS);
                cmdComando.Parameters.AddWithValue("pMNT_TOT_DESC_GLOBAL", documento.MNT_TOT_DESC_GLOBAL);
                cmdComando.Parameters.AddWithValue("pMNT_TOT_IGV", documento.MNT_TOT_IGV);
                cmdComando.Parameters.AddWithValue("pMNT_TOT_IGV_ISC", documento.MNT_TOT_IGV_ISC);
                cmdComando.Parameters.AddWithValue("pMNT_TOT_BASE_IMPONIBLE", documento.MNT_TOT_BASE_IMPONIBLE);
                cmdComando.Parameters.AddWithValue("pMNT_TOT_PERCEPCION", documento.MNT_TOT_PERCEPCION);
                cmdComando.Parameters.AddWithValue("pMNT_TOT_A_PERCIBIR", documento.MNT_TOT_A_PERCIBIR);
                cmdComando.Parameters.AddWithValue("pMNT_TOT", documento.MNT_TOT);
                cmdComando.Parameters.AddWithValue("pCOD_OPERACION", documento.COD_OPERACION);
                cmdComando.Parameters.AddWithValue("pPORCENTAJE_DSCTO", documento.PORCENTAJE_DSCTO);
                cmdComando.Parameters.AddWithValue("pMNT_ANTICIPO", documento.MNT_ANTICIPO);
                cmdComando.Parameters.AddWithValue("pMNT_OTROS_CARGOS", documento.MNT_OTROS_CARGOS);
                cmdComando.Parameters.AddWithValue("pTIPO_PERCEPCION", documento.TIPO_PERCEPCION);
                cmdComando.Parameters.AddWithValue("pPORCENTAJE_PERCEPCION", documento.PORCENTAJE_PERCEPCION);
                cmdComando.Parameters.AddWithValue("pTIPO_CAMBIO", documento.TIPO_CAMBIO);
                
                cmdComando.Parameters.AddWithValue("pTXT_CONDICION_PAGO", documento.TXT_CONDICION_PAGO);
                cmdComando.Parameters.AddWithValue("pFLAG_PAGADO", documento.FLAG_PAGADO);
                cmdComando.Parameters.AddWithValue("pOBSERVACIONES", documento.OBSERVACIONES);
                cmdComando.Parameters.AddWithValue("pORDEN_COMPRA", documento.ORDEN_COMPRA);
                cmdComando.Parameters.AddWithValue("pGUIA_REMISION", documento.GUIA_REMISION);
                cmdComando.Parameters.AddWithValue("pFLAG_ENVIO_AUTOMATICO", documento.FLAG_ENVIO_AUTOMATICO);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_COD_UBIG", documento.GUIA_TXT_COD_UBIG);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_DMCL_FISC", documento.GUIA_TXT_DMCL_FISC);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_URB", documento.GUIA_TXT_URB);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_PROV", documento.GUIA_TXT_PROV);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_DPTO", documento.GUIA_TXT_DPTO);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_DISTR", documento.GUIA_TXT_DISTR);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_PAIS", documento.GUIA_TXT_PAIS);
                cmdComando.Parameters.AddWithValue("pGUIA_COD_UBIG_LLEGDA", documento.GUIA_COD_UBIG_LLEGDA);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_DMCL_FISC_LLEGDA", documento.GUIA_TXT_DMCL_FISC_LLEGDA);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_URB_LLEGDA", documento.GUIA_TXT_URB_LLEGDA);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_PROV_LLEGDA", documento.GUIA_TXT_PROV_LLEGDA);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_DPTO_LLEGDA", documento.GUIA_TXT_DPTO_LLEGDA);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_DISTR_LLEGDA", documento.GUIA_TXT_DISTR_LLEGDA);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_PAIS_LLEGDA", documento.GUIA_TXT_PAIS_LLEGDA);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_PLACA_AUTO_TRNSP", documento.GUIA_TXT_PLACA_AUTO_TRNSP);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_CERT_AUTO_TRNSP", documento.GUIA_TXT_CERT_AUTO_TRNSP);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_MARCA_AUTO_TRNSP", documento.GUIA_TXT_MARCA_AUTO_TRNSP);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_LIC_COND_TRNSP", documento.GUIA_TXT_LIC_COND_TRNSP);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_RUC_TRNSP", documento.GUIA_TXT_RUC_TRNSP);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_COD_OTR_TRNSP", documento.GUIA_TXT_COD_OTR_TRNSP);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_RZN_SCL_TRNSP", documento.GUIA_TXT_RZN_SCL_TRNSP);
                cmdComando.Parameters.AddWithValue("pGUIA_TXT_COD_MOD_TRNSP", documento.GUIA_TXT_COD_MOD_TRNSP);
                cmdComando.Parameters.AddWithValue("pGUIA_MNT_TOTAL_BRUTO", documento.GUIA_MNT_TOTAL_BRUTO);
                cmdComando.Parameters.AddWithValue("pGUIA_COD_UNID_MED", documento.GUIA_COD_UNID_MED);
                cmdComando.Parameters.AddWithValue("pDATO_EXTRA_1", documento.DATO_EXTRA_1);
                cmdComando.Parameters.AddWithValue("pDATO_EXTRA_2", documento.DATO_EXTRA_2);
                cmdComando.Parameters.AddWithValue("pDATO_EXTRA_3", documento.DATO_EXTRA_3);
                cmdComando.Parameters.AddWithValue("pDATO_EXTRA_4", documento.DATO_EXTRA_4);
                cmdComando.Parameters.AddWithValue("pMARCA_EXPOR", documento.MARCA_EXPOR);
                cmdComando.Parameters.AddWithValue("pORIGEN_EXPOR", documento.ORIGEN_EXPOR);
                cmdComando.Parameters.AddWithValue("pDESPACHO_EXPOR", documento.DESPACHO_EXPOR);
                cmdComando.Parameters.AddWithValue("pSOLDTO_EXPOR", documento.SOLDTO_EXPOR);
                cmdComando.Parameters.AddWithValue("pSHIPTO_EXPOR", documento.SHIPTO_EXPOR);
                cmdComando.Parameters.AddWithValue("pNUMEROCAJAS_EXPOR", documento.NUMEROCAJAS_EXPOR);
                cmdComando.Parameters.AddWithValue("pPESOBRUTO_EXPOR", documento.PESOBRUTO_EXPOR);
                cmdComando.Parameters.AddWithValue("pPESONETO_EXPOR", documento.PESONETO_EXPOR);
                cmdComando.Parameters.AddWithValue("pVOLUMEN_EXPOR", documento.VOLUMEN_EXPOR);
                cmdComando.Parameters.AddWithValue("pFEC_VENCI", documento.FEC_VENCI);
                cmdComando.Parameters.AddWithValue("pMNT_TOT_DETRAC", documento.MNT_TOT_DETRAC);
                cmdComando.Parameters.AddWithValue("pPERCENT_DETRAC", documento.PERCENT_DETRAC);
                cmdComando.Parameters.AddWithValue("pDESCRIP_DETRAC", documento.DESCRIP_DETRAC);
                cmdComando.Parameters.AddWithValue("pNUM_CTA_BN", documento.NUM_CTA_BN);
                cmdComando.Parameters.AddWithValue("pTIP_DETRAC", documento.TIP_DETRAC);
                cmdComando.Parameters.AddWithValue("pINFOS_DETRAC", documento.INFOS_DETRAC);
                cmdComando.Parameters.AddWithValue("pTXT_SERIE_ANTICIPO", documento.TXT_SERIE_ANTICIPO);
                cmdComando.Parameters.AddWithValue("pTXT_CORRELATIVO_ANTICIPO", documento.TXT_CORRELATIVO_ANTICIPO);
                cmdComando.Parameters.AddWithValue("pTXT_COD_CPE_ANTICIPO", documento.TXT_COD_CPE_ANTICIPO);
                
                // The empty-string value is only a placeholder. The stored procedure fills this
                // output parameter with the number of the header it inserted, and that number is
                // read back after execution.
                cmdComando.Parameters.AddWithValue("pNumcpe", "").Direction = System.Data.ParameterDirection.Output;

                cmdComando.ExecuteNonQuery();
                // The generated number is stored on the document before the loop because every
                // detail row sends it as pNUM_CPE to link itself to this header. If the output
                // value cannot be converted to an integer, the exception reaches the catch and the
                // header insert is rolled back.
                documento.NUM_CPE = Convert.ToInt32(cmdComando.Parameters["pNumcpe"].Value);
                cmdComando.Parameters.Clear();

                // With an empty items list, only the header is inserted and committed. If items is
                // null, the foreach throws and the header insert is rolled back.
                foreach (DETALLE_DOCUMENTO item in documento.items)
                {
                    // Clearing at the start of each pass is required because AddWithValue appends.
                    // Without it, the second item would add a second set of parameters with the
                    // same names as the first.
                    cmdComando2.Parameters.Clear();
                    cmdComando2.Parameters.AddWithValue("pNUM_LIN_ITEM", item.NUM_LIN_ITEM);
                    cmdComando2.Parameters.AddWithValue("pCOD_UNID_ITEM", item.COD_UNID_ITEM);
                    cmdComando2.Parameters.AddWithValue("pCANT_UNID_ITEM", item.CANT_UNID_ITEM);
                    cmdComando2.Parameters.AddWithValue("pVAL_VTA_ITEM", item.VAL_VTA_ITEM);
                    cmdComando2.Parameters.AddWithValue("pCOD_TIP_AFECT_IGV_ITEM", item.COD_TIP_AFECT_IGV_ITEM);
                    cmdComando2.Parameters.AddWithValue("pPRC_VTA_UNIT_ITEM", item.PRC_VTA_UNIT_ITEM);
                    cmdComando2.Parameters.AddWithValue("pMNT_DSCTO_ITEM", item.MNT_DSCTO_ITEM);
                    cmdComando2.Parameters.AddWithValue("pMNT_IGV_ITEM", item.MNT_IGV_ITEM);
                    cmdComando2.Parameters.AddWithValue("pTXT_DESCR_ITEM", item.TXT_DESC_ITEM);
                    cmdComando2.Parameters.AddWithValue("pCOD_ITEM", item.COD_ITEM);
                    cmdComando2.Parameters.AddWithValue("pVAL_UNIT_ITEM", item.VAL_UNIT_ITEM);
                    cmdComando2.Parameters.AddWithValue("pCOD_TIP_SIST_ISC", item.COD_TIP_SIST_ISC);
                    cmdComando2.Parameters.AddWithValue("pMNT_ISC_ITEM", item.MNT_IGV_ISC);
                    // Together with pCOD_CLIENTE_EMIS below, this ties the detail row to the
                    // header just created, using the number returned by the first procedure.
                    cmdComando2.Parameters.AddWithValue("pNUM_CPE", documento.NUM_CPE);
                    cmdComando2.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", documento.COD_CLIENTE_EMIS);
                    cmdComando2.Parameters.AddWithValue("pPORCENTAJE_ISC", item.PORCENTAJE_ISC);
                    cmdComando2.Parameters.AddWithValue("pDATO_EXTRA_1", item.DATO_EXTRA_1);
                    cmdComando2.Parameters.AddWithValue("pDATO_EXTRA_2", item.DATO_EXTRA_2);
                    cmdComando2.Parameters.AddWithValue("pIMPORTE_TOTAL_ITEM", item.IMPORTE_TOTAL_ITEM);

                    
                    // Each item runs as a separate call within the open transaction. If one fails
                    // partway through the list, the earlier items and the header are discarded by
                    // the rollback.
                    cmdComando2.ExecuteNonQuery();
                }

                // Commit happens only after the header and all items have succeeded, which is what
                // keeps a header from being saved without its lines.
                transaccion.Commit();
                retorno = true;
                conexion.Close();
            }
            catch (Exception ex)
            {
                ex.ToString();
                retorno = false;
                // When Open or BeginTransaction is what failed, no transaction exists, so the
                // rollback is skipped and only the connection is closed.
                if (transaccion != null)
                {
                    transaccion.Rollback();
                }
                conexion.Close();
                // A bare throw rethrows the original exception with its stack trace, after the
                // rollback and close have run.
                throw;
            }
            return retorno;
        }

        /// <summary>
        /// Looks up one header by its number and returns a Cpe with six of its columns. It returns
        /// null both when no row matches and when any error occurs, so callers cannot tell those
        /// two cases apart.
        /// </summary>
        public Cpe obtenerDocumento(int numCpe)
        {
            Cpe retorno = null;

            String conexionMYSQL = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlConnection conexion = new MySqlConnection();

            MySqlCommand cmdComando = new MySqlCommand();            
            cmdComando.CommandTimeout = 200;
            MySqlDataReader reader = null;
            // The number is sent as the @numCpe parameter rather than concatenated into the SQL
            // text. Only the first row returned is read.
            string sql = "select NUM_CPE, FEC_EMIS, COD_TIP_CPE, TXT_SERIE, TXT_CORRELATIVO, NOM_RZN_SOC_RECP from tbl_cpe_cabecera where NUM_CPE = @numCpe;";

            try
            {
                conexion.ConnectionString = conexionMYSQL;
                conexion.Open();

                // Open normally throws on failure, which the catch turns into null. This check
                // returns null for a connection still reported as closed, and the finally block
                // still runs on that early return.
                if (conexion.State == System.Data.ConnectionState.Closed)
                {
                    return null;
                }

                cmdComando.CommandText = sql;
                cmdComando.CommandType = System.Data.CommandType.Text;
                cmdComando.Connection = conexion;
                // The parameter name here has to match the @numCpe placeholder in the SQL text.
                cmdComando.Parameters.AddWithValue("@numCpe", numCpe);

                reader = cmdComando.ExecuteReader();

                // Read returns false when no header has this number, and retorno then stays null.
                if (reader.Read())
                {
                    retorno = new Cpe();
                    // The column ordinals follow the order of the select list, with 0 as NUM_CPE
                    // through 5 as NOM_RZN_SOC_RECP. Reordering that list requires changing these
                    // indexes too.
                    retorno.NUM_CPE = reader.GetInt32(0);
                    // Every column is read with GetString, GetDateTime or GetInt32, so a NULL in any of them
                    // throws, and the catch turns that into a null result even though the row
                    // exists.
                    retorno.FEC_EMIS = reader.GetDateTime(1).ToString("yyyy-MM-dd HH:mm:ss");
                    retorno.COD_TIP_CPE = reader.GetString(2);
                    retorno.TXT_SERIE = reader.GetString(3);
                    retorno.TXT_CORRELATIVO = reader.GetString(4);
                    retorno.NOM_RZN_SOC_RECP = reader.GetString(5);
                }
                
            }
            catch (Exception ex)
            {
                ex.ToString();
                retorno = null;
            }
            finally
            {
                // The connection is closed on every path, including the early return and any
                // exception, because each call opens its own connection.
                conexion.Close();
            }

            // The result is either a fully filled Cpe or null; this method never returns a partly
            // filled Cpe.
            return retorno;
        }
    }
}

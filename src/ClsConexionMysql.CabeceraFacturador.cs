/*
 * Passes one record of fields to a MySQL stored procedure whose name the caller supplies, and
 * returns the integer the procedure writes to its output parameter. The single method opens a new
 * connection from the ConexionMysql app setting and builds an array of ninety-nine typed
 * parameters. It fills indexes 0 to 97 from its arguments in array order and marks index 98,
 * pNumcpe, as output. It then appends fourteen more named parameters holding NULL, runs the
 * procedure with ExecuteNonQuery, copies the output into the ref argument and returns true. Any
 * exception inside the try block goes to Debug, the connection and command are disposed, and the
 * method returns false.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace VELVIRIO
{
    public partial class ClsConexionMysql
    {
        #region "Insertar_Cabecera_Factura_Portal"
        /// <summary>
        /// Returns true only when the procedure ran and its pNumcpe output converted to an int,
        /// which is then in pNumcpeOut. pNombreSP is used as the command text, so the same
        /// parameter set goes to whichever procedure the caller names. Most arguments fill a
        /// parameter of the same name, with two exceptions: pNUM_CPE_INTERMEDIA is sent as pNUM_CPE
        /// and pOBSERVACIONES as pTXT_OBSERV. pFEC_EMIS and pFEC_RECP_DOC1 arrive as strings and
        /// are parsed here. Each argument from pNUM_CPE_INTERMEDIA to pESTAD_ITEM fills the array
        /// index equal to its position in this signature.
        /// </summary>
        public bool EjecutarConsulta_SP_INSERTAR_CABECERA_FACTURADOR_PORTAL(string pNUM_CPE_INTERMEDIA, string pCOD_TIP_CPE, string pCOD_MND,
                                             string pCOD_ESTADO_DOC, string pCOD_ESTADO_SUNAT, string pCOD_CLIENTE_EMIS,
                                             string pNUM_RUC_EMIS, string pNOM_RZN_SOC_EMIS, string pCOD_TIP_NIF_EMIS,
                                             string pCOD_UBI_EMIS, string pTXT_DMCL_FISC_EMIS, string pTXT_URB_EMIS,
                                             string pTXT_PROV_EMIS, string pTXT_DPTO_EMIS,
                                             string pTXT_DISTR_EMIS, string pTXT_SERIE, string pTXT_CORRELATIVO,
            string pCOD_TIP_ESCENARIO, string pTXT_PLACA, string pNUM_IDEN_RECP, string pCOD_TIP_NIF_RECP, string pNOM_RZN_SOC_RECP,
            string pTXT_DMCL_FISC_RECEP,
            decimal pMNT_TOT_GRAVADAS,
            decimal pMNT_TOT_INAFECTAS,
            decimal pMNT_TOT_EXONERADAS,
            decimal pMNT_TOT_GRATUITAS,
            decimal pMNT_TOT_DESC_GLOBAL,
            decimal pMNT_TOT_IGV,
            decimal pMNT_TOT_IGV_ISC,
            decimal pMNT_TOT_BASE_IMPONIBLE,
            decimal pMNT_TOT_PERCEPCION,
            decimal pMNT_TOT_A_PERCIBIR,
            decimal pMNT_TOT,
            string pTXT_DESCR_MOTIVO_BAJA, string pCOD_TIP_NC_ND_REF, string pTXT_CORRELATIVO_CPE_REF, string pTXT_SERIE_REF, string pCOD_CPE_REF,
            string pTXT_SUSTENTO, string pFEC_EMIS, string pFEC_RECP_DOC1, string pFLAG_NUM_INT, string pFLAG_ENVIO_BOLETAS,
            string pCOD_IDEN_CB, string pCOD_IDEN_RD, string pCOD_IDEN_COM_BAJA, string pFEC_GENER_BAJA,
            string pTXT_CORREO_ADQUIRIENTE, string pFLAG_CORREO, string pTXT_RESP,
            string pCOD_OPERACION, string pPORCENTAJE_DSCTO,
            decimal pMNT_ANTICIPO, decimal pMNT_OTROS_CARGOS, string pTIPO_PERCEPCION, string pPORCENTAJE_PERCEPCION,
            decimal pTIPO_CAMBIO, string pTXT_CONDICION_PAGO, string pFLAG_PAGADO, string pOBSERVACIONES, string pFLAG_ENVIO_AUTOMATICO,
            string pGUIA_TXT_COD_UBIG, string pGUIA_TXT_DMCL_FISC, string pGUIA_TXT_URB, string pGUIA_TXT_PROV, string pGUIA_TXT_DPTO,
            string pGUIA_TXT_DISTR, string pGUIA_TXT_PAIS, string pGUIA_COD_UBIG_LLEGDA, string pGUIA_TXT_DMCL_FISC_LLEGDA,
            string pGUIA_TXT_URB_LLEGDA, string pGUIA_TXT_PROV_LLEGDA, string pGUIA_TXT_DPTO_LLEGDA, string pGUIA_TXT_DISTR_LLEGDA,
            string pGUIA_TXT_PAIS_LLEGDA, string pGUIA_TXT_PLACA_AUTO_TRNSP, string pGUIA_TXT_CERT_AUTO_TRNSP,
            string pGUIA_TXT_MARCA_AUTO_TRNSP, string pGUIA_TXT_LIC_COND_TRNSP, string pGUIA_TXT_RUC_TRNSP, string pGUIA_TXT_COD_OTR_TRNSP,
            string pGUIA_TXT_RZN_SCL_TRNSP, string pGUIA_TXT_COD_MOD_TRNSP, decimal pGUIA_MNT_TOTAL_BRUTO, string pGUIA_COD_UNID_MED, string pORDEN_COMPRA,
            string pGUIA_REMISION, string pMARCA_EXPOR, string pORIGEN_EXPOR, string pDESPACHO_EXPOR, string pSOLDTO_EXPOR, string pSHIITO_EXPOR, string pNUMEROCAJAS_EXPOR,
            decimal pPESOBRUTO_EXPOR, decimal pPESONETO_EXPOR, decimal pVOLUMEN_EXPOR, string pESTAD_ITEM, string pFLAG_DETRACCION,
            ref int pNumcpeOut, string pNombreSP)
        {
            // Starts false so that every path that does not reach the end of the try block reports
            // failure. That covers both the Closed-state return and the handler.
            var wblnResult = false;
            // This is read before the try block, so an exception here reaches the caller instead
            // of becoming a false result. For example, when the ConexionMysql key is absent, the
            // lookup yields null and ToString throws.
            string vConxString = ConfigurationManager.AppSettings["ConexionMysql"].ToString();

            // One command serves the whole call. It gets its connection, command type and text
            // only after all parameter values are set.
            MySqlCommand cmd = new MySqlCommand();
            // CommandTimeout is in seconds, so ExecuteNonQuery may wait up to 100 seconds. A run
            // that takes longer throws, and the handler returns false.
            cmd.CommandTimeout = 100;
            MySqlDataReader dr = null;

            // A new connection is made for every call. It is released at the end of either the
            // success path or the handler.
            MySqlConnection con = new MySqlConnection();
            try
            {
                con.ConnectionString = vConxString;
                // Opening inside the try block means an unreachable server or a bad connection
                // string ends in the handler and a false result, rather than in an exception for
                // the caller.
                con.Open();

                // This guard runs after Open. If the connection still reports Closed, the method
                // returns false before any parameter is built or the procedure runs, and
                // pNumcpeOut stays unchanged.
                if (con.State == System.Data.ConnectionState.Closed)
                {
                    return wblnResult;
                }

                // Entries are later addressed only by index, so each position here must match the
                // assignment that uses it: parameters[k] receives the k-th value below. Inserting,
                // removing or reordering an entry moves every later value onto a different
                // parameter name without any compile error. The numbers given for VarChar entries
                // are declared lengths; the Decimal and DateTime entries carry none. Index 98 is
                // the output.
                MySqlParameter[] parameters ={
                        new MySqlParameter("pNUM_CPE", MySqlDbType.Int32, 11),
                        new MySqlParameter("pCOD_TIP_CPE", MySqlDbType.VarChar, 2),
                        new MySqlParameter("pCOD_MND", MySqlDbType.VarChar, 3),
                        new MySqlParameter("pCOD_ESTADO_DOC", MySqlDbType.VarChar, 2),
                        new MySqlParameter("pCOD_ESTADO_SUNAT", MySqlDbType.VarChar, 3),
                        new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.VarChar, 2),
                        new MySqlParameter("pNUM_RUC_EMIS", MySqlDbType.VarChar, 11),
                        new MySqlParameter("pNOM_RZN_SOC_EMIS", MySqlDbType.VarChar, 100),
                        new MySqlParameter("pCOD_TIP_NIF_EMIS", MySqlDbType.VarChar, 1),
                        new MySqlParameter("pCOD_UBI_EMIS", MySqlDbType.VarChar, 10),
                        new MySqlParameter("pTXT_DMCL_FISC_EMIS", MySqlDbType.VarChar, 250),
                        new MySqlParameter("pTXT_URB_EMIS", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pTXT_PROV_EMIS", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pTXT_DPTO_EMIS", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pTXT_DISTR_EMIS", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pTXT_SERIE", MySqlDbType.VarChar, 4),
                        new MySqlParameter("pTXT_CORRELATIVO", MySqlDbType.VarChar, 12),
                        new MySqlParameter("pCOD_TIP_ESCENARIO", MySqlDbType.VarChar, 2),
                        new MySqlParameter("pTXT_PLACA", MySqlDbType.VarChar, 10),
                        new MySqlParameter("pNUM_IDEN_RECP", MySqlDbType.VarChar, 20),
                        new MySqlParameter("pCOD_TIP_NIF_RECP", MySqlDbType.VarChar, 1),
                        new MySqlParameter("pNOM_RZN_SOC_RECP", MySqlDbType.VarChar, 120),
                        new MySqlParameter("pTXT_DMCL_FISC_RECEP", MySqlDbType.VarChar, 250),
                        new MySqlParameter("pMNT_TOT_GRAVADAS", MySqlDbType.Decimal),
                        new MySqlParameter("pMNT_TOT_INAFECTAS", MySqlDbType.Decimal),
                        new MySqlParameter("pMNT_TOT_EXONERADAS", MySqlDbType.Decimal),
                        new MySqlParameter("pMNT_TOT_GRATUITAS", MySqlDbType.Decimal),
                        new MySqlParameter("pMNT_TOT_DESC_GLOBAL", MySqlDbType.Decimal),
                        new MySqlParameter("pMNT_TOT_IGV", MySqlDbType.Decimal),
                        new MySqlParameter("pMNT_TOT_IGV_ISC", MySqlDbType.Decimal),
                        new MySqlParameter("pMNT_TOT_BASE_IMPONIBLE", MySqlDbType.Decimal),
                        new MySqlParameter("pMNT_TOT_PERCEPCION", MySqlDbType.Decimal),
                        new MySqlParameter("pMNT_TOT_A_PERCIBIR", MySqlDbType.Decimal),
                        new MySqlParameter("pMNT_TOT", MySqlDbType.Decimal),
                        new MySqlParameter("pTXT_DESCR_MOTIVO_BAJA", MySqlDbType.VarChar, 120),
                        new MySqlParameter("pCOD_TIP_NC_ND_REF", MySqlDbType.VarChar, 2),
                        new MySqlParameter("pTXT_CORRELATIVO_CPE_REF", MySqlDbType.VarChar, 12),
                        new MySqlParameter("pTXT_SERIE_REF", MySqlDbType.VarChar, 4),
                        new MySqlParameter("pCOD_CPE_REF", MySqlDbType.VarChar, 2),
                        new MySqlParameter("pTXT_SUSTENTO", MySqlDbType.VarChar, 120),
                        new MySqlParameter("pFEC_EMIS", MySqlDbType.DateTime),
                        new MySqlParameter("pFEC_RECP_DOC1", MySqlDbType.DateTime),
                        new MySqlParameter("pFLAG_NUM_INT", MySqlDbType.VarChar, 2),
                        new MySqlParameter("pFLAG_ENVIO_BOLETAS", MySqlDbType.VarChar, 1),
                        new MySqlParameter("pCOD_IDEN_CB", MySqlDbType.VarChar, 2),
                        new MySqlParameter("pCOD_IDEN_RD", MySqlDbType.VarChar, 14),
                        new MySqlParameter("pCOD_IDEN_COM_BAJA", MySqlDbType.VarChar, 2),
                        new MySqlParameter("pFEC_GENER_BAJA", MySqlDbType.DateTime),
                        new MySqlParameter("pTXT_CORREO_ADQUIRIENTE", MySqlDbType.VarChar, 150),
                        new MySqlParameter("pFLAG_CORREO", MySqlDbType.VarChar, 1),
                        new MySqlParameter("pTXT_RESP", MySqlDbType.VarChar, 2),
                        new MySqlParameter("pCOD_OPERACION", MySqlDbType.VarChar, 4),
                        new MySqlParameter("pPORCENTAJE_DSCTO", MySqlDbType.VarChar, 10),
                        new MySqlParameter("pMNT_ANTICIPO", MySqlDbType.Decimal),
                        new MySqlParameter("pMNT_OTROS_CARGOS", MySqlDbType.Decimal),
                        new MySqlParameter("pTIPO_PERCEPCION", MySqlDbType.VarChar, 10),
                        new MySqlParameter("pPORCENTAJE_PERCEPCION", MySqlDbType.VarChar, 10),
                        new MySqlParameter("pTIPO_CAMBIO", MySqlDbType.Decimal),
                        new MySqlParameter("pTXT_CONDICION_PAGO", MySqlDbType.VarChar, 100),
                        new MySqlParameter("pFLAG_PAGADO", MySqlDbType.VarChar, 1),
                        new MySqlParameter("pTXT_OBSERV", MySqlDbType.VarChar, 300),
                        new MySqlParameter("pFLAG_ENVIO_AUTOMATICO", MySqlDbType.VarChar, 1),
                        new MySqlParameter("pGUIA_TXT_COD_UBIG", MySqlDbType.VarChar, 20),
                        new MySqlParameter("pGUIA_TXT_DMCL_FISC", MySqlDbType.VarChar, 250),
                        new MySqlParameter("pGUIA_TXT_URB", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_TXT_PROV", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_TXT_DPTO", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_TXT_DISTR", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_TXT_PAIS", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_COD_UBIG_LLEGDA", MySqlDbType.VarChar, 20),
                        new MySqlParameter("pGUIA_TXT_DMCL_FISC_LLEGDA", MySqlDbType.VarChar, 250),
                        new MySqlParameter("pGUIA_TXT_URB_LLEGDA", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_TXT_PROV_LLEGDA", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_TXT_DPTO_LLEGDA", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_TXT_DISTR_LLEGDA", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_TXT_PAIS_LLEGDA", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_TXT_PLACA_AUTO_TRNSP", MySqlDbType.VarChar, 20),
                        new MySqlParameter("pGUIA_TXT_CERT_AUTO_TRNSP", MySqlDbType.VarChar, 35),
                        new MySqlParameter("pGUIA_TXT_MARCA_AUTO_TRNSP", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_TXT_LIC_COND_TRNSP", MySqlDbType.VarChar, 20),
                        new MySqlParameter("pGUIA_TXT_RUC_TRNSP", MySqlDbType.VarChar, 11),
                        new MySqlParameter("pGUIA_TXT_COD_OTR_TRNSP", MySqlDbType.VarChar, 10),
                        new MySqlParameter("pGUIA_TXT_RZN_SCL_TRNSP", MySqlDbType.VarChar, 250),
                        new MySqlParameter("pGUIA_TXT_COD_MOD_TRNSP", MySqlDbType.VarChar, 30),
                        new MySqlParameter("pGUIA_MNT_TOTAL_BRUTO", MySqlDbType.Decimal),
                        new MySqlParameter("pGUIA_COD_UNID_MED", MySqlDbType.VarChar, 20),
                        new MySqlParameter("pORDEN_COMPRA", MySqlDbType.VarChar, 300),
                        new MySqlParameter("pGUIA_REMISION", MySqlDbType.VarChar, 300),
                        new MySqlParameter("pMARCA_EXPOR", MySqlDbType.VarChar, 150),
                        new MySqlParameter("pORIGEN_EXPOR", MySqlDbType.VarChar, 50),
                        new MySqlParameter("pDESPACHO_EXPOR", MySqlDbType.VarChar, 50),
                        new MySqlParameter("pSOLDTO_EXPOR", MySqlDbType.VarChar, 300),
                        new MySqlParameter("pSHIITO_EXPOR", MySqlDbType.VarChar, 300),
                        new MySqlParameter("pNUMEROCAJAS_EXPOR", MySqlDbType.VarChar, 10),
                        new MySqlParameter("pPESOBRUTO_EXPOR", MySqlDbType.Decimal),
                        new MySqlParameter("pPESONETO_EXPOR", MySqlDbType.Decimal),
                        new MySqlParameter("pVOLUMEN_EXPOR", MySqlDbType.Decimal),
                        new MySqlParameter("pESTAD_ITEM", MySqlDbType.VarChar, 1),
                        new MySqlParameter("pNumcpe", MySqlDbType.Int32, 11)

                };

                // Index 0 is the procedure's pNUM_CPE. The caller supplies it as a string, which
                // is turned into an int below.
                parameters[0].Direction = ParameterDirection.Input;
                // int.Parse throws FormatException for a non-numeric string and
                // ArgumentNullException for null; the handler turns either into a false result.
                // Example: "125" becomes 125.
                parameters[0].Value = int.Parse(pNUM_CPE_INTERMEDIA);
                // Each value is handed to Debug as text right after it is set, in index order, so
                // the last Debug line before an exception shows how far the binding got. Indexes
                // 47, 51 and 61 break this pattern.
                Debug(parameters[0].Value.ToString());

                // Indexes 1 to 22 are plain string arguments, copied in argument order into
                // VarChar parameters, from pCOD_TIP_CPE through pTXT_DMCL_FISC_RECEP.
                parameters[1].Direction = ParameterDirection.Input;
                parameters[1].Value = pCOD_TIP_CPE;
                Debug(parameters[1].Value.ToString());

                parameters[2].Direction = ParameterDirection.Input;
                parameters[2].Value = pCOD_MND;
                Debug(parameters[2].Value.ToString());

                parameters[3].Direction = ParameterDirection.Input;
                parameters[3].Value = pCOD_ESTADO_DOC;
                Debug(parameters[3].Value.ToString());

                parameters[4].Direction = ParameterDirection.Input;
                parameters[4].Value = pCOD_ESTADO_SUNAT;
                Debug(parameters[4].Value.ToString());

                parameters[5].Direction = ParameterDirection.Input;
                parameters[5].Value = pCOD_CLIENTE_EMIS;
                Debug(parameters[5].Value.ToString());

                parameters[6].Direction = ParameterDirection.Input;
                parameters[6].Value = pNUM_RUC_EMIS;
                Debug(parameters[6].Value.ToString());

                parameters[7].Direction = ParameterDirection.Input;
                parameters[7].Value = pNOM_RZN_SOC_EMIS;
                Debug(parameters[7].Value.ToString());

                parameters[8].Direction = ParameterDirection.Input;
                parameters[8].Value = pCOD_TIP_NIF_EMIS;
                Debug(parameters[8].Value.ToString());

                parameters[9].Direction = ParameterDirection.Input;
                parameters[9].Value = pCOD_UBI_EMIS;
                Debug(parameters[9].Value.ToString());

                parameters[10].Direction = ParameterDirection.Input;
                parameters[10].Value = pTXT_DMCL_FISC_EMIS;
                Debug(parameters[10].Value.ToString());

                parameters[11].Direction = ParameterDirection.Input;
                parameters[11].Value = pTXT_URB_EMIS;
                Debug(parameters[11].Value.ToString());

                parameters[12].Direction = ParameterDirection.Input;
                parameters[12].Value = pTXT_PROV_EMIS;
                Debug(parameters[12].Value.ToString());

                parameters[13].Direction = ParameterDirection.Input;
                parameters[13].Value = pTXT_DPTO_EMIS;
                Debug(parameters[13].Value.ToString());

                parameters[14].Direction = ParameterDirection.Input;
                parameters[14].Value = pTXT_DISTR_EMIS;
                Debug(parameters[14].Value.ToString());

                // pTXT_SERIE and pTXT_CORRELATIVO, at indexes 15 and 16, are declared with lengths
                // 4 and 12. The reference pair at indexes 37 and 36 has the same lengths.
                parameters[15].Direction = ParameterDirection.Input;
                parameters[15].Value = pTXT_SERIE;
                Debug(parameters[15].Value.ToString());

                parameters[16].Direction = ParameterDirection.Input;
                parameters[16].Value = pTXT_CORRELATIVO;
                Debug(parameters[16].Value.ToString());

                parameters[17].Direction = ParameterDirection.Input;
                parameters[17].Value = pCOD_TIP_ESCENARIO;
                Debug(parameters[17].Value.ToString());

                parameters[18].Direction = ParameterDirection.Input;
                parameters[18].Value = pTXT_PLACA;
                Debug(parameters[18].Value.ToString());

                parameters[19].Direction = ParameterDirection.Input;
                parameters[19].Value = pNUM_IDEN_RECP;
                Debug(parameters[19].Value.ToString());

                parameters[20].Direction = ParameterDirection.Input;
                parameters[20].Value = pCOD_TIP_NIF_RECP;
                Debug(parameters[20].Value.ToString());

                parameters[21].Direction = ParameterDirection.Input;
                parameters[21].Value = pNOM_RZN_SOC_RECP;
                Debug(parameters[21].Value.ToString());

                parameters[22].Direction = ParameterDirection.Input;
                parameters[22].Value = pTXT_DMCL_FISC_RECEP;
                Debug(parameters[22].Value.ToString());

                // Indexes 23 to 33 hold decimal arguments, passed unchanged into Decimal
                // parameters. Only the text given to Debug is formatted, using the current
                // culture, so 1234.5m shows as 1234.5 or 1234,5 depending on that culture's
                // decimal separator.
                parameters[23].Direction = ParameterDirection.Input;
                parameters[23].Value = pMNT_TOT_GRAVADAS;
                Debug(parameters[23].Value.ToString());

                parameters[24].Direction = ParameterDirection.Input;
                parameters[24].Value = pMNT_TOT_INAFECTAS;
                Debug(parameters[24].Value.ToString());

                parameters[25].Direction = ParameterDirection.Input;
                parameters[25].Value = pMNT_TOT_EXONERADAS;
                Debug(parameters[25].Value.ToString());

                parameters[26].Direction = ParameterDirection.Input;
                parameters[26].Value = pMNT_TOT_GRATUITAS;
                Debug(parameters[26].Value.ToString());

                parameters[27].Direction = ParameterDirection.Input;
                parameters[27].Value = pMNT_TOT_DESC_GLOBAL;
                Debug(parameters[27].Value.ToString());

                parameters[28].Direction = ParameterDirection.Input;
                parameters[28].Value = pMNT_TOT_IGV;
                Debug(parameters[28].Value.ToString());

                parameters[29].Direction = ParameterDirection.Input;
                parameters[29].Value = pMNT_TOT_IGV_ISC;
                Debug(parameters[29].Value.ToString());

                parameters[30].Direction = ParameterDirection.Input;
                parameters[30].Value = pMNT_TOT_BASE_IMPONIBLE;
                Debug(parameters[30].Value.ToString());

                parameters[31].Direction = ParameterDirection.Input;
                parameters[31].Value = pMNT_TOT_PERCEPCION;
                Debug(parameters[31].Value.ToString());

                parameters[32].Direction = ParameterDirection.Input;
                parameters[32].Value = pMNT_TOT_A_PERCIBIR;
                Debug(parameters[32].Value.ToString());

                // pMNT_TOT is sent exactly as given. Nothing in this method compares it with the
                // partial amounts at indexes 23 to 32.
                parameters[33].Direction = ParameterDirection.Input;
                parameters[33].Value = pMNT_TOT;
                Debug(parameters[33].Value.ToString());

                // Indexes 34 to 39 are text arguments again. Indexes 35 to 38 are the reference
                // fields pCOD_TIP_NC_ND_REF, pTXT_CORRELATIVO_CPE_REF, pTXT_SERIE_REF and
                // pCOD_CPE_REF.
                parameters[34].Direction = ParameterDirection.Input;
                parameters[34].Value = pTXT_DESCR_MOTIVO_BAJA;
                Debug(parameters[34].Value.ToString());

                parameters[35].Direction = ParameterDirection.Input;
                parameters[35].Value = pCOD_TIP_NC_ND_REF;
                Debug(parameters[35].Value.ToString());

                parameters[36].Direction = ParameterDirection.Input;
                parameters[36].Value = pTXT_CORRELATIVO_CPE_REF;
                Debug(parameters[36].Value.ToString());

                parameters[37].Direction = ParameterDirection.Input;
                parameters[37].Value = pTXT_SERIE_REF;
                Debug(parameters[37].Value.ToString());

                parameters[38].Direction = ParameterDirection.Input;
                parameters[38].Value = pCOD_CPE_REF;
                Debug(parameters[38].Value.ToString());

                parameters[39].Direction = ParameterDirection.Input;
                parameters[39].Value = pTXT_SUSTENTO;
                Debug(parameters[39].Value.ToString());

                // Convert.ToDateTime parses the string with the current culture, so the same text
                // can be read differently under different regional settings, and unparseable text
                // throws FormatException, ending in false. The parsed value is written back as
                // text in a fixed yyyy-MM-dd HH:mm:ss form with a 24-hour clock, so 2:05:09 PM
                // becomes 14:05:09. That string, not a DateTime, is what the DateTime parameter
                // receives.
                parameters[40].Direction = ParameterDirection.Input;
                parameters[40].Value = Convert.ToDateTime(pFEC_EMIS).ToString("yyyy-MM-dd HH:mm:ss");
                Debug(parameters[40].Value.ToString());

                // This follows the same parse-and-reformat path as pFEC_EMIS, with the same
                // culture dependence and the same false result on text that does not parse.
                parameters[41].Direction = ParameterDirection.Input;
                parameters[41].Value = Convert.ToDateTime(pFEC_RECP_DOC1).ToString("yyyy-MM-dd HH:mm:ss");
                Debug(parameters[41].Value.ToString());

                // Indexes 42 to 46 copy short flags and codes exactly as given. pCOD_IDEN_RD at
                // index 45 is the longest of them, with declared length 14.
                parameters[42].Direction = ParameterDirection.Input;
                parameters[42].Value = pFLAG_NUM_INT;
                Debug(parameters[42].Value.ToString());

                parameters[43].Direction = ParameterDirection.Input;
                parameters[43].Value = pFLAG_ENVIO_BOLETAS;
                Debug(parameters[43].Value.ToString());

                parameters[44].Direction = ParameterDirection.Input;
                parameters[44].Value = pCOD_IDEN_CB;
                Debug(parameters[44].Value.ToString());

                parameters[45].Direction = ParameterDirection.Input;
                parameters[45].Value = pCOD_IDEN_RD;
                Debug(parameters[45].Value.ToString());

                parameters[46].Direction = ParameterDirection.Input;
                parameters[46].Value = pCOD_IDEN_COM_BAJA;
                Debug(parameters[46].Value.ToString());

                // Unlike indexes 40 and 41, this date string goes into its DateTime parameter
                // without parsing or reformatting. Debug gets a fixed label instead of the value,
                // so this text never appears in the Debug trace.
                parameters[47].Direction = ParameterDirection.Input;
                parameters[47].Value = pFEC_GENER_BAJA;
                Debug("Fecha Generacion Baja");

                parameters[48].Direction = ParameterDirection.Input;
                parameters[48].Value = pTXT_CORREO_ADQUIRIENTE;
                Debug(parameters[48].Value.ToString());

                parameters[49].Direction = ParameterDirection.Input;
                parameters[49].Value = pFLAG_CORREO;
                Debug(parameters[49].Value.ToString());

                parameters[50].Direction = ParameterDirection.Input;
                parameters[50].Value = pTXT_RESP;
                Debug(parameters[50].Value.ToString());

                // Index 51 is set without a Debug call, so the trace jumps from index 50 to index
                // 52.
                parameters[51].Direction = ParameterDirection.Input;
                parameters[51].Value = pCOD_OPERACION;

                parameters[52].Direction = ParameterDirection.Input;
                parameters[52].Value = pPORCENTAJE_DSCTO;
                Debug(parameters[52].Value.ToString());

                // Indexes 53 and 54 are decimals. Indexes 55 and 56 are strings, as is index 52,
                // each declared with length 10, even though 52 and 56 are named as percentages.
                parameters[53].Direction = ParameterDirection.Input;
                parameters[53].Value = pMNT_ANTICIPO;
                Debug(parameters[53].Value.ToString());

                parameters[54].Direction = ParameterDirection.Input;
                parameters[54].Value = pMNT_OTROS_CARGOS;
                Debug(parameters[54].Value.ToString());

                parameters[55].Direction = ParameterDirection.Input;
                parameters[55].Value = pTIPO_PERCEPCION;
                Debug(parameters[55].Value.ToString());

                parameters[56].Direction = ParameterDirection.Input;
                parameters[56].Value = pPORCENTAJE_PERCEPCION;
                Debug(parameters[56].Value.ToString());

                // pTIPO_CAMBIO is the only decimal among indexes 55 to 61 and is passed unchanged.
                parameters[57].Direction = ParameterDirection.Input;
                parameters[57].Value = pTIPO_CAMBIO;
                Debug(parameters[57].Value.ToString());

                parameters[58].Direction = ParameterDirection.Input;
                parameters[58].Value = pTXT_CONDICION_PAGO;
                Debug(parameters[58].Value.ToString());

                // Most FLAG_ fields are declared with length 1; pFLAG_NUM_INT at index 42 is the
                // exception, with length 2.
                parameters[59].Direction = ParameterDirection.Input;
                parameters[59].Value = pFLAG_PAGADO;
                Debug(parameters[59].Value.ToString());

                // The argument is named pOBSERVACIONES, but the parameter it fills is pTXT_OBSERV,
                // declared with length 300.
                parameters[60].Direction = ParameterDirection.Input;
                parameters[60].Value = pOBSERVACIONES;
                Debug(parameters[60].Value.ToString());

                // Index 61 has no Debug call either. The GUIA_ fields without the LLEGDA suffix
                // start at index 62 and run to 68 in this order: COD_UBIG, DMCL_FISC, URB, PROV,
                // DPTO, DISTR, PAIS.
                parameters[61].Direction = ParameterDirection.Input;
                parameters[61].Value = pFLAG_ENVIO_AUTOMATICO;
                parameters[62].Direction = ParameterDirection.Input;
                parameters[62].Value = pGUIA_TXT_COD_UBIG;
                Debug(parameters[62].Value.ToString());

                parameters[63].Direction = ParameterDirection.Input;
                parameters[63].Value = pGUIA_TXT_DMCL_FISC;
                Debug(parameters[63].Value.ToString());

                parameters[64].Direction = ParameterDirection.Input;
                parameters[64].Value = pGUIA_TXT_URB;
                Debug(parameters[64].Value.ToString());

                parameters[65].Direction = ParameterDirection.Input;
                parameters[65].Value = pGUIA_TXT_PROV;
                Debug(parameters[65].Value.ToString());

                parameters[66].Direction = ParameterDirection.Input;
                parameters[66].Value = pGUIA_TXT_DPTO;
                Debug(parameters[66].Value.ToString());

                parameters[67].Direction = ParameterDirection.Input;
                parameters[67].Value = pGUIA_TXT_DISTR;
                Debug(parameters[67].Value.ToString());

                parameters[68].Direction = ParameterDirection.Input;
                parameters[68].Value = pGUIA_TXT_PAIS;
                Debug(parameters[68].Value.ToString());

                // The _LLEGDA fields at indexes 69 to 75 follow the same order as indexes 62 to
                // 68, and their declared lengths match entry for entry: 20, 250, then five of 30.
                parameters[69].Direction = ParameterDirection.Input;
                parameters[69].Value = pGUIA_COD_UBIG_LLEGDA;
                Debug(parameters[69].Value.ToString());

                parameters[70].Direction = ParameterDirection.Input;
                parameters[70].Value = pGUIA_TXT_DMCL_FISC_LLEGDA;
                Debug(parameters[70].Value.ToString());

                parameters[71].Direction = ParameterDirection.Input;
                parameters[71].Value = pGUIA_TXT_URB_LLEGDA;
                Debug(parameters[71].Value.ToString());

                parameters[72].Direction = ParameterDirection.Input;
                parameters[72].Value = pGUIA_TXT_PROV_LLEGDA;
                Debug(parameters[72].Value.ToString());

                parameters[73].Direction = ParameterDirection.Input;
                parameters[73].Value = pGUIA_TXT_DPTO_LLEGDA;
                Debug(parameters[73].Value.ToString());

                parameters[74].Direction = ParameterDirection.Input;
                parameters[74].Value = pGUIA_TXT_DISTR_LLEGDA;
                Debug(parameters[74].Value.ToString());

                parameters[75].Direction = ParameterDirection.Input;
                parameters[75].Value = pGUIA_TXT_PAIS_LLEGDA;
                Debug(parameters[75].Value.ToString());

                // Indexes 76 to 83 are the TRNSP fields, all strings. pGUIA_TXT_RUC_TRNSP at index
                // 80 has the same declared length, 11, as pNUM_RUC_EMIS at index 6.
                parameters[76].Direction = ParameterDirection.Input;
                parameters[76].Value = pGUIA_TXT_PLACA_AUTO_TRNSP;
                Debug(parameters[76].Value.ToString());

                parameters[77].Direction = ParameterDirection.Input;
                parameters[77].Value = pGUIA_TXT_CERT_AUTO_TRNSP;
                Debug(parameters[77].Value.ToString());

                parameters[78].Direction = ParameterDirection.Input;
                parameters[78].Value = pGUIA_TXT_MARCA_AUTO_TRNSP;
                Debug(parameters[78].Value.ToString());

                parameters[79].Direction = ParameterDirection.Input;
                parameters[79].Value = pGUIA_TXT_LIC_COND_TRNSP;
                Debug(parameters[79].Value.ToString());

                parameters[80].Direction = ParameterDirection.Input;
                parameters[80].Value = pGUIA_TXT_RUC_TRNSP;
                Debug(parameters[80].Value.ToString());

                parameters[81].Direction = ParameterDirection.Input;
                parameters[81].Value = pGUIA_TXT_COD_OTR_TRNSP;
                Debug(parameters[81].Value.ToString());

                parameters[82].Direction = ParameterDirection.Input;
                parameters[82].Value = pGUIA_TXT_RZN_SCL_TRNSP;
                Debug(parameters[82].Value.ToString());

                parameters[83].Direction = ParameterDirection.Input;
                parameters[83].Value = pGUIA_TXT_COD_MOD_TRNSP;
                Debug(parameters[83].Value.ToString());

                // pGUIA_MNT_TOTAL_BRUTO is the only decimal in the GUIA_ group. pGUIA_COD_UNID_MED
                // after it is text.
                parameters[84].Direction = ParameterDirection.Input;
                parameters[84].Value = pGUIA_MNT_TOTAL_BRUTO;
                Debug(parameters[84].Value.ToString());

                parameters[85].Direction = ParameterDirection.Input;
                parameters[85].Value = pGUIA_COD_UNID_MED;
                Debug(parameters[85].Value.ToString());

                // pORDEN_COMPRA and pGUIA_REMISION, at indexes 86 and 87, are free text with a
                // declared length of 300 each.
                parameters[86].Direction = ParameterDirection.Input;
                parameters[86].Value = pORDEN_COMPRA;
                Debug(parameters[86].Value.ToString());

                parameters[87].Direction = ParameterDirection.Input;
                parameters[87].Value = pGUIA_REMISION;
                Debug(parameters[87].Value.ToString());

                // Indexes 88 to 96 are the _EXPOR fields. Indexes 88 to 93 are strings, including
                // pNUMEROCAJAS_EXPOR, which is passed as text rather than a number, and indexes 94
                // to 96 are decimals.
                parameters[88].Direction = ParameterDirection.Input;
                parameters[88].Value = pMARCA_EXPOR;
                Debug(parameters[88].Value.ToString());

                parameters[89].Direction = ParameterDirection.Input;
                parameters[89].Value = pORIGEN_EXPOR;
                Debug(parameters[89].Value.ToString());

                parameters[90].Direction = ParameterDirection.Input;
                parameters[90].Value = pDESPACHO_EXPOR;
                Debug(parameters[90].Value.ToString());

                parameters[91].Direction = ParameterDirection.Input;
                parameters[91].Value = pSOLDTO_EXPOR;
                Debug(parameters[91].Value.ToString());

                parameters[92].Direction = ParameterDirection.Input;
                parameters[92].Value = pSHIITO_EXPOR;
                Debug(parameters[92].Value.ToString());

                parameters[93].Direction = ParameterDirection.Input;
                parameters[93].Value = pNUMEROCAJAS_EXPOR;
                Debug(parameters[93].Value.ToString());

                parameters[94].Direction = ParameterDirection.Input;
                parameters[94].Value = pPESOBRUTO_EXPOR;
                Debug(parameters[94].Value.ToString());

                parameters[95].Direction = ParameterDirection.Input;
                parameters[95].Value = pPESONETO_EXPOR;
                Debug(parameters[95].Value.ToString());

                parameters[96].Direction = ParameterDirection.Input;
                parameters[96].Value = pVOLUMEN_EXPOR;
                Debug(parameters[96].Value.ToString());

                // Index 97, pESTAD_ITEM, is the last value taken from an argument.
                parameters[97].Direction = ParameterDirection.Input;
                parameters[97].Value = pESTAD_ITEM;
                Debug(parameters[97].Value.ToString());

                // Index 98 is the only Output entry and gets no value here. ExecuteNonQuery fills
                // it, and it is read back by name after the call.
                parameters[98].Direction = ParameterDirection.Output;

                // The command is attached to the opened connection only after all values are
                // bound.
                cmd.Connection = con;
                // CommandType.StoredProcedure makes CommandText a procedure name rather than SQL
                // text.
                cmd.CommandType = CommandType.StoredProcedure;
                // pNombreSP selects the procedure, so the caller decides which procedure receives
                // this parameter set.
                cmd.CommandText = pNombreSP;
                // AddRange keeps array order and adds all ninety-nine entries, the output
                // included, before the extra names below.
                cmd.Parameters.AddRange(parameters);
                // Fourteen more parameters are added, one for each name in this list, and none of
                // them comes from a method argument. Each gets DBNull.Value, so the command
                // carries a NULL for every one of them, bringing the total to 113 parameters.
                foreach (string faltante in new[] { "pMNT_TOT_ICBPER", "pFEC_VENCI", "pMNT_TOT_DETRAC", "pPERCENT_DETRAC", "pDESCRIP_DETRAC", "pNUM_CTA_BN", "pTIP_DETRAC",
                    "pINFOS_DETRAC", "pCOD_TIP_FRMPGO", "pMNTO_CRDT_TTAL", "pESTADO_ENTREGA_PEDIDO", "pFECHA_ENTREGA_PEDIDO", "pNUMERO_PEDIDO", "pTRANSPORTISTA_PEDIDO" })
                    cmd.Parameters.AddWithValue(faltante, DBNull.Value);
                // Runs the procedure. No result rows are read; only the output parameter is used
                // afterwards. An error raised by the procedure, or a timeout, throws here and
                // leads to false.
                cmd.ExecuteNonQuery();
                // The output value is looked up by name, not by index. If the procedure leaves it
                // unset, the value is DBNull and Convert.ToInt32 throws InvalidCastException,
                // which the handler turns into false.
                pNumcpeOut = Convert.ToInt32(cmd.Parameters["pNumcpe"].Value);
                // The received number goes to Debug before the connection is closed.
                Debug(pNumcpeOut.ToString());


                // On success the connection is closed and both objects are disposed before the
                // result is set. True is therefore reported only after these cleanup calls have
                // returned.
                con.Close();
                con.Dispose();
                cmd.Dispose();
                con = null;
                cmd = null;

                // Reached only when every step above has completed. This is the only assignment of
                // true.
                wblnResult = true;

            }
            catch (Exception ex)
            {
                // Any failure is handled: opening the connection, parsing or logging a value,
                // running the procedure or the timeout. The handler releases the resources and
                // reports false, and pNumcpeOut keeps its earlier value.
                Debug(ex.ToString());
                // The handler repeats the success path's cleanup. con and cmd are still set at
                // this point, because on the success path they become null only after the last
                // statement that can throw.
                con.Close();
                con.Dispose();
                cmd.Dispose();
                if (dr != null)
                {
                    dr.Dispose();
                }
                con = null;
                cmd = null;
                dr = null;
                wblnResult = false;
                Debug(ex.ToString());
            }

            // This is the exit for both outcomes; the only other return is the Closed-state guard
            // near the top.
            return wblnResult;
        }
        #endregion
    }
}

/*
 * Stores one document header through a MySQL stored procedure and hands back the number the
 * database assigns to it. The connection string is read from the application settings and a
 * connection is opened. A fixed array of 93 input parameters and one output parameter is then
 * filled in order, and most values are passed to Debug as text right after they are set. The
 * command runs the procedure whose name the caller gives and then copies the output into the ref
 * argument. The success path and the exception handler each close and dispose the connection and
 * the command, and the bool tells the caller which path ran.
 */
using MySql.Data.MySqlClient;
using System;
using System.Configuration;
using System.Data;

namespace VELVIRIO
{
    public partial class ClsConexionMysql
    {
        /// <summary>
        /// Inserts one document header by calling the stored procedure named in pNombreSP and
        /// returns true only when that call completes. The database's document number comes back in
        /// pNumcpeOut. Any exception, including the parse, date and null-logging failures noted
        /// below, is caught and returns false.
        /// </summary>
        public bool EjecutarConsulta_SP_INSERTARCABECERA(
            string pNUM_CPE_INTERMEDIA
            , string pCOD_TIP_CPE
            , string pCOD_MND
            , string pCOD_ESTADO_DOC
            , string pCOD_ESTADO_SUNAT
            , string pCOD_CLIENTE_EMIS
            , string pNUM_RUC_EMIS
            , string pNOM_RZN_SOC_EMIS
            , string pCOD_TIP_NIF_EMIS
            , string pCOD_UBI_EMIS
            , string pTXT_DMCL_FISC_EMIS
            , string pTXT_URB_EMIS
            , string pTXT_PROV_EMIS
            , string pTXT_DPTO_EMIS
            , string pTXT_DISTR_EMIS
            , string pTXT_SERIE
            , string pTXT_CORRELATIVO
            , string pCOD_TIP_ESCENARIO
            , string pTXT_PLACA
            , string pNUM_IDEN_RECP
            , string pCOD_TIP_NIF_RECP
            , string pNOM_RZN_SOC_RECP
            , string pTXT_DMCL_FISC_RECEP
            , decimal pMNT_TOT_GRAVADAS
            , decimal pMNT_TOT_INAFECTAS
            , decimal pMNT_TOT_EXONERADAS
            , decimal pMNT_TOT_GRATUITAS
            , decimal pMNT_TOT_DESC_GLOBAL
            , decimal pMNT_TOT_IGV
            , decimal pMNT_TOT_IGV_ISC
            , decimal pMNT_TOT_BASE_IMPONIBLE
            , decimal pMNT_TOT_PERCEPCION
            , decimal pMNT_TOT_A_PERCIBIR
            , decimal pMNT_TOT
            , string pTXT_DESCR_MOTIVO_BAJA
            , string pCOD_TIP_NC_ND_REF
            , string pTXT_CORRELATIVO_CPE_REF
            , string pTXT_SERIE_REF
            , string pCOD_CPE_REF
            , string pTXT_SUSTENTO
            , string pFEC_EMIS
            , string pFEC_RECP_DOC1
            , string pFLAG_NUM_INT
            , string pFLAG_ENVIO_BOLETAS
            , string pCOD_IDEN_CB
            , string pCOD_IDEN_RD
            , string pCOD_IDEN_COM_BAJA
            , string pFEC_GENER_BAJA
            , string pTXT_CORREO_ADQUIRIENTE
            , string pFLAG_CORREO
            , string pTXT_RESP
            , string pCOD_OPERACION
            , string pPORCENTAJE_DSCTO
            , decimal pMNT_ANTICIPO
            , decimal pMNT_OTROS_CARGOS
            , string pTIPO_PERCEPCION
            , string pPORCENTAJE_PERCEPCION
            , decimal pTIPO_CAMBIO
            , string pTXT_CONDICION_PAGO
            , string pFLAG_PAGADO
            , string pOBSERVACIONES
            , string pFLAG_ENVIO_AUTOMATICO
            , string pGUIA_TXT_COD_UBIG
            , string pGUIA_TXT_DMCL_FISC
            , string pGUIA_TXT_URB
            , string pGUIA_TXT_PROV
            , string pGUIA_TXT_DPTO
            , string pGUIA_TXT_DISTR
            , string pGUIA_TXT_PAIS
            , string pGUIA_COD_UBIG_LLEGDA
            , string pGUIA_TXT_DMCL_FISC_LLEGDA
            , string pGUIA_TXT_URB_LLEGDA
            , string pGUIA_TXT_PROV_LLEGDA
            , string pGUIA_TXT_DPTO_LLEGDA
            , string pGUIA_TXT_DISTR_LLEGDA
            , string pGUIA_TXT_PAIS_LLEGDA
            , string pGUIA_TXT_PLACA_AUTO_TRNSP
            , string pGUIA_TXT_CERT_AUTO_TRNSP
            , string pGUIA_TXT_MARCA_AUTO_TRNSP
            , string pGUIA_TXT_LIC_COND_TRNSP
            , string pGUIA_TXT_RUC_TRNSP
            , string pGUIA_TXT_COD_OTR_TRNSP
            , string pGUIA_TXT_RZN_SCL_TRNSP
            , string pGUIA_TXT_COD_MOD_TRNSP
            , decimal pGUIA_MNT_TOTAL_BRUTO
            , string pGUIA_COD_UNID_MED
            , string pORDEN_COMPRA
            , string pGUIA_REMISION
            , string pDATO_EXTRA_1
            , string pDATO_EXTRA_2
            , string pDATO_EXTRA_3
            , string pDATO_EXTRA_4
            , string pESTAD_ITEM
            , ref int pNumcpeOut
            , string pNombreSP)
        {
            // result starts false, so the early return for a closed connection and the catch both
            // report failure; only the last step of the try path sets it to true.
            bool result = false;
            // This read runs before the try block. If the "ConexionMysql" key is missing, the
            // indexer gives null and ToString throws a NullReferenceException that reaches the
            // caller instead of becoming a false result.
            string _CadenaConexion = System.Configuration.ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySqlCommand Mcmd = new MySqlCommand();
            // CommandTimeout is in seconds, so the procedure call may run for up to 100 seconds
            // before the connector raises a timeout, which the catch then turns into false.
            Mcmd.CommandTimeout = 100;
            MySqlDataReader Mdr = null;
            // The connection and command are created outside the try block so the catch can still
            // reach them and close and dispose them when a later step throws.
            MySqlConnection Mcnn = new MySqlConnection();
            try
            {
                // The connection string is set inside the try block, so a malformed string, like a
                // failed Open, ends in the catch and a false result.
                Mcnn.ConnectionString = _CadenaConexion;
                Mcnn.Open();
                // Open normally either succeeds or throws. This check covers only a connection
                // that still reports Closed afterwards, and that exit returns false without
                // running the procedure and without the close and dispose calls that the other two
                // exits make.
                if (Mcnn.State == ConnectionState.Closed)
                {
                    return result;
                }
                // The array has 94 slots, indices 0 to 93: 0 to 92 are inputs and 93 is the
                // output. Adding a parameter means growing this size and filling the new slot
                // before AddRange runs.
                MySqlParameter[] MprmPara = new MySqlParameter[94];
                // Unlike the other text arguments, pNUM_CPE_INTERMEDIA is sent as Int32, so its
                // text is turned into a number below. "12" goes out as the integer 12, and " 12 "
                // parses too, because int.Parse accepts surrounding white space and a leading
                // sign.
                MprmPara[0] = new MySqlParameter("pNUM_CPE_INTERMEDIA", MySqlDbType.Int32, 11);
                MprmPara[0].Direction = ParameterDirection.Input;
                // int.Parse throws a FormatException on null, empty or non-numeric text. The
                // catch below then closes the connection and returns false.
                MprmPara[0].Value = int.Parse(pNUM_CPE_INTERMEDIA);
                // Debug receives Value.ToString(). When a null string is stored directly as a
                // Value, this pattern throws a NullReferenceException, so such an argument makes
                // the method return false before the procedure runs.
                Debug(MprmPara[0].Value.ToString());
                // From here on, text arguments are assigned as given, with no trimming or checks
                // in this method. The third constructor argument is the declared VarChar length, 2
                // for this code.
                MprmPara[1] = new MySqlParameter("pCOD_TIP_CPE", MySqlDbType.VarChar, 2);
                MprmPara[1].Direction = ParameterDirection.Input;
                MprmPara[1].Value = pCOD_TIP_CPE;
                Debug(MprmPara[1].Value.ToString());
                MprmPara[2] = new MySqlParameter("pCOD_MND", MySqlDbType.VarChar, 3);
                MprmPara[2].Direction = ParameterDirection.Input;
                // The currency code is declared three characters long, one more than the document
                // type code above it.
                MprmPara[2].Value = pCOD_MND;
                Debug(MprmPara[2].Value.ToString());
                MprmPara[3] = new MySqlParameter("pCOD_ESTADO_DOC", MySqlDbType.VarChar, 2);
                MprmPara[3].Direction = ParameterDirection.Input;
                MprmPara[3].Value = pCOD_ESTADO_DOC;
                Debug(MprmPara[3].Value.ToString());
                MprmPara[4] = new MySqlParameter("pCOD_ESTADO_SUNAT", MySqlDbType.VarChar, 3);
                MprmPara[4].Direction = ParameterDirection.Input;
                MprmPara[4].Value = pCOD_ESTADO_SUNAT;
                Debug(MprmPara[4].Value.ToString());
                // pCOD_CLIENTE_EMIS, like pCOD_TIP_NIF_EMIS at index 8, is declared one character
                // long.
                MprmPara[5] = new MySqlParameter("pCOD_CLIENTE_EMIS", MySqlDbType.VarChar, 1);
                MprmPara[5].Direction = ParameterDirection.Input;
                MprmPara[5].Value = pCOD_CLIENTE_EMIS;
                Debug(MprmPara[5].Value.ToString());
                // The emitter's identifier is declared 11 characters long, the same length used
                // later for pGUIA_TXT_RUC_TRNSP at index 80.
                MprmPara[6] = new MySqlParameter("pNUM_RUC_EMIS", MySqlDbType.VarChar, 11);
                MprmPara[6].Direction = ParameterDirection.Input;
                MprmPara[6].Value = pNUM_RUC_EMIS;
                Debug(MprmPara[6].Value.ToString());
                MprmPara[7] = new MySqlParameter("pNOM_RZN_SOC_EMIS", MySqlDbType.VarChar, 100);
                MprmPara[7].Direction = ParameterDirection.Input;
                MprmPara[7].Value = pNOM_RZN_SOC_EMIS;
                Debug(MprmPara[7].Value.ToString());
                MprmPara[8] = new MySqlParameter("pCOD_TIP_NIF_EMIS", MySqlDbType.VarChar, 1);
                MprmPara[8].Direction = ParameterDirection.Input;
                MprmPara[8].Value = pCOD_TIP_NIF_EMIS;
                Debug(MprmPara[8].Value.ToString());
                MprmPara[9] = new MySqlParameter("pCOD_UBI_EMIS", MySqlDbType.VarChar, 10);
                MprmPara[9].Direction = ParameterDirection.Input;
                MprmPara[9].Value = pCOD_UBI_EMIS;
                Debug(MprmPara[9].Value.ToString());
                // The emitter's address fields run from index 9 to index 14: a 10-character code,
                // a 250-character street text and four 30-character texts.
                MprmPara[10] = new MySqlParameter("pTXT_DMCL_FISC_EMIS", MySqlDbType.VarChar, 250);
                MprmPara[10].Direction = ParameterDirection.Input;
                MprmPara[10].Value = pTXT_DMCL_FISC_EMIS;
                Debug(MprmPara[10].Value.ToString());
                MprmPara[11] = new MySqlParameter("pTXT_URB_EMIS", MySqlDbType.VarChar, 30);
                MprmPara[11].Direction = ParameterDirection.Input;
                MprmPara[11].Value = pTXT_URB_EMIS;
                Debug(MprmPara[11].Value.ToString());
                MprmPara[12] = new MySqlParameter("pTXT_PROV_EMIS", MySqlDbType.VarChar, 30);
                MprmPara[12].Direction = ParameterDirection.Input;
                MprmPara[12].Value = pTXT_PROV_EMIS;
                Debug(MprmPara[12].Value.ToString());
                MprmPara[13] = new MySqlParameter("pTXT_DPTO_EMIS", MySqlDbType.VarChar, 30);
                MprmPara[13].Direction = ParameterDirection.Input;
                MprmPara[13].Value = pTXT_DPTO_EMIS;
                Debug(MprmPara[13].Value.ToString());
                MprmPara[14] = new MySqlParameter("pTXT_DISTR_EMIS", MySqlDbType.VarChar, 30);
                MprmPara[14].Direction = ParameterDirection.Input;
                MprmPara[14].Value = pTXT_DISTR_EMIS;
                Debug(MprmPara[14].Value.ToString());
                // Series and correlative are declared 4 and 12 characters long. The reference pair
                // at indices 36 and 37 uses the same two lengths, in the opposite order.
                MprmPara[15] = new MySqlParameter("pTXT_SERIE", MySqlDbType.VarChar, 4);
                MprmPara[15].Direction = ParameterDirection.Input;
                MprmPara[15].Value = pTXT_SERIE;
                Debug(MprmPara[15].Value.ToString());
                MprmPara[16] = new MySqlParameter("pTXT_CORRELATIVO", MySqlDbType.VarChar, 12);
                MprmPara[16].Direction = ParameterDirection.Input;
                MprmPara[16].Value = pTXT_CORRELATIVO;
                Debug(MprmPara[16].Value.ToString());
                MprmPara[17] = new MySqlParameter("pCOD_TIP_ESCENARIO", MySqlDbType.VarChar, 2);
                MprmPara[17].Direction = ParameterDirection.Input;
                MprmPara[17].Value = pCOD_TIP_ESCENARIO;
                Debug(MprmPara[17].Value.ToString());
                MprmPara[18] = new MySqlParameter("pTXT_PLACA", MySqlDbType.VarChar, 10);
                MprmPara[18].Direction = ParameterDirection.Input;
                MprmPara[18].Value = pTXT_PLACA;
                Debug(MprmPara[18].Value.ToString());
                // Receiver data takes indices 19 to 22. Its name allows 120 characters, against
                // 100 for the emitter's name at index 7.
                MprmPara[19] = new MySqlParameter("pNUM_IDEN_RECP", MySqlDbType.VarChar, 20);
                MprmPara[19].Direction = ParameterDirection.Input;
                MprmPara[19].Value = pNUM_IDEN_RECP;
                Debug(MprmPara[19].Value.ToString());
                MprmPara[20] = new MySqlParameter("pCOD_TIP_NIF_RECP", MySqlDbType.VarChar, 1);
                MprmPara[20].Direction = ParameterDirection.Input;
                MprmPara[20].Value = pCOD_TIP_NIF_RECP;
                Debug(MprmPara[20].Value.ToString());
                MprmPara[21] = new MySqlParameter("pNOM_RZN_SOC_RECP", MySqlDbType.VarChar, 120);
                MprmPara[21].Direction = ParameterDirection.Input;
                MprmPara[21].Value = pNOM_RZN_SOC_RECP;
                Debug(MprmPara[21].Value.ToString());


                MprmPara[22] = new MySqlParameter("pTXT_DMCL_FISC_RECEP", MySqlDbType.VarChar, 250);
                MprmPara[22].Direction = ParameterDirection.Input;
                MprmPara[22].Value = pTXT_DMCL_FISC_RECEP;
                Debug(MprmPara[22].Value.ToString());
                // The amounts from index 23 to index 33 are Decimal parameters with no precision
                // or scale set here, so the caller's decimal is passed as is. Their Debug text
                // follows the current culture, so 12.5 may appear as "12,5".
                MprmPara[23] = new MySqlParameter("pMNT_TOT_GRAVADAS", MySqlDbType.Decimal);
                MprmPara[23].Direction = ParameterDirection.Input;
                MprmPara[23].Value = pMNT_TOT_GRAVADAS;
                Debug(MprmPara[23].Value.ToString());
                MprmPara[24] = new MySqlParameter("pMNT_TOT_INAFECTAS", MySqlDbType.Decimal);
                MprmPara[24].Direction = ParameterDirection.Input;
                MprmPara[24].Value = pMNT_TOT_INAFECTAS;
                Debug(MprmPara[24].Value.ToString());
                MprmPara[25] = new MySqlParameter("pMNT_TOT_EXONERADAS", MySqlDbType.Decimal);
                MprmPara[25].Direction = ParameterDirection.Input;
                MprmPara[25].Value = pMNT_TOT_EXONERADAS;
                Debug(MprmPara[25].Value.ToString());
                MprmPara[26] = new MySqlParameter("pMNT_TOT_GRATUITAS", MySqlDbType.Decimal);
                MprmPara[26].Direction = ParameterDirection.Input;
                MprmPara[26].Value = pMNT_TOT_GRATUITAS;
                Debug(MprmPara[26].Value.ToString());
                MprmPara[27] = new MySqlParameter("pMNT_TOT_DESC_GLOBAL", MySqlDbType.Decimal);
                MprmPara[27].Direction = ParameterDirection.Input;
                MprmPara[27].Value = pMNT_TOT_DESC_GLOBAL;
                Debug(MprmPara[27].Value.ToString());
                // IGV and the IGV_ISC figure at index 29 are separate parameters. This method
                // sends both and does not relate one to the other.
                MprmPara[28] = new MySqlParameter("pMNT_TOT_IGV", MySqlDbType.Decimal);
                MprmPara[28].Direction = ParameterDirection.Input;
                MprmPara[28].Value = pMNT_TOT_IGV;
                Debug(MprmPara[28].Value.ToString());
                MprmPara[29] = new MySqlParameter("pMNT_TOT_IGV_ISC", MySqlDbType.Decimal);
                MprmPara[29].Direction = ParameterDirection.Input;
                MprmPara[29].Value = pMNT_TOT_IGV_ISC;
                Debug(MprmPara[29].Value.ToString());
                MprmPara[30] = new MySqlParameter("pMNT_TOT_BASE_IMPONIBLE", MySqlDbType.Decimal);
                MprmPara[30].Direction = ParameterDirection.Input;
                MprmPara[30].Value = pMNT_TOT_BASE_IMPONIBLE;
                Debug(MprmPara[30].Value.ToString());
                MprmPara[31] = new MySqlParameter("pMNT_TOT_PERCEPCION", MySqlDbType.Decimal);
                MprmPara[31].Direction = ParameterDirection.Input;
                MprmPara[31].Value = pMNT_TOT_PERCEPCION;
                Debug(MprmPara[31].Value.ToString());
                MprmPara[32] = new MySqlParameter("pMNT_TOT_A_PERCIBIR", MySqlDbType.Decimal);
                MprmPara[32].Direction = ParameterDirection.Input;
                MprmPara[32].Value = pMNT_TOT_A_PERCIBIR;
                Debug(MprmPara[32].Value.ToString());
                // pMNT_TOT is the last of eleven consecutive amounts, and this method does not
                // check that it agrees with the ones before it.
                MprmPara[33] = new MySqlParameter("pMNT_TOT", MySqlDbType.Decimal);
                MprmPara[33].Direction = ParameterDirection.Input;
                MprmPara[33].Value = pMNT_TOT;
                Debug(MprmPara[33].Value.ToString());
                // Indices 34 to 39 carry the reference fields. They are always sent, so a caller
                // with no reference must still pass non-null strings, because each value reaches a
                // Debug call right after it is set.
                MprmPara[34] = new MySqlParameter("pTXT_DESCR_MOTIVO_BAJA", MySqlDbType.VarChar, 120);
                MprmPara[34].Direction = ParameterDirection.Input;
                MprmPara[34].Value = pTXT_DESCR_MOTIVO_BAJA;
                Debug(MprmPara[34].Value.ToString());
                MprmPara[35] = new MySqlParameter("pCOD_TIP_NC_ND_REF", MySqlDbType.VarChar, 2);
                MprmPara[35].Direction = ParameterDirection.Input;
                MprmPara[35].Value = pCOD_TIP_NC_ND_REF;
                Debug(MprmPara[35].Value.ToString());
                MprmPara[36] = new MySqlParameter("pTXT_CORRELATIVO_CPE_REF", MySqlDbType.VarChar, 12);
                MprmPara[36].Direction = ParameterDirection.Input;
                MprmPara[36].Value = pTXT_CORRELATIVO_CPE_REF;
                Debug(MprmPara[36].Value.ToString());
                MprmPara[37] = new MySqlParameter("pTXT_SERIE_REF", MySqlDbType.VarChar, 4);
                MprmPara[37].Direction = ParameterDirection.Input;
                MprmPara[37].Value = pTXT_SERIE_REF;
                Debug(MprmPara[37].Value.ToString());
                MprmPara[38] = new MySqlParameter("pCOD_CPE_REF", MySqlDbType.VarChar, 2);
                MprmPara[38].Direction = ParameterDirection.Input;
                MprmPara[38].Value = pCOD_CPE_REF;
                Debug(MprmPara[38].Value.ToString());
                MprmPara[39] = new MySqlParameter("pTXT_SUSTENTO", MySqlDbType.VarChar, 120);
                MprmPara[39].Direction = ParameterDirection.Input;
                MprmPara[39].Value = pTXT_SUSTENTO;
                Debug(MprmPara[39].Value.ToString());
                // The text is parsed with the current culture's date rules and then re-sent in the
                // "yyyy-MM-dd HH:mm:ss" form that MySQL reads without ambiguity. Text that cannot
                // be parsed throws a FormatException, which the catch turns into false.
                MprmPara[40] = new MySqlParameter("pFEC_EMIS", MySqlDbType.DateTime);
                MprmPara[40].Direction = ParameterDirection.Input;
                // A text with no time part yields midnight, so it goes out with 00:00:00. A null
                // text does not throw here, because Convert.ToDateTime returns DateTime.MinValue
                // for null.
                MprmPara[40].Value = Convert.ToDateTime(pFEC_EMIS).ToString("yyyy-MM-dd HH:mm:ss");
                Debug(MprmPara[40].Value.ToString());
                // The reception date follows the same parse-and-reformat rule as the issue date,
                // so both depend on the current culture's order of day and month.
                MprmPara[41] = new MySqlParameter("pFEC_RECP_DOC1", MySqlDbType.DateTime);
                MprmPara[41].Direction = ParameterDirection.Input;
                MprmPara[41].Value = Convert.ToDateTime(pFEC_RECP_DOC1).ToString("yyyy-MM-dd HH:mm:ss");
                Debug(MprmPara[41].Value.ToString());
                // pFLAG_NUM_INT is declared two characters long, unlike the one-character flags
                // that follow it.
                MprmPara[42] = new MySqlParameter("pFLAG_NUM_INT", MySqlDbType.VarChar, 2);
                MprmPara[42].Direction = ParameterDirection.Input;
                MprmPara[42].Value = pFLAG_NUM_INT;
                Debug(MprmPara[42].Value.ToString());
                MprmPara[43] = new MySqlParameter("pFLAG_ENVIO_BOLETAS", MySqlDbType.VarChar, 1);
                MprmPara[43].Direction = ParameterDirection.Input;
                MprmPara[43].Value = pFLAG_ENVIO_BOLETAS;
                Debug(MprmPara[43].Value.ToString());
                // The three COD_IDEN fields at indices 44 to 46 are declared 2, 14 and 2
                // characters long.
                MprmPara[44] = new MySqlParameter("pCOD_IDEN_CB", MySqlDbType.VarChar, 2);
                MprmPara[44].Direction = ParameterDirection.Input;
                MprmPara[44].Value = pCOD_IDEN_CB;
                Debug(MprmPara[44].Value.ToString());
                MprmPara[45] = new MySqlParameter("pCOD_IDEN_RD", MySqlDbType.VarChar, 14);
                MprmPara[45].Direction = ParameterDirection.Input;
                MprmPara[45].Value = pCOD_IDEN_RD;
                Debug(MprmPara[45].Value.ToString());
                MprmPara[46] = new MySqlParameter("pCOD_IDEN_COM_BAJA", MySqlDbType.VarChar, 2);
                MprmPara[46].Direction = ParameterDirection.Input;
                MprmPara[46].Value = pCOD_IDEN_COM_BAJA;
                Debug(MprmPara[46].Value.ToString());
                // Unlike the two dates above, pFEC_GENER_BAJA is neither parsed nor reformatted.
                // The string goes to the DateTime parameter as given, so its format must already
                // be one the call accepts.
                MprmPara[47] = new MySqlParameter("pFEC_GENER_BAJA", MySqlDbType.DateTime);
                MprmPara[47].Direction = ParameterDirection.Input;
                MprmPara[47].Value = pFEC_GENER_BAJA;
                // A fixed label goes to Debug in place of the value, so a null pFEC_GENER_BAJA
                // does not throw here the way a directly stored null string does at the other
                // Debug calls.
                Debug("Fecha Generacion Baja");
                // The receiver's mail address allows 150 characters, and pFLAG_CORREO after it is
                // a single character.
                MprmPara[48] = new MySqlParameter("pTXT_CORREO_ADQUIRIENTE", MySqlDbType.VarChar, 150);
                MprmPara[48].Direction = ParameterDirection.Input;
                MprmPara[48].Value = pTXT_CORREO_ADQUIRIENTE;
                Debug(MprmPara[48].Value.ToString());
                MprmPara[49] = new MySqlParameter("pFLAG_CORREO", MySqlDbType.VarChar, 1);
                MprmPara[49].Direction = ParameterDirection.Input;
                MprmPara[49].Value = pFLAG_CORREO;
                Debug(MprmPara[49].Value.ToString());
                MprmPara[50] = new MySqlParameter("pTXT_RESP", MySqlDbType.VarChar, 2);
                MprmPara[50].Direction = ParameterDirection.Input;
                MprmPara[50].Value = pTXT_RESP;
                Debug(MprmPara[50].Value.ToString());
                MprmPara[51] = new MySqlParameter("pCOD_OPERACION", MySqlDbType.VarChar, 4);
                MprmPara[51].Direction = ParameterDirection.Input;
                MprmPara[51].Value = pCOD_OPERACION;
                Debug(MprmPara[51].Value.ToString());
                // The discount and perception percentages at indices 52 and 56 are sent as text of
                // up to 10 characters, not as decimals. The caller's own formatting, such as a
                // comma or a dot, reaches the procedure unchanged.
                MprmPara[52] = new MySqlParameter("pPORCENTAJE_DSCTO", MySqlDbType.VarChar, 10);
                MprmPara[52].Direction = ParameterDirection.Input;
                MprmPara[52].Value = pPORCENTAJE_DSCTO;
                Debug(MprmPara[52].Value.ToString());
                MprmPara[53] = new MySqlParameter("pMNT_ANTICIPO", MySqlDbType.Decimal);
                MprmPara[53].Direction = ParameterDirection.Input;
                MprmPara[53].Value = pMNT_ANTICIPO;
                Debug(MprmPara[53].Value.ToString());
                MprmPara[54] = new MySqlParameter("pMNT_OTROS_CARGOS", MySqlDbType.Decimal);
                MprmPara[54].Direction = ParameterDirection.Input;
                MprmPara[54].Value = pMNT_OTROS_CARGOS;
                Debug(MprmPara[54].Value.ToString());
                // pTIPO_PERCEPCION is text, while the perception amounts at indices 31 and 32 are
                // decimals.
                MprmPara[55] = new MySqlParameter("pTIPO_PERCEPCION", MySqlDbType.VarChar, 10);
                MprmPara[55].Direction = ParameterDirection.Input;
                MprmPara[55].Value = pTIPO_PERCEPCION;
                Debug(MprmPara[55].Value.ToString());
                MprmPara[56] = new MySqlParameter("pPORCENTAJE_PERCEPCION", MySqlDbType.VarChar, 10);
                MprmPara[56].Direction = ParameterDirection.Input;
                MprmPara[56].Value = pPORCENTAJE_PERCEPCION;
                Debug(MprmPara[56].Value.ToString());
                // The exchange rate is a Decimal. In a culture that uses a comma, a rate of 3.75
                // is passed to Debug as "3,75", while the parameter keeps the decimal value.
                MprmPara[57] = new MySqlParameter("pTIPO_CAMBIO", MySqlDbType.Decimal);
                MprmPara[57].Direction = ParameterDirection.Input;
                MprmPara[57].Value = pTIPO_CAMBIO;
                Debug(MprmPara[57].Value.ToString());
                MprmPara[58] = new MySqlParameter("pTXT_CONDICION_PAGO", MySqlDbType.VarChar, 100);
                MprmPara[58].Direction = ParameterDirection.Input;
                MprmPara[58].Value = pTXT_CONDICION_PAGO;
                Debug(MprmPara[58].Value.ToString());
                MprmPara[59] = new MySqlParameter("pFLAG_PAGADO", MySqlDbType.VarChar, 1);
                MprmPara[59].Direction = ParameterDirection.Input;
                MprmPara[59].Value = pFLAG_PAGADO;
                Debug(MprmPara[59].Value.ToString());
                // The procedure parameter is named pTXT_OBSERV, not pOBSERVACIONES. The procedure
                // sees only this name, so a rename on either side must be matched here.
                MprmPara[60] = new MySqlParameter("pTXT_OBSERV", MySqlDbType.VarChar, 300);
                MprmPara[60].Direction = ParameterDirection.Input;
                MprmPara[60].Value = pOBSERVACIONES;
                Debug(MprmPara[60].Value.ToString());
                MprmPara[61] = new MySqlParameter("pFLAG_ENVIO_AUTOMATICO", MySqlDbType.VarChar, 1);
                MprmPara[61].Direction = ParameterDirection.Input;
                MprmPara[61].Value = pFLAG_ENVIO_AUTOMATICO;
                Debug(MprmPara[61].Value.ToString());
                // Indices 62 to 68 describe the starting address and 69 to 75 the arrival address,
                // in the same order: a 20-character code, a 250-character address text, then five
                // 30-character texts.
                MprmPara[62] = new MySqlParameter("pGUIA_TXT_COD_UBIG", MySqlDbType.VarChar, 20);
                MprmPara[62].Direction = ParameterDirection.Input;
                MprmPara[62].Value = pGUIA_TXT_COD_UBIG;
                Debug(MprmPara[62].Value.ToString());
                MprmPara[63] = new MySqlParameter("pGUIA_TXT_DMCL_FISC", MySqlDbType.VarChar, 250);
                MprmPara[63].Direction = ParameterDirection.Input;
                MprmPara[63].Value = pGUIA_TXT_DMCL_FISC;
                Debug(MprmPara[63].Value.ToString());
                MprmPara[64] = new MySqlParameter("pGUIA_TXT_URB", MySqlDbType.VarChar, 30);
                MprmPara[64].Direction = ParameterDirection.Input;
                MprmPara[64].Value = pGUIA_TXT_URB;
                Debug(MprmPara[64].Value.ToString());
                MprmPara[65] = new MySqlParameter("pGUIA_TXT_PROV", MySqlDbType.VarChar, 30);
                MprmPara[65].Direction = ParameterDirection.Input;
                MprmPara[65].Value = pGUIA_TXT_PROV;
                Debug(MprmPara[65].Value.ToString());
                MprmPara[66] = new MySqlParameter("pGUIA_TXT_DPTO", MySqlDbType.VarChar, 30);
                MprmPara[66].Direction = ParameterDirection.Input;
                MprmPara[66].Value = pGUIA_TXT_DPTO;
                Debug(MprmPara[66].Value.ToString());
                MprmPara[67] = new MySqlParameter("pGUIA_TXT_DISTR", MySqlDbType.VarChar, 30);
                MprmPara[67].Direction = ParameterDirection.Input;
                MprmPara[67].Value = pGUIA_TXT_DISTR;
                Debug(MprmPara[67].Value.ToString());
                MprmPara[68] = new MySqlParameter("pGUIA_TXT_PAIS", MySqlDbType.VarChar, 30);
                MprmPara[68].Direction = ParameterDirection.Input;
                MprmPara[68].Value = pGUIA_TXT_PAIS;
                Debug(MprmPara[68].Value.ToString());
                MprmPara[69] = new MySqlParameter("pGUIA_COD_UBIG_LLEGDA", MySqlDbType.VarChar, 20);
                MprmPara[69].Direction = ParameterDirection.Input;
                MprmPara[69].Value = pGUIA_COD_UBIG_LLEGDA;
                Debug(MprmPara[69].Value.ToString());
                MprmPara[70] = new MySqlParameter("pGUIA_TXT_DMCL_FISC_LLEGDA", MySqlDbType.VarChar, 250);
                MprmPara[70].Direction = ParameterDirection.Input;
                MprmPara[70].Value = pGUIA_TXT_DMCL_FISC_LLEGDA;
                Debug(MprmPara[70].Value.ToString());
                MprmPara[71] = new MySqlParameter("pGUIA_TXT_URB_LLEGDA", MySqlDbType.VarChar, 30);
                MprmPara[71].Direction = ParameterDirection.Input;
                MprmPara[71].Value = pGUIA_TXT_URB_LLEGDA;
                Debug(MprmPara[71].Value.ToString());
                MprmPara[72] = new MySqlParameter("pGUIA_TXT_PROV_LLEGDA", MySqlDbType.VarChar, 30);
                MprmPara[72].Direction = ParameterDirection.Input;
                MprmPara[72].Value = pGUIA_TXT_PROV_LLEGDA;
                Debug(MprmPara[72].Value.ToString());
                MprmPara[73] = new MySqlParameter("pGUIA_TXT_DPTO_LLEGDA", MySqlDbType.VarChar, 30);
                MprmPara[73].Direction = ParameterDirection.Input;
                MprmPara[73].Value = pGUIA_TXT_DPTO_LLEGDA;
                Debug(MprmPara[73].Value.ToString());
                MprmPara[74] = new MySqlParameter("pGUIA_TXT_DISTR_LLEGDA", MySqlDbType.VarChar, 30);
                MprmPara[74].Direction = ParameterDirection.Input;
                MprmPara[74].Value = pGUIA_TXT_DISTR_LLEGDA;
                Debug(MprmPara[74].Value.ToString());
                MprmPara[75] = new MySqlParameter("pGUIA_TXT_PAIS_LLEGDA", MySqlDbType.VarChar, 30);
                MprmPara[75].Direction = ParameterDirection.Input;
                MprmPara[75].Value = pGUIA_TXT_PAIS_LLEGDA;
                Debug(MprmPara[75].Value.ToString());
                // Indices 76 to 83 hold transport data. The certificate at index 77 allows 35
                // characters and the name at index 82 allows 250.
                MprmPara[76] = new MySqlParameter("pGUIA_TXT_PLACA_AUTO_TRNSP", MySqlDbType.VarChar, 20);
                MprmPara[76].Direction = ParameterDirection.Input;
                MprmPara[76].Value = pGUIA_TXT_PLACA_AUTO_TRNSP;
                Debug(MprmPara[76].Value.ToString());
                MprmPara[77] = new MySqlParameter("pGUIA_TXT_CERT_AUTO_TRNSP", MySqlDbType.VarChar, 35);
                MprmPara[77].Direction = ParameterDirection.Input;
                MprmPara[77].Value = pGUIA_TXT_CERT_AUTO_TRNSP;
                Debug(MprmPara[77].Value.ToString());
                MprmPara[78] = new MySqlParameter("pGUIA_TXT_MARCA_AUTO_TRNSP", MySqlDbType.VarChar, 30);
                MprmPara[78].Direction = ParameterDirection.Input;
                MprmPara[78].Value = pGUIA_TXT_MARCA_AUTO_TRNSP;
                Debug(MprmPara[78].Value.ToString());
                MprmPara[79] = new MySqlParameter("pGUIA_TXT_LIC_COND_TRNSP", MySqlDbType.VarChar, 20);
                MprmPara[79].Direction = ParameterDirection.Input;
                MprmPara[79].Value = pGUIA_TXT_LIC_COND_TRNSP;
                Debug(MprmPara[79].Value.ToString());
                MprmPara[80] = new MySqlParameter("pGUIA_TXT_RUC_TRNSP", MySqlDbType.VarChar, 11);
                MprmPara[80].Direction = ParameterDirection.Input;
                MprmPara[80].Value = pGUIA_TXT_RUC_TRNSP;
                Debug(MprmPara[80].Value.ToString());
                MprmPara[81] = new MySqlParameter("pGUIA_TXT_COD_OTR_TRNSP", MySqlDbType.VarChar, 10);
                MprmPara[81].Direction = ParameterDirection.Input;
                MprmPara[81].Value = pGUIA_TXT_COD_OTR_TRNSP;
                Debug(MprmPara[81].Value.ToString());
                MprmPara[82] = new MySqlParameter("pGUIA_TXT_RZN_SCL_TRNSP", MySqlDbType.VarChar, 250);
                MprmPara[82].Direction = ParameterDirection.Input;
                MprmPara[82].Value = pGUIA_TXT_RZN_SCL_TRNSP;
                Debug(MprmPara[82].Value.ToString());
                MprmPara[83] = new MySqlParameter("pGUIA_TXT_COD_MOD_TRNSP", MySqlDbType.VarChar, 30);
                MprmPara[83].Direction = ParameterDirection.Input;
                MprmPara[83].Value = pGUIA_TXT_COD_MOD_TRNSP;
                Debug(MprmPara[83].Value.ToString());
                // The gross total is a Decimal, and the unit code at index 85 that follows it is
                // text of up to 20 characters.
                MprmPara[84] = new MySqlParameter("pGUIA_MNT_TOTAL_BRUTO", MySqlDbType.Decimal);
                MprmPara[84].Direction = ParameterDirection.Input;
                MprmPara[84].Value = pGUIA_MNT_TOTAL_BRUTO;
                Debug(MprmPara[84].Value.ToString());
                MprmPara[85] = new MySqlParameter("pGUIA_COD_UNID_MED", MySqlDbType.VarChar, 20);
                MprmPara[85].Direction = ParameterDirection.Input;
                MprmPara[85].Value = pGUIA_COD_UNID_MED;
                Debug(MprmPara[85].Value.ToString());
                // The purchase order and the text at index 87 each allow 300 characters, the same
                // as the observations at index 60.
                MprmPara[86] = new MySqlParameter("pORDEN_COMPRA", MySqlDbType.VarChar, 300);
                MprmPara[86].Direction = ParameterDirection.Input;
                MprmPara[86].Value = pORDEN_COMPRA;
                Debug(MprmPara[86].Value.ToString());
                MprmPara[87] = new MySqlParameter("pGUIA_REMISION", MySqlDbType.VarChar, 300);
                MprmPara[87].Direction = ParameterDirection.Input;
                MprmPara[87].Value = pGUIA_REMISION;
                Debug(MprmPara[87].Value.ToString());
                // The four DATO_EXTRA parameters at indices 88 to 91 share one shape, VarChar of
                // 120, and are passed through with no checks.
                MprmPara[88] = new MySqlParameter("pDATO_EXTRA_1", MySqlDbType.VarChar, 120);
                MprmPara[88].Direction = ParameterDirection.Input;
                MprmPara[88].Value = pDATO_EXTRA_1;
                Debug(MprmPara[88].Value.ToString());
                MprmPara[89] = new MySqlParameter("pDATO_EXTRA_2", MySqlDbType.VarChar, 120);
                MprmPara[89].Direction = ParameterDirection.Input;
                MprmPara[89].Value = pDATO_EXTRA_2;
                Debug(MprmPara[89].Value.ToString());
                MprmPara[90] = new MySqlParameter("pDATO_EXTRA_3", MySqlDbType.VarChar, 120);
                MprmPara[90].Direction = ParameterDirection.Input;
                MprmPara[90].Value = pDATO_EXTRA_3;
                Debug(MprmPara[90].Value.ToString());
                MprmPara[91] = new MySqlParameter("pDATO_EXTRA_4", MySqlDbType.VarChar, 120);
                MprmPara[91].Direction = ParameterDirection.Input;
                MprmPara[91].Value = pDATO_EXTRA_4;
                Debug(MprmPara[91].Value.ToString());
                // pESTAD_ITEM is the last input, at index 92. A new input needs its own slot and a
                // matching increase in the array size.
                MprmPara[92] = new MySqlParameter("pESTAD_ITEM", MySqlDbType.VarChar, 1);
                MprmPara[92].Direction = ParameterDirection.Input;
                MprmPara[92].Value = pESTAD_ITEM;
                Debug(MprmPara[92].Value.ToString());
                // This is the only output parameter and it gets no Value. The procedure fills it,
                // and it is read back below by this exact name.
                MprmPara[93] = new MySqlParameter("pNumcpe", MySqlDbType.Int32, 11);
                // With Direction set to Output, the connector fills this parameter's Value from
                // the procedure once ExecuteNonQuery returns. Before that it holds no result.
                MprmPara[93].Direction = ParameterDirection.Output;

                // The command gets its connection only after every parameter is built, so a
                // failure while the parameters are being built never reaches the database.
                Mcmd.Connection = Mcnn;
                Mcmd.CommandType = CommandType.StoredProcedure; // Para llamar a un Procedimiento almacenado
                // The procedure name comes from the caller. Whatever procedure it names must accept
                // every parameter name built above.
                Mcmd.CommandText = pNombreSP; // Nombre del SP
                // AddRange takes the whole array, so every slot from 0 to 93 must be filled by
                // this point.
                Mcmd.Parameters.AddRange(MprmPara); //Completa la llamada de los parámetros

                // The affected-row count from ExecuteNonQuery is discarded. Success is judged only
                // by this call and the steps after it finishing without an exception.
                Mcmd.ExecuteNonQuery();            // Ejecuta el SP

                // Convert.ToInt32 turns a DBNull output into an InvalidCastException. The
                // procedure must always set pNumcpe on success. The catch then returns false
                // after the insert has already run.
                pNumcpeOut = Convert.ToInt32(Mcmd.Parameters["pNumcpe"].Value);
                // The number is already in pNumcpeOut at this point, so if this Debug call or the
                // cleanup below throws, the caller gets false together with a filled-in number.
                Debug(pNumcpeOut.ToString());
                // The connection is closed and disposed only on this success path and in the
                // exception handler. The order is to close first, then dispose.
                Mcnn.Close();
                Mcnn.Dispose();   // Libera la memoria utilizada por el objeto en el Garbage Collector
                Mcmd.Dispose();   // Libera la memoria utilizada por el objeto en el Garbage Collector
                Mcnn = null;      // Libera la referencia en memoria por el objeto Mcnn
                Mcmd = null;      // Libera la referencia en memoria por el objeto Mcmd
                // result becomes true only after the number has been read and the connection and
                // command have been released. Any throw before this line leaves it false.
                result = true;
            }
            catch (Exception ex)
            {
                // The exception text goes to Debug before the cleanup and again at the end of the
                // handler, so it is passed twice.
                Debug(ex.ToString());
                // Close can be called on a connection that never opened, which is the case when
                // the connection string or Open threw. Mcnn and Mcmd still refer to objects here,
                // because the try path sets them to null only after both disposals.
                Mcnn.Close();         // Cierra la conexión
                Mcnn.Dispose();       // Libera la memoria utilizada por el objeto en el Garbage Collector
                Mcmd.Dispose();       // Libera la memoria utilizada por el objeto en el Garbage Collector
                if (Mdr != null)
                    Mdr.Dispose();    // Libera la memoria utilizada por el objeto en el Garbage Collector
                Mcnn = null;          // Libera la referencia en memoria por el objeto Mcnn
                Mcmd = null;          // Libera la referencia en memoria por el objeto Mcmd
                Mdr = null;           // Libera la referencia en memoria por el objeto Mdr
                // pNumcpeOut is not reset on failure. Unless the failure came after pNumcpe was
                // read, it keeps whatever value the caller passed in.
                result = false;
                Debug(ex.ToString());
            }

            // This is the single exit for both outcomes other than the closed-connection return
            // above. False means that no document number was produced.
            return result;
        }
    }
}

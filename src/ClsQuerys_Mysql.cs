/*
 * Builds MySQL statement text for the intermediate database by joining values straight into SQL
 * strings. It covers inserting header rows into tbl_cpe_cabecera and item rows into
 * tbl_cpe_det_cabecera, finding the latest stored header number for an issuer and the latest
 * voucher number of the current month, listing clients, and setting a header's document state.
 * Text passes through Texto, which escapes but leaves quoting to the caller, or through ParString,
 * which escapes and quotes or yields null. Numeric strings pass through Numero, which throws
 * ArgumentException before any SQL is returned, and decimals are written with the invariant
 * culture. Item inserts stamp the current year and month, and the voucher lookup filters on those
 * same two columns.
 */
using System;
using System.Globalization;
using System.Linq;
using MySql.Data.MySqlClient;

namespace VELVIRIO
{
    public class ClsQuerys_Mysql
    {
        /// <summary>
        /// Returns two statements in one string: the header INSERT, then SELECT LAST_INSERT_ID(),
        /// which yields the auto-increment id of that insert when both run on the same connection.
        /// The value list must keep one value per column in the same order as the column list.
        /// FEC_RECP_DOC2 has no parameter and takes NOW() from the database server, and the
        /// TXT_CORREO parameter is stored in TXT_CORREO_ADQUIRIENTE. Amounts use the invariant
        /// culture, so 1234.50m is written as 1234.50 even where the machine culture uses a decimal
        /// comma, which would otherwise split it into two values.
        /// </summary>
        public string ObjQueryConsultaMYSql(String pNUM_CPE_INTERMEDIA,
                                            String pCOD_TIP_CPE,
                                            String pCOD_MND,
                                            String pCOD_ESTADO_DOC,
                                            String pCOD_ESTADO_SUNAT,
                                            String pCOD_ERROR_SUNAT,
                                            String pCOD_CLIENTE_EMIS,
                                            String pTXT_SERIE,
                                            String pTXT_CORRELATIVO,
                                            String pCOD_TIP_ESCENARIO,
                                            string pTXT_PLACA,
                                            String pNUM_IDEN_RECP,
                                            String pCOD_TIP_NIF_RECP,
                                            String pNOM_RZN_SOC_RECP,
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

                                            string pTXT_DESCR_MOTIVO_BAJA,
                                            string pCOD_TIP_NC_ND_REF,
                                            string pTXT_CORRELATIVO_CPE_REF,
                                            string pTXT_SERIE_REF,
                                            string pCOD_CPE_REF,
                                            string pTXT_SUSTENTO,
                                            String pFEC_EMIS,
                                            String pFEC_RECP_DOC1,

                                            string pFLAG_NUM_INT,
                                            String pFLAG_ENVIO_BOLETAS,
                                            String pCOD_IDEN_CB,
                                            String pCOD_IDEN_RD,
                                            String pCOD_IDEN_COM_BAJA,
                                            String pFEC_GENER_BAJA,
                                            string TXT_CORREO,

                                            string FLAG_CORREO,
                                            string TXT_RESP)
        {
            // The single quotes around each Texto value are added here, so a null text parameter
            // is stored as an empty string rather than SQL NULL. Only the recipient name and
            // fiscal address go through ParString, where null or "" becomes an unquoted null. The
            // first value goes through Numero and is left unquoted, so a non-numeric intermediate
            // number throws ArgumentException before any text is returned.
            return
                "INSERT INTO `tbl_cpe_cabecera` " +
                                       "( tbl_cpe_cabecera.FK_NUM_CPE_INTERMEDIA," +
                                        "tbl_cpe_cabecera.COD_TIP_CPE, " +
                                        "tbl_cpe_cabecera.COD_MND, " +
                                        "tbl_cpe_cabecera.COD_ESTADO_DOC, " +
                                        "tbl_cpe_cabecera.COD_ESTADO_SUNAT, " +
                                        "tbl_cpe_cabecera.COD_ERROR_SUNAT, " +
                                        "tbl_cpe_cabecera.COD_CLIENTE_EMIS," +
                                        "tbl_cpe_cabecera.TXT_SERIE, " +
                                        "tbl_cpe_cabecera.TXT_CORRELATIVO, " +
                                        "tbl_cpe_cabecera.COD_TIP_ESCENARIO," +
                                        "tbl_cpe_cabecera.TXT_PLACA, " +
                                        "tbl_cpe_cabecera.NUM_IDEN_RECP, " +
                                        "tbl_cpe_cabecera.COD_TIP_NIF_RECP," +
                                        "tbl_cpe_cabecera.NOM_RZN_SOC_RECP, " +
                                        "tbl_cpe_cabecera.TXT_DMCL_FISC_RECEP, " +
                                        "tbl_cpe_cabecera.MNT_TOT_GRAVADAS," +
                                        "tbl_cpe_cabecera.MNT_TOT_INAFECTAS, " +
                                        "tbl_cpe_cabecera.MNT_TOT_EXONERADAS, " +
                                        "tbl_cpe_cabecera.MNT_TOT_GRATUITAS," +
                                        "tbl_cpe_cabecera.MNT_TOT_DESC_GLOBAL, " +
                                        "tbl_cpe_cabecera.MNT_TOT_IGV, " +
                                        "tbl_cpe_cabecera.MNT_TOT_IGV_ISC," +
                                        "tbl_cpe_cabecera.MNT_TOT_BASE_IMPONIBLE, " +
                                        "tbl_cpe_cabecera.MNT_TOT_PERCEPCION, tbl_cpe_cabecera.MNT_TOT_A_PERCIBIR," +
                                        "tbl_cpe_cabecera.MNT_TOT, " +
                                        "tbl_cpe_cabecera.TXT_DESCR_MOTIVO_BAJA, " +
                                        "tbl_cpe_cabecera.COD_TIP_NC_ND_REF," +
                                        "tbl_cpe_cabecera.TXT_CORRELATIVO_CPE_REF, " +
                                        "tbl_cpe_cabecera.TXT_SERIE_REF, tbl_cpe_cabecera.COD_CPE_REF," +
                                        "tbl_cpe_cabecera.TXT_SUSTENTO, " +
                                        "tbl_cpe_cabecera.FEC_EMIS, " +
                                        "tbl_cpe_cabecera.FEC_RECP_DOC1," +
                                        "tbl_cpe_cabecera.FLAG_NUM_INT, tbl_cpe_cabecera.FLAG_ENVIO_BOLETAS, " +
                                        "tbl_cpe_cabecera.COD_IDEN_CB,tbl_cpe_cabecera.COD_IDEN_RD, tbl_cpe_cabecera.COD_IDEN_COM_BAJA, " +
                                        "tbl_cpe_cabecera.FEC_GENER_BAJA, " +
                                        "tbl_cpe_cabecera.TXT_CORREO_ADQUIRIENTE," +
                                        "tbl_cpe_cabecera.FLAG_CORREO, " +
                                        "tbl_cpe_cabecera.FEC_RECP_DOC2, " +
                                        "tbl_cpe_cabecera.TXT_RESP" +
                "    )" +
                "values " +
                "(" +
                Numero(pNUM_CPE_INTERMEDIA) + ",'" +
                Texto(pCOD_TIP_CPE) + "','" +
                Texto(pCOD_MND) + "','" +
                Texto(pCOD_ESTADO_DOC) + "','" +
                Texto(pCOD_ESTADO_SUNAT) + "','" +
                Texto(pCOD_ERROR_SUNAT) + "','" +
                Texto(pCOD_CLIENTE_EMIS) + "', '" +
                Texto(pTXT_SERIE) + "','" +
                Texto(pTXT_CORRELATIVO) + "','" +
                Texto(pCOD_TIP_ESCENARIO) + "','" +
                Texto(pTXT_PLACA) + "','" +
                Texto(pNUM_IDEN_RECP) + "','" +
                Texto(pCOD_TIP_NIF_RECP) + "'," +
                ParString(pNOM_RZN_SOC_RECP) + "," +
                ParString(pTXT_DMCL_FISC_RECEP) + ", " +
                pMNT_TOT_GRAVADAS.ToString(CultureInfo.InvariantCulture) + "," +
                pMNT_TOT_INAFECTAS.ToString(CultureInfo.InvariantCulture) + ", " +
                pMNT_TOT_EXONERADAS.ToString(CultureInfo.InvariantCulture) + "," +
                pMNT_TOT_GRATUITAS.ToString(CultureInfo.InvariantCulture) + ", " +
                pMNT_TOT_DESC_GLOBAL.ToString(CultureInfo.InvariantCulture) + "," +
                pMNT_TOT_IGV.ToString(CultureInfo.InvariantCulture) + "," +
                pMNT_TOT_IGV_ISC.ToString(CultureInfo.InvariantCulture) + ", " +
                pMNT_TOT_BASE_IMPONIBLE.ToString(CultureInfo.InvariantCulture) + "," +
                pMNT_TOT_PERCEPCION.ToString(CultureInfo.InvariantCulture) + "," +
                pMNT_TOT_A_PERCIBIR.ToString(CultureInfo.InvariantCulture) + "," +
                pMNT_TOT.ToString(CultureInfo.InvariantCulture) + ",'" +
                Texto(pTXT_DESCR_MOTIVO_BAJA) + "','" +
                Texto(pCOD_TIP_NC_ND_REF) + "','" +
                Texto(pTXT_CORRELATIVO_CPE_REF) + "','" +
                Texto(pTXT_SERIE_REF) + "','" +
                Texto(pCOD_CPE_REF) + "','" +
                Texto(pTXT_SUSTENTO) + "','" +
                Texto(pFEC_EMIS) + "','" +
                Texto(pFEC_RECP_DOC1) + "','" +
                Texto(pFLAG_NUM_INT) + "', '" +
                Texto(pFLAG_ENVIO_BOLETAS) + "', '" +
                Texto(pCOD_IDEN_CB) + "','" +
                Texto(pCOD_IDEN_RD) + "','" +
                Texto(pCOD_IDEN_COM_BAJA) + "','" +
                Texto(pFEC_GENER_BAJA) + "','" +
                Texto(TXT_CORREO) + "','" +
                Texto(FLAG_CORREO) + "',"+
                "NOW(), '" +
                Texto(TXT_RESP) +
                "'); SELECT LAST_INSERT_ID();";
        }

        /// <summary>
        /// Returns one INSERT for a single item line of the header identified by
        /// NUM_CPE_INTERMEDIA. That number is written twice, into FK_CPE_INTERMEDIA and into
        /// NUM_VOUCHER. ANNO_PROCESO and MES_PROCESO are read from the local clock when the text is
        /// built, with the month unpadded (3, not 03). objQueryConsultarDetalleMYsql later filters
        /// on those same two columns.
        /// </summary>
        public string ObjQueryDetcabecera(int NUM_LIN_ITEM,
                                        string COD_UNID_ITEM,
                                        decimal CANT_UNID_ITEM,
                                        decimal VAL_VTA_ITEM,
                                        string COD_TIP_AFECT_IGV_ITEM,
                                        decimal PRC_VTA_UNIT_ITEM,
                                        string MNT_DSCTO_ITEM,
                                        decimal MNT_IGV_ITEM,
                                        string TXT_DESC_ITEM,
                                        string COD_ITEM,
                                        decimal VAL_UNIT_ITEM,
                                        string COD_TIP_SIST_ISC,
                                        decimal MNT_ISC_ITEM,
                                        int NUM_CPE_INTERMEDIA,
                                        string COD_CLIENTE_EMIS,
                                        string numCpe)
        {
            // numCpe is written unquoted into NUM_CPE after Numero, so it must be numeric text or
            // the word null in any case, which stores SQL NULL. A value such as "1,5" fails the
            // invariant parse and throws ArgumentException. A null discount is not turned into
            // zero, because only "" is; it reaches Numero unchanged and throws.
            var cpe = numCpe;
            // MNT_DSCTO_ITEM arrives as a string and goes through Numero unquoted; an empty
            // discount is stored as zero.
            return
                "INSERT INTO `tbl_cpe_det_cabecera` (" +
                "tbl_cpe_det_cabecera.NUM_LIN_ITEM, " +
                "tbl_cpe_det_cabecera.COD_UNID_ITEM, " +
                "tbl_cpe_det_cabecera.CANT_UNID_ITEM, " +
                "tbl_cpe_det_cabecera.VAL_VTA_ITEM, " +
                "tbl_cpe_det_cabecera.COD_TIP_AFECT_IGV_ITEM, " +
                "tbl_cpe_det_cabecera.PRC_VTA_UNIT_ITEM, " +
                "tbl_cpe_det_cabecera.MNT_DSCTO_ITEM, " +
                "tbl_cpe_det_cabecera.MNT_IGV_ITEM, " +
                "tbl_cpe_det_cabecera.TXT_DESCR_ITEM, " +
                "tbl_cpe_det_cabecera.COD_ITEM, " +
                "tbl_cpe_det_cabecera.VAL_UNIT_ITEM, " +
                "tbl_cpe_det_cabecera.COD_TIP_SIST_ISC, " +
                "tbl_cpe_det_cabecera.MNT_ISC_ITEM," +
                "tbl_cpe_det_cabecera.FK_CPE_INTERMEDIA," +
                "tbl_cpe_det_cabecera.NUM_CPE," +
                "tbl_cpe_det_cabecera.COD_CLIENTE_EMIS, tbl_cpe_det_cabecera.NUM_VOUCHER, tbl_cpe_det_cabecera.ANNO_PROCESO, tbl_cpe_det_cabecera.MES_PROCESO" +
                ")  values" +
                "(" +
                NUM_LIN_ITEM + ",'" +
                Texto(COD_UNID_ITEM) + "'," +
                CANT_UNID_ITEM.ToString(CultureInfo.InvariantCulture) + ", " +
                VAL_VTA_ITEM.ToString(CultureInfo.InvariantCulture) + ",'" +
                Texto(COD_TIP_AFECT_IGV_ITEM) + "', " +
                PRC_VTA_UNIT_ITEM.ToString(CultureInfo.InvariantCulture) + "," +
                Numero(MNT_DSCTO_ITEM == "" ? "0" : MNT_DSCTO_ITEM) + "," +
                MNT_IGV_ITEM.ToString(CultureInfo.InvariantCulture) + ",'" +
                Texto(TXT_DESC_ITEM) + "','" +
                Texto(COD_ITEM) + "'," +
                VAL_UNIT_ITEM.ToString(CultureInfo.InvariantCulture) + " ,'" +
                Texto(COD_TIP_SIST_ISC) + "'," +
                MNT_ISC_ITEM.ToString(CultureInfo.InvariantCulture) + "," +
                NUM_CPE_INTERMEDIA + "," +
                Numero(cpe) + ", '" +
                Texto(COD_CLIENTE_EMIS) + "', " + NUM_CPE_INTERMEDIA + ", " + DateTime.Now.Year + ", " + DateTime.Now.Month + "); ";
        }

        /// <summary>
        /// The inner MAX finds the highest intermediate number among this issuer's headers, and the
        /// outer select returns the rows that hold that number. If the issuer has no headers, MAX
        /// gives NULL, which equals nothing, so the result is empty rather than zero.
        /// </summary>
        public string objQueryConsultarUltimoRegistroMYsql(string codCli)
        {
            return ("SELECT FK_NUM_CPE_INTERMEDIA FROM tbl_cpe_cabecera WHERE FK_NUM_CPE_INTERMEDIA = (SELECT MAX(FK_NUM_CPE_INTERMEDIA) from tbl_cpe_cabecera where COD_CLIENTE_EMIS = '" + Texto(codCli) + "') ;");
        }

        /// <summary>
        /// Returns the highest voucher of the current year and month, across all issuers.
        /// </summary>
        public string objQueryConsultarDetalleMYsql()
        {
            // ToString("MM") pads the month, for example 03, but the value is written unquoted, so
            // MySQL compares it as the number 3 and matches the unpadded month that
            // ObjQueryDetcabecera stores. The outer year and month filter keeps out rows of other
            // periods that carry the same voucher number. DISTINCT then collapses that voucher's
            // item rows to one. A month with no items gives an empty result.
            DateTime fecha = DateTime.Now;
            String año = Convert.ToString(fecha.Year);
            String mes = Convert.ToString(fecha.ToString("MM"));
            return ("SELECT DISTINCT NUM_VOUCHER FROM tbl_cpe_det_cabecera WHERE NUM_VOUCHER = (SELECT MAX(NUM_VOUCHER) from tbl_cpe_det_cabecera where ANNO_PROCESO= " + año + " and MES_PROCESO=" + mes + ") and ANNO_PROCESO= " + año + " and MES_PROCESO=" + mes + ";");
        }

        /// <summary>
        /// No WHERE clause, so every row of tbl_cliente comes back.
        /// </summary>
        public String ConsultaClientesPortal()
        {
            return "select NUM_COD_CLIENTE, NUM_RUC_EMIS, NOM_RZN_SOC_EMIS from tbl_cliente";
        }

        // actualizar estados de docuementos
        public string Actualizar_EstadosCpes(string numCpe, string codCli)
        {
            // Sets state '02' only on the header that matches both the intermediate number and the
            // issuer code. Numero throws ArgumentException for non-numeric numCpe. If numCpe is
            // the text null, the comparison with NULL matches no row and nothing is updated.
            return "update tbl_cpe_cabecera set COD_ESTADO_DOC = '02' where FK_NUM_CPE_INTERMEDIA= " + Numero(numCpe) + " and COD_CLIENTE_EMIS = '" + Texto(codCli) + "'";
        }

        /// <summary>
        /// MySqlHelper.EscapeString escapes special characters such as quotes but adds no
        /// surrounding quotes, so every caller wraps the result in single quotes itself. Null
        /// becomes an empty string instead of throwing.
        /// </summary>
        private static string Texto(string valor)
        {
            return valor == null ? "" : MySqlHelper.EscapeString(valor);
        }

        /// <summary>
        /// Returns the caller's text unchanged, not the parsed decimal, so the SQL gets exactly
        /// what was passed: "12.50" passes, " 7 " passes with its spaces, and "1e3" passes and
        /// MySQL reads it as 1000. The word null, in any case and with surrounding spaces, is also
        /// let through and becomes SQL NULL. Anything else, including a null reference or "",
        /// throws ArgumentException.
        /// </summary>
        private static string Numero(string valor)
        {
            decimal numero;
            if (valor != null && (decimal.TryParse(valor, NumberStyles.Float, CultureInfo.InvariantCulture, out numero)
                || valor.Trim().Equals("null", StringComparison.OrdinalIgnoreCase)))
                return valor;
            throw new ArgumentException("Valor numérico no válido.");
        }

        /// <summary>
        /// Unlike Texto, this adds its own quotes, so callers place the result bare in the value
        /// list. Null or "" becomes the keyword null, and anything else becomes an escaped literal
        /// in single quotes.
        /// </summary>
        public string ParString(string parametro)
        { string valorFomateado = "";
            if (parametro == null || parametro == "")
                valorFomateado = "null";
            else valorFomateado = "'" + MySqlHelper.EscapeString(parametro.ToString()) + "'";
            return valorFomateado;
        }
    }
}

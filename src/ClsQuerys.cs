/*
 * Builds the SQL text that the rest of the program runs against the electronic-document tables in
 * MySQL syntax. The tables cover headers, detail lines, credit instalments, advances,
 * withholdings, dispatch guides, daily summaries, clients and client parameters, plus `_inter`
 * copies of some of them. No method opens a connection or runs anything; each one returns a
 * string, and the caller executes it and reads the columns by the names and aliases chosen here.
 * Most values are joined straight into the text, some inside quotes and some bare. A few
 * statements instead use `@` placeholders that the caller must bind. The methods share no state.
 * Their only coupling is the status columns `COD_ESTADO_DOC`, `COD_ESTADO_SUNAT`, `TXT_RESP`,
 * `FLAG_ENVIO_BOLETAS` and the `FLAG_NUM_INT` attempt counter, which the select methods filter on
 * and the update methods rewrite.
 */
using System;
using System.Linq;

namespace VELVIRIO
{
    /// <summary>
    /// Has no fields, so instances are interchangeable. The static methods (summary, flag and
    /// cancellation updates) are called on the type, and the rest through any instance.
    /// </summary>
    public class ClsQuerys
    {
        /// <summary>
        /// Returns the header query for one document. The base column list has no FROM clause, so
        /// `tipocpe` must be "01", "03", "07" or "08"; only those branches append the type-specific
        /// columns, the join to `tbl_cliente` and the WHERE.
        /// </summary>
        public string querysCabecera(string tipocpe, string pnumcpe)
        {
            string sql = "";

            // The inner join to `tbl_cliente` drops any header whose `COD_CLIENTE_EMIS` has no
            // client row. The list also computes two columns: `MNT_TOT_MAS_PERCEPCION` (base
            // 100.00 plus percepción 2.00 gives 102.00) and `SUMATORIA_VAL_VENTA` (gravadas 100 +
            // inafectas 20 + exoneradas 5 gives 125).
            sql = "SELECT Cpe.NUM_CPE ,Cpe.COD_MND ,Cpe.TXT_PLACA, " +
                "Cpe.MNT_TOT_GRAVADAS, cli.TXT_VERS_UBL, cli.TXT_VERS_ESTRUCT_UBL, Cpe.TXT_SERIE " +
                ", Cpe.TXT_CORRELATIVO ,Cpe.COD_TIP_ESCENARIO ,Cpe.FEC_EMIS " +
                ", Cpe.HORA_EMIS , Cpe.COD_TIP_CPE ,Cpe.COD_CLIENTE_EMIS , Cpe.COD_LOC_EMIS , Cpe.TXT_RESP, Cpe.TIPO_CAMBIO" +
                ", cli.NUM_COD_CLIENTE , Cpe.NUM_RUC_EMIS , Cpe.NOM_RZN_SOC_EMIS , Cpe.COD_TIP_NIF_EMIS " +
                ", Cpe.COD_UBI_EMIS , Cpe.TXT_DMCL_FISC_EMIS , Cpe.TXT_URB_EMIS , Cpe.TXT_PROV_EMIS " +
                ", Cpe.TXT_DPTO_EMIS , Cpe.TXT_DISTR_EMIS , cli.TXT_RESOLUCION_SUNAT , Cpe.NUM_IDEN_RECP , Cpe.COD_TIP_NIF_RECP " +
                ", Cpe.NOM_RZN_SOC_RECP , Cpe.PORCENTAJE_DSCTO , Cpe.MNT_TOT_IGV , Cpe.MNT_TOT_IGV_ISC" +
                ", Cpe.MNT_TOT_ICBPER,Cpe.MNT_TOT " +
                ", Cpe.TIPO_PERCEPCION, Cpe.PORCENTAJE_PERCEPCION" +
                ", Cpe.MNT_TOT_BASE_IMPONIBLE " +
                ", Cpe.MNT_TOT_PERCEPCION " +
                ", Cpe.MNT_TOT_BASE_IMPONIBLE + Cpe.MNT_TOT_PERCEPCION as MNT_TOT_MAS_PERCEPCION" +
                ",Cpe.TXT_TOTAL_EN_LETRAS " +
                ", Cpe.COD_OPERACION , Cpe.MNT_TOT_INAFECTAS " +
                ", Cpe.MNT_TOT_EXONERADAS " +
                ", (Cpe.MNT_TOT_GRAVADAS + Cpe.MNT_TOT_INAFECTAS + Cpe.MNT_TOT_EXONERADAS) as SUMATORIA_VAL_VENTA" +
                ", Cpe.MNT_TOT_DESC_GLOBAL , Cpe.MNT_TOT_GRATUITAS , Cpe.MNT_OTROS_CARGOS " +
                ", Cpe.TXT_DMCL_FISC_RECEP " +
                ",Cpe.TXT_CONDICION_PAGO " +
                ",Cpe.COD_MODO_PAGO " +
                ",Cpe.OBSERVACIONES " +
                ",Cpe.FLAG_ENVIO_AUTOMATICO " +
                ",Cpe.MARCA_EXPOR " +
                ",Cpe.ORIGEN_EXPOR " +
                ",Cpe.DESPACHO_EXPOR " +
                ",Cpe.SOLDTO_EXPOR " +
                ",Cpe.SHIITO_EXPOR " +
                ",Cpe.NUMEROCAJAS_EXPOR " +
                ",Cpe.PESOBRUTO_EXPOR  " +
                ",Cpe.PESONETO_EXPOR " +
                ",Cpe.VOLUMEN_EXPOR " +
                ",Cpe.ORDEN_COMPRA " +
                ",Cpe.GUIA_REMISION " +
                ",Cpe.MNT_ANTICIPO " +
                ",Cpe.TXT_SERIE_ANTICIPO " +
                ",Cpe.TXT_CORRELATIVO_ANTICIPO " +
                ",Cpe.TXT_COD_CPE_ANTICIPO " +
                ",Cpe.DATO_EXTRA_1 " +
                ",Cpe.DATO_EXTRA_2 " +
                ",Cpe.DATO_EXTRA_3" +
                ",Cpe.DATO_EXTRA_4" +
                ",Cpe.TXT_SUSTENTO" +
                ",Cpe.COD_TIP_FRMPGO ,Cpe.MNTO_CRDT_TTAL, Cpe.FLAG_NUM_INT ";
                
             // The "01" and "03" branches append identical text: guide addresses, transport data,
             // due date and detracción columns.
             if (tipocpe == "01")
            {
                sql = sql + " ,Cpe.GUIA_TXT_COD_UBIG, Cpe.GUIA_TXT_DMCL_FISC, Cpe.GUIA_TXT_URB, Cpe.GUIA_TXT_PROV, Cpe.GUIA_TXT_DPTO, Cpe.GUIA_TXT_DISTR, Cpe.GUIA_TXT_PAIS, " +
                " Cpe.GUIA_COD_UBIG_LLEGDA, Cpe.GUIA_TXT_DMCL_FISC_LLEGDA, Cpe.GUIA_TXT_URB_LLEGDA, Cpe.GUIA_TXT_PROV_LLEGDA, Cpe.GUIA_TXT_DPTO_LLEGDA, Cpe.GUIA_TXT_DISTR_LLEGDA, "+
                " Cpe.GUIA_TXT_PAIS_LLEGDA, Cpe.GUIA_TXT_PLACA_AUTO_TRNSP, Cpe.GUIA_TXT_CERT_AUTO_TRNSP, Cpe.GUIA_TXT_MARCA_AUTO_TRNSP, Cpe.GUIA_TXT_LIC_COND_TRNSP, "+
                " Cpe.GUIA_TXT_RUC_TRNSP, Cpe.GUIA_TXT_COD_OTR_TRNSP, Cpe.GUIA_TXT_RZN_SCL_TRNSP, Cpe.GUIA_TXT_COD_MOD_TRNSP, Cpe.GUIA_MNT_TOTAL_BRUTO, Cpe.GUIA_COD_UNID_MED, Cpe.FEC_VENCI, "+
                "  Cpe.MNT_TOT_DETRAC, Cpe.PERCENT_DETRAC, Cpe.DESCRIP_DETRAC, Cpe.NUM_CTA_BN, Cpe.TIP_DETRAC, Cpe.INFOS_DETRAC " +
                " FROM tbl_cpe_cabecera as Cpe inner join tbl_cliente as cli on Cpe.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where Cpe.NUM_CPE = " + pnumcpe;

            }
            // `pnumcpe` goes in without quotes, so it must be bare numeric text such as "1532";
            // anything else changes or breaks the WHERE clause.
            if (tipocpe == "03")
            {
                sql = sql + " ,Cpe.GUIA_TXT_COD_UBIG, Cpe.GUIA_TXT_DMCL_FISC, Cpe.GUIA_TXT_URB, Cpe.GUIA_TXT_PROV, Cpe.GUIA_TXT_DPTO, Cpe.GUIA_TXT_DISTR, Cpe.GUIA_TXT_PAIS, " +
                " Cpe.GUIA_COD_UBIG_LLEGDA, Cpe.GUIA_TXT_DMCL_FISC_LLEGDA, Cpe.GUIA_TXT_URB_LLEGDA, Cpe.GUIA_TXT_PROV_LLEGDA, Cpe.GUIA_TXT_DPTO_LLEGDA, Cpe.GUIA_TXT_DISTR_LLEGDA, " +
                " Cpe.GUIA_TXT_PAIS_LLEGDA, Cpe.GUIA_TXT_PLACA_AUTO_TRNSP, Cpe.GUIA_TXT_CERT_AUTO_TRNSP, Cpe.GUIA_TXT_MARCA_AUTO_TRNSP, Cpe.GUIA_TXT_LIC_COND_TRNSP, " +
                " Cpe.GUIA_TXT_RUC_TRNSP, Cpe.GUIA_TXT_COD_OTR_TRNSP, Cpe.GUIA_TXT_RZN_SCL_TRNSP, Cpe.GUIA_TXT_COD_MOD_TRNSP, Cpe.GUIA_MNT_TOTAL_BRUTO, Cpe.GUIA_COD_UNID_MED, Cpe.FEC_VENCI, "+
                "  Cpe.MNT_TOT_DETRAC, Cpe.PERCENT_DETRAC, Cpe.DESCRIP_DETRAC, Cpe.NUM_CTA_BN, Cpe.TIP_DETRAC, Cpe.INFOS_DETRAC " +
                " FROM tbl_cpe_cabecera as Cpe inner join tbl_cliente as cli on Cpe.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where Cpe.NUM_CPE = " + pnumcpe;
            }
            // For type "07" the extra columns are the referenced-document fields
            // (`COD_TIP_NC_ND_REF`, serie, fecha, correlativo, code), a subset of the guide
            // fields, and the detracción columns.
            if (tipocpe == "07")
            {
                sql = sql + " ,Cpe.COD_TIP_NC_ND_REF ,Cpe.TXT_SERIE_REF, Cpe.FEC_EMIS_REF ,Cpe.TXT_CORRELATIVO_CPE_REF, Cpe.COD_CPE_REF, " +
                " Cpe.GUIA_TXT_DMCL_FISC, Cpe.GUIA_TXT_DMCL_FISC_LLEGDA, Cpe.GUIA_TXT_RZN_SCL_TRNSP, " +
                " Cpe.GUIA_TXT_MARCA_AUTO_TRNSP, "+
                "  Cpe.MNT_TOT_DETRAC, Cpe.PERCENT_DETRAC, Cpe.DESCRIP_DETRAC, Cpe.NUM_CTA_BN, Cpe.TIP_DETRAC, Cpe.INFOS_DETRAC, Cpe.COD_TIP_FRMPGO, Cpe.MNTO_CRDT_TTAL " +
                " FROM tbl_cpe_cabecera as Cpe inner join tbl_cliente as cli on Cpe.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where Cpe.NUM_CPE = " + pnumcpe;
            }
            // Type "08" adds the same reference and detracción columns as "07", plus
            // `TXT_DMCL_FISC_RECEP`. It does not add `COD_TIP_FRMPGO` or `MNTO_CRDT_TTAL` again.
            if (tipocpe == "08")
            {
                sql = sql + ", Cpe.TXT_DMCL_FISC_RECEP,Cpe.COD_TIP_NC_ND_REF ,Cpe.TXT_SERIE_REF, Cpe.FEC_EMIS_REF ,Cpe.TXT_CORRELATIVO_CPE_REF, Cpe.COD_CPE_REF, " +
                    " Cpe.GUIA_TXT_DMCL_FISC, Cpe.GUIA_TXT_DMCL_FISC_LLEGDA, Cpe.GUIA_TXT_RZN_SCL_TRNSP, " +
                " Cpe.GUIA_TXT_MARCA_AUTO_TRNSP, "+
                "  Cpe.MNT_TOT_DETRAC, Cpe.PERCENT_DETRAC, Cpe.DESCRIP_DETRAC, Cpe.NUM_CTA_BN, Cpe.TIP_DETRAC, Cpe.INFOS_DETRAC" +
                " FROM tbl_cpe_cabecera as Cpe "+
                " inner join tbl_cliente as cli on Cpe.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where Cpe.NUM_CPE = " + pnumcpe;
            }
            // For any other type code the returned string is only a column list. Every accepted
            // branch ends with the same join and the filter on `NUM_CPE`.
            return sql;
        }

        /// <summary>
        /// Reads every detail line stored under the header number, with `IMPORTE_TOTAL_ITEM`
        /// aliased as `SUBTOTAL`. No ORDER BY is given, so line order is whatever the database
        /// returns, and `NUM_LIN_ITEM` is included for callers that need sequence.
        /// </summary>
        public string querysDetCabecera(string pnumcpe)
        {
            return "select cpedet.NUM_LIN_ITEM,cpedet.COD_UNID_ITEM,cpedet.CANT_UNID_ITEM,cpedet.VAL_VTA_ITEM,cpedet.COD_TIP_AFECT_IGV_ITEM,cpedet.PRC_VTA_UNIT_ITEM," +
                "cpedet.MNT_DSCTO_ITEM,cpedet.MNT_IGV_ITEM,cpedet.COD_TIP_SIST_ISC,cpedet.MNT_ISC_ITEM,cpedet.PORCENTAJE_ISC,cpedet.TXT_DESCR_ITEM,cpedet.VAL_UNIT_ICBPER,cpedet.CANT_ICBPER_ITEM" +
                ",cpedet.MNT_ICBPER_ITEM,cpedet.DATO_EXTRA_1,cpedet.DATO_EXTRA_2,cpedet.COD_PROD_SUNAT" +
                ",cpedet.COD_ITEM ,cpedet.VAL_UNIT_ITEM, cpedet.IMPORTE_TOTAL_ITEM as SUBTOTAL " +
                " from tbl_cpe_det_cabecera as cpedet where cpedet.NUM_CPE = " + pnumcpe;
        }

        /// <summary>
        /// Returns the credit instalments (number, amount, date) tied to one header. Zero rows
        /// means the document has no instalments.
        /// </summary>
        public string querysCreditoCuota(string pnumcpe)
        {
            return "select cpecc.NUM_CPE,cpecc.NUM_CUOTA,cpecc.MNT_CRDT_CTA,cpecc.FCHA_CTA" +
                " from tbl_credito_cuota as cpecc where cpecc.NUM_CPE = " + pnumcpe;
        }

        /// <summary>
        /// Lists the advance payments linked to a header by `NUM_CPE`. Each row carries its series,
        /// correlative, IGV affectation code, relation code and amount.
        /// </summary>
        public string querysAnticipos(string pnumcpe)
        {
            return "select cpeant.TXT_SERIE,cpeant.TXT_CORRELATIVO,cpeant.COD_AFECTAC_IGV,cpeant.COD_REL_ATRI,cpeant.MONTO " +
                " from tbl_anticipo as cpeant where cpeant.NUM_CPE = " + pnumcpe;
        }

        /// <summary>
        /// Lists withholding rows (code, factor, base, amount) for a header. The alias `cpeant` is
        /// reused from the advances query and has no other meaning here.
        /// </summary>
        public string querysRetencion(string pnumcpe)
        {
            return "select cpeant.RETENCION_CODIGO,cpeant.RETENCION_FACTOR,cpeant.RETENCION_BASE,cpeant.RETENCION_MONTO " +
                " from tbl_retenciones as cpeant where cpeant.NUM_CPE = " + pnumcpe;
        }

        /// <summary>
        /// Reads detail lines from the intermediate table. The key is `NUM_CPE_INTERMEDIA` together
        /// with the issuer's client code, so the same intermediate number under two clients returns
        /// only the caller's rows.
        /// </summary>
        public string querysDetCabecera_Intermedia(string tipocpe, string pnumcpe, string codCli)
        {
            string sqlintermedia = "";
            // This column list omits the ICBPER columns and `COD_PROD_SUNAT` that
            // `querysDetCabecera` selects, so callers of this method cannot read them.
            sqlintermedia = "select cpedet.NUM_LIN_ITEM,cpedet.COD_UNID_ITEM,cpedet.CANT_UNID_ITEM,cpedet.VAL_VTA_ITEM,cpedet.COD_TIP_AFECT_IGV_ITEM,cpedet.PRC_VTA_UNIT_ITEM," +
                "cpedet.MNT_DSCTO_ITEM,cpedet.MNT_IGV_ITEM,cpedet.COD_TIP_SIST_ISC,cpedet.MNT_ISC_ITEM,cpedet.PORCENTAJE_ISC,cpedet.TXT_DESCR_ITEM" +
                ",cpedet.DATO_EXTRA_1,cpedet.DATO_EXTRA_2" +
                ",cpedet.COD_ITEM ,cpedet.VAL_UNIT_ITEM, cpedet.IMPORTE_TOTAL_ITEM as SUBTOTAL ";
            // The four branches differ only in the case of FROM, which SQL ignores, so types "01",
            // "03", "07" and "08" give the same query. Any other type returns a column list with
            // no FROM.
            if (tipocpe == "01")
                sqlintermedia = sqlintermedia + " from tbl_cpe_det_cabecera_inter as cpedet where cpedet.NUM_CPE_INTERMEDIA = " + pnumcpe + " AND cpedet.COD_CLIENTE_EMIS = '" + codCli + "'";
            if (tipocpe == "03")
                sqlintermedia = sqlintermedia + " FROM tbl_cpe_det_cabecera_inter as cpedet where cpedet.NUM_CPE_INTERMEDIA = " + pnumcpe + " AND cpedet.COD_CLIENTE_EMIS = '" + codCli + "'";
            if (tipocpe == "07")
                sqlintermedia = sqlintermedia + " FROM tbl_cpe_det_cabecera_inter as cpedet where cpedet.NUM_CPE_INTERMEDIA = " + pnumcpe + " AND cpedet.COD_CLIENTE_EMIS = '" + codCli + "'";
            if (tipocpe == "08")
                sqlintermedia = sqlintermedia + " FROM tbl_cpe_det_cabecera_inter as cpedet where cpedet.NUM_CPE_INTERMEDIA = " + pnumcpe + " AND cpedet.COD_CLIENTE_EMIS = '" + codCli + "'";
            return sqlintermedia;
        }

        public string querysIdCabecera()
        {
            return "select cpe.NUM_CPE FROM tbl_cpe_cabecera as cpe where cpe.COD_CLIENTE_EMIS = @cliente and cpe.TXT_SERIE = @serie AND cpe.TXT_CORRELATIVO= @correlativo + 0 AND cpe.COD_TIP_CPE= @tipocpe + 0 AND cpe.COD_IDEN_CB <> 'C'";
        }

        /// <summary>
        /// Lists one client's parameter values with the issuer RUC repeated on each row, ordered by
        /// `COD_PARAMETRO`. The inner join to `tbl_parametros` keeps only codes defined there.
        /// `pcodCliente` is unquoted and must be numeric text.
        /// </summary>
        public string queryObtenerParametros(string pcodCliente)
        {
            string sql = "select  A.COD_PARAMETRO,A.TXT_NOMBRE, A.TXT_VALOR_PARAMETRO , C.NUM_RUC_EMIS " +
                "from tbl_cliente_parametros as A " +
                "inner join tbl_parametros B on A.COD_PARAMETRO = B.COD_PARAMETRO " +
                "inner Join tbl_cliente C on A.NUM_COD_CLIENTE = C.NUM_COD_CLIENTE " +
                "where C.NUM_COD_CLIENTE = " + pcodCliente + " order by A.COD_PARAMETRO;";
            return sql;
        }

        //Se usará para Intermedia 
        public string queryObtenerParametros_Intermedia(string pcodCliente)
        {
            // Same shape as `queryObtenerParametros`, but over the three `_inter` tables, and with
            // the client code quoted, so non-numeric codes are accepted.
            string sql = "select  A.COD_PARAMETRO,A.TXT_NOMBRE, A.TXT_VALOR_PARAMETRO , C.NUM_RUC_EMIS " +
                "from tbl_cliente_parametros_inter as A " +
                "inner join tbl_parametros_inter B on A.COD_PARAMETRO = B.COD_PARAMETRO " +
                "inner Join tbl_cliente_inter C on A.NUM_COD_CLIENTE = C.NUM_COD_CLIENTE " +
                "where C.NUM_COD_CLIENTE = '" + pcodCliente + "' order by A.COD_PARAMETRO; ";
            return sql;
        }

        /// <summary>
        /// Inserts a daily-summary header with fixed states '02' and '101' and `now()` as
        /// `FEC_RECP_DOC2`. It then runs `SELECT LAST_INSERT_ID()` in the same batch, so executing
        /// it as a scalar returns the new `NUM_CPE_RESUMEN`. `cliente` is unquoted.
        /// </summary>
        public static string queryInserCabeceraResumen(string FEC_EMIS, string cliente, string correlativoresumen, string fechaemisionbolafectadas)
        {
            string objquery = "insert into tbl_cpe_cabecera_resumen_diario (COD_ESTADO_DOC, COD_ESTADO_SUNAT,COD_CLIENTE_EMIS,FEC_EMIS,FEC_RECP_DOC2, " +
                "TXT_CORRELATIVO_RESUMEN,FEC_BOL_RESUM_AFEC)" +
                "values('02', '101', " + cliente + ", '" + FEC_EMIS + "', now(), '" + correlativoresumen + "', '" + fechaemisionbolafectadas + "'); SELECT LAST_INSERT_ID();";
            return objquery;
        }

        /// <summary>
        /// Counts the daily summaries a client already has on a date. `date(FEC_EMIS)` drops the
        /// time part, so `FEC_EMIS` must be passed as a 'yyyy-MM-dd' style date string.
        /// </summary>
        public static string queryObternerCorrelativoCabeceraResumen(string FEC_EMIS, string cliente)
        {
            string objquery = "SELECT count(*) AS contar " +
                " FROM tbl_cpe_cabecera_resumen_diario where COD_CLIENTE_EMIS= '" + cliente + "' " +
                "AND date(FEC_EMIS) = '" + FEC_EMIS + "';";
            return objquery;
        }

        /// <summary>
        /// Reads the attempt counter of one header. Both values are quoted here, while the update
        /// methods pass `NUM_CPE` bare; MySQL compares either way.
        /// </summary>
        public static string queryObternerNumIntentosCabecera(string numCpe, string cliente)
        {
            string objquery = "SELECT FLAG_NUM_INT as numIntentos " +
                " FROM tbl_cpe_cabecera where COD_CLIENTE_EMIS= '" + cliente + "' AND NUM_CPE = '" + numCpe + "';";
            return objquery;
        }

        /// <summary>
        /// Returns the highest cancellation correlative used by a client on a date. The cast to
        /// unsigned makes "10" rank above "9", which text order would not. With no matching rows,
        /// MAX gives NULL, which the caller must handle.
        /// </summary>
        public string queryObtenerCorrelativoComBaja(string num_cpe, string FEC_GENER_BAJA, string codCli)
        {
            string sql = "select max(cast(TXT_CORRELATIVO_BAJA as unsigned)) as cuenta " +
            " from tbl_cpe_cabecera where date(FEC_GENER_BAJA) = '" + FEC_GENER_BAJA + "' " +
            " AND COD_CLIENTE_EMIS = '" + codCli + "'; ";
            return sql;
        }


        /// <summary>
        /// Selects up to 300 headers still in states '02'/'101' whose `FLAG_NUM_INT` is at most the
        /// client's parameter '020'. With a limit of 3, counters 0 to 3 qualify and 4 does not. If
        /// the client has no '020' row, the subquery is NULL and nothing is returned.
        /// </summary>
        public string ObtenerReintentosEnvio(string cliente)
        {
            // Rows marked `COD_IDEN_CB = 'C'` or `COD_IDEN_RD = 'RC'` are left out. The ORDER BY
            // (date, type, series, correlative) decides which 300 rows come back when more are
            // pending.
            string consulta = "select cab.NUM_CPE, cab.COD_TIP_CPE from tbl_cpe_cabecera as cab inner join tbl_cliente as cli "+
                " on cab.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where cab.COD_ESTADO_DOC = '02' and cab.COD_ESTADO_SUNAT = '101' "+
                " and cast(cab.FLAG_NUM_INT as unsigned) <= "+
                " (select cast(TXT_VALOR_PARAMETRO as unsigned) as valor_parametro from "+
                " tbl_cliente_parametros cliparam inner join tbl_cliente cl ON cliparam.NUM_COD_CLIENTE = cl.NUM_COD_CLIENTE where cliparam.COD_PARAMETRO = '020' "+
                " and cliparam.NUM_COD_CLIENTE = '" + cliente + "' ) and cab.COD_CLIENTE_EMIS = '" + cliente + "' and cab.COD_IDEN_CB <> 'C'" +
                " and cab.COD_IDEN_RD <> 'RC' ORDER BY cab.FEC_EMIS Asc, cab.COD_TIP_CPE Asc, cab.TXT_SERIE Asc, cab.TXT_CORRELATIVO Asc LIMIT 300; ";
            return consulta;
        }

        /// <summary>
        /// Pending dispatch guides for a client, in the same state and order as
        /// `ObtenerReintentosEnvio`. This query applies no attempt limit and no `COD_IDEN_CB`
        /// filter.
        /// </summary>
        public string ObtenerReintentosEnvioGuiaRemision(string cliente)
        {
            string consulta = "select cab.NUM_CPE, cab.COD_TIP_CPE from tbl_cpe_cabecera_guia_remision as cab inner join tbl_cliente as cli " +
                " on cab.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where cab.COD_ESTADO_DOC = '02' and cab.COD_ESTADO_SUNAT = '101' " +
                " and cab.COD_CLIENTE_EMIS = '" + cliente + "' ORDER BY cab.FEC_EMIS Asc, cab.COD_TIP_CPE Asc, cab.TXT_SERIE Asc, cab.TXT_CORRELATIVO Asc LIMIT 300; ";
            return consulta;
        }


        /// <summary>
        /// Same attempt limit as `ObtenerReintentosEnvio`, but it keeps only rows marked
        /// `COD_IDEN_CB = 'C'` whose series matches 'B___': four characters starting with B, since
        /// each underscore matches exactly one character.
        /// </summary>
        public string ObtenerCbResumenes(string cliente)
        {
            string consulta = "select cab.NUM_CPE, cab.COD_TIP_CPE from tbl_cpe_cabecera as cab inner join tbl_cliente as cli " +
                " on cab.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where cab.COD_ESTADO_DOC = '02' and cab.COD_ESTADO_SUNAT = '101' " +
                " and cast(cab.FLAG_NUM_INT as unsigned) <= " +
                " (select cast(TXT_VALOR_PARAMETRO as unsigned) as valor_parametro from " +
                " tbl_cliente_parametros cliparam inner join tbl_cliente cl ON cliparam.NUM_COD_CLIENTE = cl.NUM_COD_CLIENTE where cliparam.COD_PARAMETRO = '020' " +
                " and cliparam.NUM_COD_CLIENTE = '" + cliente + "' ) and cab.COD_CLIENTE_EMIS = '" + cliente + "' " +
                " and cab.COD_IDEN_CB = 'C' and cab.TXT_SERIE like 'B___' ORDER BY cab.FEC_EMIS Asc, cab.COD_TIP_CPE Asc, cab.TXT_SERIE Asc, cab.TXT_CORRELATIVO Asc LIMIT 300; ";
            return consulta;
        }


        /// <summary>
        /// Pending withholding documents under the same parameter '020' attempt limit. This table
        /// has no `COD_IDEN_CB`/`COD_IDEN_RD` filter, and the ORDER BY leaves out the type column.
        /// </summary>
        public string ObtenerReintentosRETEnvio(string cliente)
        {
            string consulta = "select cab.NUM_CPE, cab.COD_TIP_CPE from tbl_cpe_cabecera_retencion as cab inner join tbl_cliente as cli "+
                " on cab.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where cab.COD_ESTADO_DOC = '02' and cab.COD_ESTADO_SUNAT = '101' "+
                " and cast(cab.FLAG_NUM_INT as unsigned) <= "+
                " (select cast(TXT_VALOR_PARAMETRO as unsigned) as valor_parametro from "+
                " tbl_cliente_parametros cliparam inner join tbl_cliente cl ON cliparam.NUM_COD_CLIENTE = cl.NUM_COD_CLIENTE where cliparam.COD_PARAMETRO = '020' "+
                " and cliparam.NUM_COD_CLIENTE = '" + cliente + "' ) and cab.COD_CLIENTE_EMIS = '" + cliente + "' ORDER BY cab.FEC_EMIS Asc, cab.TXT_SERIE Asc, cab.TXT_CORRELATIVO Asc LIMIT 300; ";
            return consulta;
        }

        /// <summary>
        /// Increments the attempt counter and stamps `FECHA_ENVIO_SUNAT` in one statement. The cast
        /// treats the stored text as a number, so '3' becomes 4. That count is what the retry
        /// selects compare with parameter '020'.
        /// </summary>
        public string Actualizar_Numero_intentos(string pnumcpe)
        {
            return "UPDATE tbl_cpe_cabecera SET FLAG_NUM_INT = cast(FLAG_NUM_INT as unsigned) + 1 , FECHA_ENVIO_SUNAT = NOW() WHERE NUM_CPE = " + pnumcpe;
        }

        /// <summary>
        /// Withholding version of the attempt increment. It also matches `COD_CLIENTE_EMIS`,
        /// because `NUM_CPE` alone is not used as the key for that table in this class.
        /// </summary>
        public string Actualizar_Numero_intentosRET(string pnumcpe, string cliente)
        {
            return "UPDATE tbl_cpe_cabecera_retencion SET FLAG_NUM_INT = cast(FLAG_NUM_INT as unsigned) + 1 , FECHA_ENVIO_SUNAT = NOW() WHERE NUM_CPE = " + pnumcpe + " and COD_CLIENTE_EMIS = '" + cliente + "' ";
        }

        /// <summary>
        /// Increments attempts only for a header that matches type, client, `COD_IDEN_CB = 'C'` and
        /// number together. A mismatch in any of these updates zero rows.
        /// </summary>
        public string Actualizar_Numero_IntentosBaja(string TipoCpe, string cliente, string numCpe)
        {
            return "UPDATE tbl_cpe_cabecera SET FLAG_NUM_INT = cast(FLAG_NUM_INT as unsigned) + 1 , FECHA_ENVIO_SUNAT = NOW() WHERE COD_TIP_CPE = '" + TipoCpe + "' and COD_CLIENTE_EMIS = '" + cliente + "' and COD_IDEN_CB = 'C' and NUM_CPE = " + numCpe + ";";
        }

        /// <summary>
        /// Parameterised insert for a new issuer. UBL version '2.0', structure '1.0' and NIF type
        /// '6' are written as literals rather than taken from the caller.
        /// </summary>
        public string ObjQueryInsertarCliente()
        {
            return "INSERT INTO tbl_cliente (tbl_cliente.NUM_RUC_EMIS, tbl_cliente.NOM_RZN_SOC_EMIS, tbl_cliente.TXT_VERS_UBL, tbl_cliente.TXT_VERS_ESTRUCT_UBL, tbl_cliente.COD_TIP_NIF_EMIS, "+
            "tbl_cliente.TXT_DMCL_FISC_EMIS, tbl_cliente.TXT_URB_EMIS, tbl_cliente.TXT_DPTO_EMIS, tbl_cliente.TXT_PROV_EMIS, tbl_cliente.TXT_DISTR_EMIS, tbl_cliente.COD_UBI_EMIS) "+
            " values(@numruc, @nom_rzn_social, '2.0', '1.0', '6', @txt_dom_fis_emis, @txt_urb_emis, @txt_dpto_emis, @txt_prov_emis, @txt_distr_emis, @cod_ubi_emis); ";
        }

        public string ObjUpdate_Cliente()
        {
            return "UPDATE tbl_cliente SET tbl_cliente.NOM_RZN_SOC_EMIS  = @nom_rzn_social " +
            ",tbl_cliente.TXT_DMCL_FISC_EMIS = @txt_dom_fis_emis " +
            ",tbl_cliente.TXT_VERS_UBL = '2.0' ,tbl_cliente.TXT_VERS_ESTRUCT_UBL = '1.0' ,tbl_cliente.COD_TIP_NIF_EMIS = '6' " +
            ",tbl_cliente.TXT_URB_EMIS = @txt_urb_emis " +
            ",tbl_cliente.TXT_DPTO_EMIS = @txt_dpto_emis " +
            ",tbl_cliente.TXT_PROV_EMIS = @txt_prov_emis " +
            ",tbl_cliente.TXT_DISTR_EMIS = @txt_distr_emis " +
            ",tbl_cliente.COD_UBI_EMIS = @cod_ubi_emis " +
            ",tbl_cliente.TXT_RESOLUCION_SUNAT = @resolucion " +
            "WHERE tbl_cliente.NUM_RUC_EMIS = @numruc ";
        }

        /// <summary>
        /// Reads an issuer by RUC. An unknown RUC gives zero rows, which callers can use to decide
        /// between `ObjQueryInsertarCliente` and `ObjUpdate_Cliente`.
        /// </summary>
        public string ObjConsulta_Cliente(string numruc)
        {
            return "SELECT cli.NUM_RUC_EMIS ,cli.NOM_RZN_SOC_EMIS ,cli.TXT_VERS_UBL ,cli.TXT_VERS_ESTRUCT_UBL ,cli.COD_TIP_NIF_EMIS  ,cli.COD_UBI_EMIS  ," +
            "cli.TXT_DMCL_FISC_EMIS  ,cli.TXT_URB_EMIS  ,cli.TXT_PROV_EMIS  ,cli.TXT_DPTO_EMIS  ,cli.TXT_DISTR_EMIS  " +
            " from tbl_cliente as cli where cli.NUM_RUC_EMIS = '" + numruc + "'";
        }

        /// <summary>
        /// Loads issuer data by internal client code. The literal '6' and the stored
        /// `cli.COD_TIP_NIF_EMIS` both come back under the name `COD_TIP_NIF_EMIS`, so a by-name
        /// read gets one of the two.
        /// </summary>
        public static string ConsultaDatosCabCliente(string codCliente)
        {
            return "SELECT cli.NUM_RUC_EMIS ,cli.NOM_RZN_SOC_EMIS ,'6' as COD_TIP_NIF_EMIS" +
            ",cli.TXT_VERS_UBL ,cli.TXT_VERS_ESTRUCT_UBL ,cli.COD_TIP_NIF_EMIS  ,cli.COD_UBI_EMIS  ," +
            "cli.TXT_DMCL_FISC_EMIS  ,cli.TXT_URB_EMIS  ,cli.TXT_PROV_EMIS  ,cli.TXT_DPTO_EMIS  ,cli.TXT_RESOLUCION_SUNAT  ,cli.TXT_DISTR_EMIS  " +
            " from tbl_cliente as cli where cli.NUM_COD_CLIENTE = '" + codCliente + "'";
        }

        /// <summary>
        /// Sets eight parameter rows in one statement, each mapped by its code to one bound value.
        /// The CASE has no ELSE, so the IN list in the WHERE is what keeps rows with other codes
        /// from being set to NULL.
        /// </summary>
        public string ObjUpdate_Sunat()
        {
            return "update tbl_cliente_parametros set TXT_VALOR_PARAMETRO = case COD_PARAMETRO when '004' then @wsUser when '005' then @wsPass when '007' " +
                " then @vCorreo when '008' then @vContra when '009' then @vSMTP when '010' " +
                " then @vPuerto when '024' then @vSSL when '025' then @vCorreo_Contribuyente end " +
                " where COD_PARAMETRO in ('004','005','007','008','009','010','024','025') and NUM_COD_CLIENTE = @cod_cli; ";
        }

        /// <summary>
        /// Same CASE pattern for fourteen codes ('001', '006', '011' to '022'). Any code added to
        /// the CASE must also be added to the IN list, or its row is not updated.
        /// </summary>
        public string ObjUpdateParam_Logo_DiasEnvio_Sunat()
        {
            return "update tbl_cliente_parametros set TXT_VALOR_PARAMETRO = case COD_PARAMETRO when '001' then @wsNomService " +
                " when '006' then @vFlagdiasResumen when '011' then @vRutaTemporal " +
                " when '012' then @vRutaPlantilla when '013' then @vTemplateFirmado " +
                " when '014' then @vPassCertificado when '015' then @vNomCertificado " +
                " when '016' then @vFlagdiasBaja when '017' then @vFlagdiasFact_Boleta " +
                " when '018' then @vRutaPDF when '019' then @vLogo when '020' then @vnumintentos " +
                " when '021' then @vflagmanual when '022' then @vflagHomologacion " +
                " end where COD_PARAMETRO in ('001','006','011','012','013','014','015','016','017','018','019','020','021','022') and NUM_COD_CLIENTE = @cod_cli; ";
        }

        /// <summary>
        /// Like `queryObtenerParametros`, but with no join to the parameter catalogue, so every
        /// stored row for the client appears, and the client code is quoted.
        /// </summary>
        public string ObtenerClienteParametro(string pcodCliente)
        {
            return "select  A.COD_PARAMETRO,A.TXT_VALOR_PARAMETRO , A.TXT_NOMBRE, C.NUM_RUC_EMIS " +
                "from TBL_CLIENTE_PARAMETROS as A " +
                "inner Join tbl_cliente C on A.NUM_COD_CLIENTE = C.NUM_COD_CLIENTE " +
                "where C.NUM_COD_CLIENTE = '" + pcodCliente + "' order by A.COD_PARAMETRO";
        }

        /// <summary>
        /// Returns parameters '001', '004', '005' and '007' to '010' for the client with this RUC.
        /// One row per code; the code column itself is not selected.
        /// </summary>
        public string ConsultarDatosSunat(string numruc)
        {
            return "select a.NUM_COD_CLIENTE, b.NUM_RUC_EMIS, a.TXT_VALOR_PARAMETRO from tbl_cliente_parametros a "+
                "inner join tbl_cliente b ON a.NUM_COD_CLIENTE = b.NUM_COD_CLIENTE where a.COD_PARAMETRO in ('001','004','005','007','008','009','010') "+
                "and b.NUM_RUC_EMIS = '" + numruc + "'; ";
        }

        // CORREO DEL CLIENTE
        public string queryObtieneCorreoCliente(string num_iden_recp)
        {
            // Reads the buyer e-mail from headers by buyer identity. One row comes back per
            // matching header, so a repeat buyer yields several rows.
            return "select NUM_IDEN_RECP, TXT_CORREO_ADQUIRIENTE from tbl_cpe_cabecera where NUM_IDEN_RECP = '" + num_iden_recp + "'; ";
        }

        /// <summary>
        /// Marks the mail flag as '1'. Type "20" goes to the withholding table and every other type
        /// to the main header table; both are keyed by number and client.
        /// </summary>
        public string ActualizarEstadoCorreo(string numcpe, string codCpe, string codCli)
        {
            string consulta = "";
            if (codCpe == "20")
            {
                consulta = "update tbl_cpe_cabecera_retencion set FLAG_CORREO = '1' where NUM_CPE = " + numcpe + " and COD_CLIENTE_EMIS = '" + codCli + "'";
            }
            else
            {
                consulta = "update tbl_cpe_cabecera set FLAG_CORREO = '1' where NUM_CPE = " + numcpe + " and COD_CLIENTE_EMIS = '" + codCli + "'";
            }
            return consulta;
        }


        /// <summary>
        /// Lists a client's headers in document state '01' or '05', with a SUNAT state in
        /// ('102','101','105') and `TXT_RESP = '2'`, excluding `COD_IDEN_RD = 'RC'`. It returns
        /// `FK_NUM_CPE_INTERMEDIA`, the key that `ObjUpdateTXTRESP` updates by.
        /// </summary>
        public string ObjConsultaEstado_SUNAT(string codCli)
        {
            return "select FK_NUM_CPE_INTERMEDIA, COD_TIP_CPE, FECHA_ENVIO_SUNAT, TICKET_ID_RECEP_SUNAT, FECHA_RECP_SUNAT, FEC_GENE_DOC_SUNAT, COD_RPTA_ENVIO_SUNAT" +
            ", COD_ESTADO_SUNAT, COD_ESTADO_DOC,FLAG_NUM_INT,FLAG_CORREO, FEC_RECP_DOC2, COD_CLIENTE_EMIS, TXT_RESP " +
            "from tbl_cpe_cabecera WHERE COD_ESTADO_DOC in ('01','05') and COD_ESTADO_SUNAT IN ('102','101','105') and " +
            "TXT_RESP = '2' and COD_IDEN_RD <> 'RC' and COD_CLIENTE_EMIS = '" + codCli + "'; ";
        }

        /// <summary>
        /// Returns at most 10 headers still at '02'/'101' with `TXT_RESP = '0'`. There is no ORDER
        /// BY, so which 10 come back is up to the database.
        /// </summary>
        public string ObjConsultaEstado_CpesEnvioSunat(string codCli)
        {
            return "select FK_NUM_CPE_INTERMEDIA, COD_ESTADO_SUNAT, COD_ESTADO_DOC, COD_CLIENTE_EMIS from tbl_cpe_cabecera " +
                "WHERE COD_ESTADO_DOC = '02' and COD_ESTADO_SUNAT = '101' and TXT_RESP = '0' and COD_IDEN_RD <> 'RC' and COD_CLIENTE_EMIS = '" + codCli + "' limit 10; ";
        }

        /// <summary>
        /// Sets only `COD_ESTADO_DOC`, and `objActualizarEstadoSunat` sets only `COD_ESTADO_SUNAT`.
        /// Both match on the bare `NUM_CPE`, with no client filter.
        /// </summary>
        public string objActualizarEstadoDocumento(string codigoestado, string numcpe)
        {
            string updateestadodocumento = "UPDATE tbl_cpe_cabecera SET COD_ESTADO_DOC='" + codigoestado + "' WHERE NUM_CPE = " + numcpe + ";";
            return updateestadodocumento;
        }

        public string objActualizarEstadoSunat(string codigoestado, string numcpe)
        {
            string updateestadosunat = "UPDATE tbl_cpe_cabecera SET COD_ESTADO_SUNAT='" + codigoestado + "' WHERE NUM_CPE = " + numcpe + ";";
            return updateestadosunat;
        }

        /// <summary>
        /// Moves a withholding header to states '01'/'102' by number alone. `NUM_CPE` is quoted
        /// here, unlike in the other retention updates.
        /// </summary>
        public string objActualizarEstadoDocumentoRET(string numcpe)
        {
            string updateestadosunat = "UPDATE tbl_cpe_cabecera_retencion SET COD_ESTADO_DOC = '01', COD_ESTADO_SUNAT = '102' WHERE NUM_CPE='" + numcpe + "' ;";
            return updateestadosunat;
        }


        /// <summary>
        /// Builds the `TXT_RESP` update from type and document state. For "01", "03", "07" or "08"
        /// with state "01" it sets '3'; for "03", "07" or "08" with state "05" it sets '2'.
        /// </summary>
        public string ObjUpdateTXTRESP(string tipoCpe, string cod_est_doc, string numcpe, string codCli)
        {
            string consulta = "Update tbl_cpe_cabecera ";
            string where = "";
            string CONSULTAFINAL = "";

            if (tipoCpe == "01" && cod_est_doc == "01")
            {
                consulta = consulta + "set TXT_RESP = '3' ";
            }
            if (tipoCpe == "03" && cod_est_doc == "01")
            {
                consulta = consulta + "set TXT_RESP = '3' ";
            }
            if (tipoCpe == "07" && cod_est_doc == "01")
            {
                consulta = consulta + "set TXT_RESP = '3' ";
            }
            if (tipoCpe == "08" && cod_est_doc == "01")
            {
                consulta = consulta + "set TXT_RESP = '3' ";
            }
            // No branch covers type "01" with state "05" or any other pair. The string then has no
            // SET clause, so callers must pass one of the seven pairs above.
            if (tipoCpe == "03" && cod_est_doc == "05")
            {
                consulta = consulta + "set TXT_RESP = '2' ";
            }
            if (tipoCpe == "07" && cod_est_doc == "05")
            {
                consulta = consulta + "set TXT_RESP = '2' ";
            }
            if (tipoCpe == "08" && cod_est_doc == "05")
            {
                consulta = consulta + "set TXT_RESP = '2' ";
            }

            where = where + "FK_NUM_CPE_INTERMEDIA = " + numcpe + " and COD_CLIENTE_EMIS = '" + codCli + "' ; ";

            // `where` was filled just before, so this test always passes and the statement always
            // gets its WHERE on `FK_NUM_CPE_INTERMEDIA` and client.
            if (where.Length > 0)
            {
                CONSULTAFINAL = consulta + " where " + where;
            }
            return CONSULTAFINAL;
        }

        /// <summary>
        /// Records an accepted response on a header in one statement: states '01'/'102', `TXT_RESP`
        /// '2' and the reception date, generation date and response code. The dates are inserted as
        /// quoted text, so they must already be in a format MySQL accepts.
        /// </summary>
        public string ActualizarDeclaracionBoletas_NC_ND(string numcpeboletaafectada, string fecha_recp, string fecha_gen_doc, string cod_rpta)
        {
            string consulta = "";
            consulta = "update tbl_cpe_cabecera set COD_ESTADO_DOC = '01', COD_ESTADO_SUNAT = '102',  TXT_RESP = '2' " +
            " , FECHA_RECP_SUNAT = '" + fecha_recp + "', FEC_GENE_DOC_SUNAT = '" + fecha_gen_doc + "', COD_RPTA_ENVIO_SUNAT = '" + cod_rpta + "' " +
            " where NUM_CPE= " + numcpeboletaafectada + " ";
            return consulta;
        }

        /// <summary>
        /// Lists a client's daily summaries that already hold a ticket and are still at '02'/'101'.
        /// The filters sit in the ON clause, which for an inner join has the same effect as a
        /// WHERE.
        /// </summary>
        public string obj_querys_ConusltaTicketResum(string codcliente)
        {
            string consultaTicketsCBResumen = " select res.NUM_CPE_RESUMEN, res.TICKET_ID_RECEP_SUNAT " +
                " , cli.NUM_RUC_EMIS " +
                " , res.TXT_CORRELATIVO_RESUMEN " +
                " , res.FEC_EMIS, res.COD_ESTADO_DOC, res.COD_ESTADO_SUNAT, res.COD_CLIENTE_EMIS " +
                " from tbl_cpe_cabecera_resumen_diario as res " +
                " inner join tbl_cliente as cli " +
                " on res.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE " +
                " and res.COD_CLIENTE_EMIS = '" + codcliente + "' " +
                " and res.TICKET_ID_RECEP_SUNAT is not null " +
                " and res.COD_ESTADO_DOC = '02' " +
                " and res.COD_ESTADO_SUNAT= '101'";
            return consultaTicketsCBResumen;
        }

        /// <summary>
        /// Lists every header attached to a summary, in any state.
        /// </summary>
        public string obj_querys_ConsultaBoletasAfec_Resum(string numcpe)
        {
            string consultaBoletasAfectResumen = "select cab.NUM_RUC_EMIS, cab.NUM_CPE, cab.COD_TIP_CPE, cab.TXT_SERIE, " +
                " cab.TXT_CORRELATIVO, cab.FEC_EMIS, cab.COD_IDEN_CB, cab.MNT_TOT, cab.ESTAD_ITEM " +
                " from tbl_cpe_cabecera cab " +
                " where cab.NUM_CPE_RESUMEN = '" + numcpe + "' ";
            return consultaBoletasAfectResumen;
        }

        /// <summary>
        /// Same columns as `obj_querys_ConsultaBoletasAfec_Resum`, but restricted to headers still
        /// in '05'/'101', so rows already resolved drop out.
        /// </summary>
        public string obj_querys_ConsultaBoletasAfec_ResumCompleto(string numcpe)
        {
            string consultaBoletasAfectResumenCompleto = "select cab.NUM_CPE, cab.NUM_RUC_EMIS , cab.COD_TIP_CPE" +
                " , cab.TXT_SERIE , cab.TXT_CORRELATIVO" +
                " , cab.FEC_EMIS , cab.COD_IDEN_CB , cab.MNT_TOT , cab.ESTAD_ITEM " +
                " from tbl_cpe_cabecera cab  " +
                " where cab.NUM_CPE_RESUMEN = '" + numcpe + "' and cab.COD_ESTADO_DOC='05' and cab.COD_ESTADO_SUNAT = '101'";
            return consultaBoletasAfectResumenCompleto;
        }

        /// <summary>
        /// Reads the cancellation rows for one ticket within an inclusive `NUM_CPE` range. BETWEEN
        /// 40 AND 45 includes both 40 and 45. The bounds are the `NUM_CPE_MIN`/`NUM_CPE_MAX`
        /// columns from `objQuery_ConsultaTicket_Baja`.
        /// </summary>
        public string obj_querys_ConsultaTicketBaja(string codcliente, string num_cpe_min, string num_cpe_max, string ticket)
        {
            string consultaTicketsBaja = "select cab.NUM_CPE, cab.TICKET_ID_RECEP_SUNAT, cab.TXT_SERIE" +
                ", cab.TXT_CORRELATIVO,cli.NUM_RUC_EMIS " +
                ", cab.COD_IDEN_CB,cab.TXT_CORRELATIVO_BAJA, cab.FEC_EMIS, cab.COD_TIP_CPE  " +
                ", cab.COD_CLIENTE_EMIS, cab.COD_ESTADO_DOC, cab.COD_ESTADO_SUNAT, cab.FEC_GENER_BAJA" +
                " from tbl_cpe_cabecera as cab" +
                " inner join tbl_cliente as cli on cab.COD_CLIENTE_EMIS= cli.NUM_COD_CLIENTE " +
                " where cab.COD_CLIENTE_EMIS = '" + codcliente + "' AND " +
                " cab.NUM_CPE between " + num_cpe_min + " and " + num_cpe_max + " and cab.TICKET_ID_RECEP_SUNAT = '" + ticket + "';";
            return consultaTicketsBaja;
        }

        /// <summary>
        /// Looks up the original, not-cancelled document (`COD_IDEN_CB &lt;&gt; 'C'`) by type,
        /// series, correlative and client. The caller gets `NUM_CPE` from here for the
        /// affected-document update.
        /// </summary>
        public string objConsulta_DocumentosAfect_Bajas(string tipocpe, string txtserie, string txtcorrelativo, string codCli)
        {
            string consultaDocsAfect = "select NUM_CPE, COD_TIP_CPE, TXT_SERIE, TXT_CORRELATIVO, COD_CLIENTE_EMIS from tbl_cpe_cabecera " +
                "where COD_TIP_CPE = '" + tipocpe + "' and TXT_SERIE = '" + txtserie + "' and TXT_CORRELATIVO = '" + txtcorrelativo + "' and COD_IDEN_CB <> 'C' " +
                "AND COD_CLIENTE_EMIS = '" + codCli + "'; ";
            return consultaDocsAfect;
        }

        /// <summary>
        /// Writes the result onto an affected document. It resets `FLAG_CORREO` to 0 and
        /// `COD_ERROR_SUNAT` to '', and matches the full business key plus `NUM_CPE`, so a stale
        /// number updates nothing.
        /// </summary>
        public string objActualizarEstadoDocumentoAfec_Bajas(string numCpe, string tipocpe, string txtserie, string txtcorrelativo, string codigocliente, string codigoestado, string codSunat, string txt_resp)
        {
            string updateestadodocumento = "UPDATE tbl_cpe_cabecera SET FLAG_CORREO = 0, COD_ERROR_SUNAT = '', COD_ESTADO_DOC='" + codigoestado + "', COD_ESTADO_SUNAT = '" + codSunat + "', TXT_RESP = '" + txt_resp + "' " +
                "WHERE COD_TIP_CPE = '" + tipocpe + "' AND TXT_SERIE='" + txtserie + "' AND TXT_CORRELATIVO='" + txtcorrelativo + "' AND COD_CLIENTE_EMIS='" + codigocliente + "' AND NUM_CPE = " + numCpe + ";";
            return updateestadodocumento;
        }

        /// <summary>
        /// Groups a client's pending cancellations on 'F___' series by ticket, series, day of
        /// `FEC_GENER_BAJA` and cancellation correlative. It skips NULL or empty tickets. The
        /// MIN/MAX of `TXT_CORRELATIVO` compare text, so "10" sorts before "9".
        /// </summary>
        public string objQuery_ConsultaTicket_Baja(string cliente)
        {
            return "select min(cab.NUM_CPE) NUM_CPE_MIN, max(cab.NUM_CPE) NUM_CPE_MAX, cab.TICKET_ID_RECEP_SUNAT, cab.TXT_SERIE,min(cab.TXT_CORRELATIVO) AS TXT_CORRE_INI" +
                 ", Max(cab.TXT_CORRELATIVO)AS TXT_CORRE_FIN" +
                 ", cli.NUM_RUC_EMIS, cab.TXT_CORRELATIVO_BAJA, cab.FEC_EMIS, cab.COD_TIP_CPE, cab.COD_CLIENTE_EMIS, cab.FEC_GENER_BAJA " +
                 " from tbl_cpe_cabecera as cab inner join tbl_cliente as cli on cab.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE " +
                 " where cab.COD_CLIENTE_EMIS = '" + cliente + "' AND cab.COD_IDEN_CB = 'C' and cab.TXT_SERIE like 'F___' " +
                 " and cab.TICKET_ID_RECEP_SUNAT is not null " +
                 " and  cab.TICKET_ID_RECEP_SUNAT <> '' and cab.COD_ESTADO_DOC = '02' and cab.COD_ESTADO_SUNAT = '101' " +
                 " group by cab.TICKET_ID_RECEP_SUNAT, cab.TXT_SERIE " +
                 ", date(cab.FEC_GENER_BAJA)" +
                 ", cab.TXT_CORRELATIVO_BAJA;";
        }

        #region resumen scope

        /// <summary>
        /// `contenido` is placed inside `IN (...)`, so it must be a comma-separated list of header
        /// numbers such as "15,16,17". The statement attaches them to the summary, sets
        /// `FLAG_ENVIO_BOLETAS` to '1' and adds one attempt to each.
        /// </summary>
        public static string ActualizarResumenConCpes(string contenido, string numCpeResumen)
        {
            return string.Format("update tbl_cpe_cabecera set NUM_CPE_RESUMEN = {0}, FLAG_ENVIO_BOLETAS='1', FLAG_NUM_INT = cast(FLAG_NUM_INT as unsigned) + 1 where NUM_CPE in ({1})",
                numCpeResumen, contenido);
        }



        /// <summary>
        /// Sets `FLAG_ENVIO_BOLETAS` for a list of headers. `flag` is inserted bare, so it must be
        /// a number or an already quoted literal.
        /// </summary>
        public static string ActualizarFlagResumenBoletas(string contenido, string flag)
        {
            return string.Format("update tbl_cpe_cabecera set FLAG_ENVIO_BOLETAS={0} where NUM_CPE in ({1})",
                flag, contenido);
        }

        /// <summary>
        /// Combines the flag update with an attempt increment, so each call counts toward the
        /// parameter '020' limit.
        /// </summary>
        public static string ActualizarFlagNumIntentosResumenBoletas(string contenido, string flag)
        {
            return string.Format("update tbl_cpe_cabecera set FLAG_ENVIO_BOLETAS={0}, FLAG_NUM_INT = cast(FLAG_NUM_INT as unsigned) + 1 where NUM_CPE in ({1})",
                flag, contenido);
        }

        /// <summary>
        /// Applies one summary response to every listed header. `codEstadoDoc` and `codError` are
        /// quoted, while `codEstadoSunat` and `flag` are inserted bare.
        /// </summary>
        public static string ActualizarEstadoDocSunatRsptSunat(string contenido, string codEstadoDoc, string codEstadoSunat, string codError, string flag)
        {
            return string.Format("update tbl_cpe_cabecera set COD_ESTADO_DOC='{0}', COD_ESTADO_SUNAT={1}, FLAG_ENVIO_BOLETAS={2}, COD_ERROR_SUNAT='{3}' where NUM_CPE in ({4})",
                codEstadoDoc, codEstadoSunat, flag, codError, contenido);
        }

        /// <summary>
        /// Puts the listed daily summaries back to '02'/'101', the state that
        /// `obj_querys_ConusltaTicketResum` selects, so they are queried again.
        /// </summary>
        public static string ActualizarResumenReintentable(string contenido)
        {
            return string.Format("update tbl_cpe_cabecera_resumen_diario set COD_ESTADO_DOC='02', COD_ESTADO_SUNAT='101' where NUM_CPE_RESUMEN in ({0})",
                contenido);
        }
        

        /// <summary>
        /// Sets the flag and resets `FLAG_NUM_INT` to 0, so the listed headers get the full attempt
        /// allowance again.
        /// </summary>
        public static string ActualizarFlagResumenBoletasYNumIntentos(string contenido, string flag)
        {
            return string.Format("update tbl_cpe_cabecera set FLAG_ENVIO_BOLETAS={0}, FLAG_NUM_INT=0 where NUM_CPE in ({1})",
                flag, contenido);
        }

        #endregion

        /// <summary>
        /// Finds not-cancelled headers by type, series and correlative within a client. It returns
        /// only the key columns.
        /// </summary>
        public string ConsultaNumcpesBoletasNC_ND(string ptipocpe, string pserie, string correlativo, string cliente)
        {
            string cadena = "select NUM_CPE , COD_TIP_CPE , TXT_SERIE , TXT_CORRELATIVO from " +
            " tbl_cpe_cabecera where COD_CLIENTE_EMIS = '" + cliente + "' and " +
            " TXT_SERIE='" + pserie + "' and TXT_CORRELATIVO ='" + correlativo + "' and COD_IDEN_CB <> 'C' " +
            " and COD_TIP_CPE='" + ptipocpe + "';";
            return cadena;
        }

        /// <summary>
        /// Same filter as `ConsultaNumcpesBoletasNC_ND`, also returning RUC, issue date and total
        /// amount.
        /// </summary>
        public string ConsultaNumcpesBoletasNC_ND_For_Integracion(string ptipocpe, string pserie, string correlativo, string cliente)
        {
            string cadena = "select NUM_CPE , NUM_RUC_EMIS , COD_TIP_CPE , TXT_SERIE , TXT_CORRELATIVO , FEC_EMIS ," +
                " MNT_TOT from " +
            " tbl_cpe_cabecera where COD_CLIENTE_EMIS = '" + cliente + "' and " +
            " TXT_SERIE='" + pserie + "' and TXT_CORRELATIVO ='" + correlativo + "' and COD_IDEN_CB <> 'C' " +
            " and COD_TIP_CPE='" + ptipocpe + "';";
            return cadena;
        }


        /// <summary>
        /// Mirror of the lookups above with `COD_IDEN_CB = 'C'`, so it finds the cancellation row
        /// for the key, not the original document.
        /// </summary>
        public string ConsultaNumcpesOrdenAnulacionBl_NC_ND(string ptipocpe, string pserie, string correlativo, string cliente)
        {
            string cadena = "select NUM_CPE , COD_TIP_CPE , TXT_SERIE , COD_IDEN_CB, TXT_CORRELATIVO , FEC_EMIS ," +
                " MNT_TOT from " +
            " tbl_cpe_cabecera  where COD_CLIENTE_EMIS = '" + cliente + "' and " +
            " TXT_SERIE='" + pserie + "' and TXT_CORRELATIVO ='" + correlativo + "' and COD_IDEN_CB = 'C' " +
            " and COD_TIP_CPE='" + ptipocpe + "';";
            return cadena;
        }

        /// <summary>
        /// Lists every client with no filter. The 'Inter' in the name does not change the table; it
        /// reads `tbl_cliente`.
        /// </summary>
        public string ConsultaClientesInter()
        {
            return "select NUM_COD_CLIENTE, NUM_RUC_EMIS, NOM_RZN_SOC_EMIS from tbl_cliente;";
        }

        /// <summary>
        /// Header query for withholding documents. Only type "20" appends the FROM and WHERE; any
        /// other type returns the bare column list. `pnumcpe` is bare and `codCli` is quoted.
        /// </summary>
        public string querysCabeceraRET(string tipocpe, string pnumcpe, string codCli)
        {
            string sql = "";
            sql = "SELECT Cpe.NUM_CPE ,Cpe.COD_MND ,Cpe.COD_TIP_CPE, Cpe.COD_ESTADO_DOC, Cpe.COD_ESTADO_SUNAT" +
                " , Cpe.COD_ERROR_SUNAT, Cpe.COD_CLIENTE_EMIS, cli.TXT_VERS_UBL, cli.TXT_VERS_ESTRUCT_UBL, cli.NUM_COD_CLIENTE " +
                " , Cpe.NUM_RUC_EMIS , Cpe.NOM_RZN_SOC_EMIS , Cpe.COD_TIP_NIF_EMIS , Cpe.COD_UBI_EMIS " +
                " , Cpe.TXT_DMCL_FISC_EMIS , Cpe.TXT_URB_EMIS , Cpe.TXT_PROV_EMIS , Cpe.TXT_DPTO_EMIS " +
                " , Cpe.TXT_COD_PAIS_EMIS , Cpe.TXT_DISTR_EMIS , Cpe.TXT_SERIE , Cpe.TXT_CORRELATIVO " +
                " , Cpe.COD_TIP_ESCENARIO , Cpe.NUM_IDEN_PROV , Cpe.COD_TIP_NIF_PROV " +
                " , Cpe.NOM_RZN_SOC_PROV , Cpe.COD_UBI_PROV , Cpe.TXT_DMCL_FISC_PROV , Cpe.TXT_URB_PROV" +
                " , Cpe.TXT_PROV_PROV , Cpe.TXT_DPTO_PROV , Cpe.TXT_COD_PAIS_PROV " +
                " , Cpe.TXT_DISTR_PROV , Cpe.TXT_RESP , Cpe.TXT_TASA" +
                " , Cpe.TXT_PERCENT_TASA , Cpe.OBSERVACIONES , Cpe.FLAG_ENVIO_AUTOMATICO " +
                " , Cpe.MNT_TOT_RETENIDO , Cpe.MNT_TOT_PAGADO , Cpe.FEC_EMIS , Cpe.FLAG_NUM_INT ";

            if (tipocpe == "20")
            {
                sql = sql + " FROM tbl_cpe_cabecera_retencion as Cpe "+
                "inner join tbl_cliente as cli on Cpe.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE " +
                 "where Cpe.NUM_CPE = " + pnumcpe + " and Cpe.COD_CLIENTE_EMIS = '" + codCli + "'";
            }
            return sql;
        }

        /// <summary>
        /// Detail lines of a withholding document. As with the header, only type "20" gets a FROM
        /// clause keyed by number and client.
        /// </summary>
        public string querysDetCabecera_RET(string tipocpe, string pnumcpe, string codCli)
        {
            string sql = "";
            sql = "select cpedet.NUM_LIN_ITEM,cpedet.COD_TIP_CPE,cpedet.TXT_SERIE_REL,cpedet.TXT_CORRELATIVO_REL,cpedet.FEC_EMIS_REL" +
            ",cpedet.COD_MND,cpedet.MNT_TOTAL_REL,cpedet.TIPO_CAMBIO,cpedet.FEC_TIPO_CAMBIO,cpedet.MNT_SIN_RETENCION,cpedet.NUM_PAGO" +
            ",cpedet.FECHA_PAGO,cpedet.MNT_RETENIDO " +
            ",cpedet.MNT_TOT_NETO_PAGADO, cpedet.FEC_RETENCION, cpedet.NUM_CPE, cpedet.COD_CLIENTE_EMIS ";

            if (tipocpe == "20")
                sql = sql + " FROM tbl_cpe_det_cabecera_retencion as cpedet where cpedet.NUM_CPE = " + pnumcpe + " AND cpedet.COD_CLIENTE_EMIS = '" + codCli + "'";

            return sql;
        }

        /// <summary>
        /// Header of a dispatch guide. `TXT_DMCL_FISC_REM` is read from the client table under an
        /// alias, not from the guide row.
        /// </summary>
        public string querysCabecera_GUIAREMISION(string pnumcpe)
        {
            string cadena = "SELECT Cpe.NUM_CPE,Cpe.COD_TIP_CPE,Cpe.COD_CLIENTE_EMIS,Cpe.TXT_SERIE,Cpe.TXT_CORRELATIVO" +
            ",Cpe.NUM_RUC_REM,Cpe.NOM_RZN_SOC_REM,cli.TXT_DMCL_FISC_EMIS as TXT_DMCL_FISC_REM,Cpe.COD_TIP_NIF_REM,Cpe.NUM_RUC_DEST,Cpe.NOM_RZN_SOC_DEST,Cpe.COD_TIP_NIF_DEST" +
            ",Cpe.NUM_RUC_PROV,Cpe.NOM_RZN_SOC_PROV,Cpe.COD_TIP_NIF_PROV,Cpe.FEC_EMIS,Cpe.HORA_EMIS,Cpe.COD_UBI_PARTIDA,Cpe.TXT_DOMICILIO_PARTIDA" +
            ",Cpe.TXT_DOMICILIO_LLEGADA," +
            "Cpe.COD_UBI_LLEGADA,Cpe.TRANS_NUM_CONTENEDOR,Cpe.TRANS_CONDUCT_COD_TIP_NIF,Cpe.TRANS_CONDUCT_NUM_IDEN,Cpe.TRANS_TXT_PLACA,Cpe.TRANS_TXT_NOMBRE" +
            ",Cpe.TRANS_TXT_RUC,Cpe.TRANS_COD_TIP_NIF,Cpe.TRANS_FEC_INI,Cpe.TRANS_COD_TIP_MODALIDAD,Cpe.CANT_BULTOS_EXPOR,Cpe.COD_UNID_PESO_BRUTO" +
            ",Cpe.MNT_TOT_PESO_BRUTO,Cpe.OBSERVACIONES,Cpe.TXT_DESC_MOTIV_TRAS,Cpe.COD_MOT_TRASALADO,Cpe.FLAG_NUM_INT,Cpe.FK_NUM_CPE_INTERMEDIA" +
            ",Cpe.TXT_RESP,Cpe.DATO_EXTRA_1,Cpe.DATO_EXTRA_2,Cpe.DATO_EXTRA_3,Cpe.DATO_EXTRA_4, Cpe.TXT_SERIE_BAJA,Cpe.TXT_CORRELATIVO_BAJA " +
            "FROM tbl_cpe_cabecera_guia_remision as Cpe inner join tbl_cliente as cli on Cpe.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where Cpe.NUM_CPE = " + pnumcpe;
            return cadena;
        }

        /// <summary>
        /// Lists a dispatch guide's item lines by the bare header number. It includes the
        /// intermediate key `FK_CPE_INTERMEDIA` for callers that track the source row.
        /// </summary>
        public string querysDetCabecera_GUIAREMISION(string pnumcpe)
        {
            string cadena = "select cpedet.NUM_DET_GUIA_REMISION,cpedet.NUM_LIN_ITEM,cpedet.COD_ITEM,cpedet.TXT_DESCR_ITEM,cpedet.COD_PROD_SUNAT" +
            ",cpedet.CANT_UNID_ITEM,cpedet.COD_UNID_ITEM,cpedet.DATO_EXTRA_1,cpedet.DATO_EXTRA_2,cpedet.DATO_EXTRA_3,cpedet.DATO_EXTRA_4" +
            ",cpedet.NUM_CPE,cpedet.FK_CPE_INTERMEDIA ,cpedet.COD_CLIENTE_EMIS " +
            "FROM tbl_cpe_det_cabecera_guia_remision as cpedet where cpedet.NUM_CPE = " + pnumcpe;

            return cadena;
        }


        /// <summary>
        /// Withholding counterpart of `ObjUpdateTXTRESP`: type "20" with state "01" sets `TXT_RESP`
        /// '3', and with "04" sets '2'. Any other pair leaves the statement without a SET clause.
        /// The `where.Length` test always passes.
        /// </summary>
        public string ObjUpdateResp_Retencion(string tipoCpe, string cod_est_doc, string numcpe, string codCli)
        {
            string consulta = "Update tbl_cpe_cabecera_retencion ";
            string where = "";
            string CONSULTAFINAL = "";

            if (tipoCpe == "20" && cod_est_doc == "01")
            {
                consulta = consulta + "set TXT_RESP = '3' ";
            }
            if (tipoCpe == "20" && cod_est_doc == "04")
            {
                consulta = consulta + "set TXT_RESP = '2' ";
            }
            where = where + "FK_NUM_CPE_INTERMEDIA = " + numcpe + " and COD_CLIENTE_EMIS = '" + codCli + "' ; ";

            if (where.Length > 0)
            {
                CONSULTAFINAL = consulta + " where " + where;
            }
            return CONSULTAFINAL;
        }

        /// <summary>
        /// Marks a dispatch guide as '01'/'105' by client, series and correlative. `codCli` is
        /// inserted bare by `string.Format`, so it must be numeric text.
        /// </summary>
        public string ObjUpdateGR_Baja(string codCli, string serie, string correlativo)
        {
            return string.Format("update tbl_cpe_cabecera_guia_remision set COD_ESTADO_DOC = '01', COD_ESTADO_SUNAT = '105' "
                + "where COD_CLIENTE_EMIS = {0} and TXT_SERIE = '{1}' and TXT_CORRELATIVO = '{2}';",
                codCli, serie,correlativo);
        }

        /// <summary>
        /// Stamps only the send time on a header. The guide and withholding versions below do the
        /// same on their tables, and the withholding one also matches the client.
        /// </summary>
        public string queryActualizar_FechaEnvio_Sunat(string pnumCpe)
        {
            return "update tbl_cpe_cabecera set FECHA_ENVIO_SUNAT = now() where NUM_CPE = " + pnumCpe;
        }

        /// <summary>
        /// Moves a header to '06' with SUNAT state 104, written unquoted. It only applies when the
        /// row is marked `COD_IDEN_CB = 'C'`; otherwise zero rows change.
        /// </summary>
        public string queryActualizar_Cpes_Nunca_Enviados(string pnumCpe)
        {
            return "update tbl_cpe_cabecera set COD_ESTADO_DOC = '06', COD_ESTADO_SUNAT= 104 where NUM_CPE = " + pnumCpe + " and COD_IDEN_CB = 'C' ";
        }

        public string queryActualizar_FechaEnvio_Sunat_GuiaRemision(string pnumCpe)
        {
            return "update tbl_cpe_cabecera_guia_remision set FECHA_ENVIO_SUNAT = now() where NUM_CPE = " + pnumCpe;
        }

        public string queryActualizar_FechaEnvio_Sunat_Retencion(string pnumCpe, string codCli)
        {
            return "update tbl_cpe_cabecera_retencion set FECHA_ENVIO_SUNAT = now() where NUM_CPE = " + pnumCpe + " and COD_CLIENTE_EMIS = '" + codCli + "';";
        }

        public string querysCabecera_PDF(string pRuc, string pTipodoc, string pSerie, string pCorrelativo, string pCliente)
        {
            string sql = "";
            // Unlike `querysCabecera`, the first column is `NUM_CPE_INTERMEDIA`, and there is no
            // `SUMATORIA_VAL_VENTA`, percepción type or export columns.
            sql = "SELECT Cpe.NUM_CPE_INTERMEDIA ,Cpe.COD_MND ,Cpe.TXT_PLACA, " +
                "Cpe.MNT_TOT_GRAVADAS, cli.TXT_VERS_UBL, cli.TXT_VERS_ESTRUCT_UBL, Cpe.TXT_SERIE " + 
                ", Cpe.TXT_CORRELATIVO ,Cpe.FEC_EMIS , Cpe.COD_TIP_CPE ,Cpe.COD_CLIENTE_EMIS , Cpe.TXT_RESP" +
                ", cli.NUM_COD_CLIENTE , Cpe.NUM_RUC_EMIS , Cpe.NOM_RZN_SOC_EMIS , Cpe.COD_TIP_NIF_EMIS " +
                ", Cpe.COD_UBI_EMIS , Cpe.TXT_DMCL_FISC_EMIS , Cpe.TXT_URB_EMIS , Cpe.TXT_PROV_EMIS" +
                ", Cpe.TXT_DPTO_EMIS , Cpe.TXT_DISTR_EMIS , cli.TXT_RESOLUCION_SUNAT , Cpe.NUM_IDEN_RECP" +
                ", Cpe.COD_TIP_NIF_RECP, Cpe.NOM_RZN_SOC_RECP, Cpe.MNT_TOT_IGV , Cpe.MNT_TOT_IGV_ISC" +
                ", Cpe.MNT_TOT " +
                ", Cpe.MNT_TOT_BASE_IMPONIBLE " +
                ", Cpe.MNT_TOT_PERCEPCION " +
                ", Cpe.MNT_TOT_BASE_IMPONIBLE + Cpe.MNT_TOT_PERCEPCION as MNT_TOT_MAS_PERCEPCION" +
                ", Cpe.COD_OPERACION , Cpe.MNT_TOT_INAFECTAS " +
                ", Cpe.MNT_TOT_EXONERADAS " +
                ", Cpe.MNT_TOT_DESC_GLOBAL , Cpe.MNT_TOT_GRATUITAS , Cpe.MNT_OTROS_CARGOS " +
                ", Cpe.TXT_DMCL_FISC_RECEP " +
                ", Cpe.TXT_CONDICION_PAGO, Cpe.OBSERVACIONES, Cpe.FLAG_ENVIO_AUTOMATICO, Cpe.ORDEN_COMPRA " +
                ", Cpe.GUIA_REMISION" +
                ", Cpe.TXT_SUSTENTO" +
                ", Cpe.DATO_EXTRA_1" +
                ", Cpe.DATO_EXTRA_2" +
                ", Cpe.DATO_EXTRA_3" +
                ", Cpe.DATO_EXTRA_4 ";

            // Types "01" and "03" add the guide, transport, due-date and detracción columns. Types
            // "07" and "08" add reference and detracción columns. Any other type returns no FROM.
            if (pTipodoc == "01")
            {
                sql = sql + " ,Cpe.GUIA_TXT_COD_UBIG, Cpe.GUIA_TXT_DMCL_FISC, Cpe.GUIA_TXT_URB, Cpe.GUIA_TXT_PROV, Cpe.GUIA_TXT_DPTO, Cpe.GUIA_TXT_DISTR, Cpe.GUIA_TXT_PAIS, " +
                " Cpe.GUIA_COD_UBIG_LLEGDA, Cpe.GUIA_TXT_DMCL_FISC_LLEGDA, Cpe.GUIA_TXT_URB_LLEGDA, Cpe.GUIA_TXT_PROV_LLEGDA, Cpe.GUIA_TXT_DPTO_LLEGDA, Cpe.GUIA_TXT_DISTR_LLEGDA, " +
                " Cpe.GUIA_TXT_PAIS_LLEGDA, Cpe.GUIA_TXT_PLACA_AUTO_TRNSP, Cpe.GUIA_TXT_CERT_AUTO_TRNSP, Cpe.GUIA_TXT_MARCA_AUTO_TRNSP, Cpe.GUIA_TXT_LIC_COND_TRNSP, " +
                " Cpe.GUIA_TXT_RUC_TRNSP, Cpe.GUIA_TXT_COD_OTR_TRNSP, Cpe.GUIA_TXT_RZN_SCL_TRNSP, Cpe.GUIA_TXT_COD_MOD_TRNSP, Cpe.GUIA_MNT_TOTAL_BRUTO, Cpe.GUIA_COD_UNID_MED, Cpe.FEC_VENCI," +
                " Cpe.MNT_TOT_DETRAC, Cpe.PERCENT_DETRAC, Cpe.DESCRIP_DETRAC, Cpe.NUM_CTA_BN, Cpe.TIP_DETRAC, Cpe.INFOS_DETRAC " +
                " FROM tbl_cpe_cabecera_inter as Cpe inner join tbl_cliente_inter as cli on Cpe.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where Cpe.COD_TIP_CPE=@pTipodoc and  Cpe.TXT_SERIE=@pSerie and Cpe.TXT_CORRELATIVO=@pCorrelativo and Cpe.COD_CLIENTE_EMIS = @pCliente and COD_IDEN_CB <> 'C'";

            }
            if (pTipodoc == "03")
            {
                sql = sql + " ,Cpe.GUIA_TXT_COD_UBIG, Cpe.GUIA_TXT_DMCL_FISC, Cpe.GUIA_TXT_URB, Cpe.GUIA_TXT_PROV, Cpe.GUIA_TXT_DPTO, Cpe.GUIA_TXT_DISTR, Cpe.GUIA_TXT_PAIS, " +
                " Cpe.GUIA_COD_UBIG_LLEGDA, Cpe.GUIA_TXT_DMCL_FISC_LLEGDA, Cpe.GUIA_TXT_URB_LLEGDA, Cpe.GUIA_TXT_PROV_LLEGDA, Cpe.GUIA_TXT_DPTO_LLEGDA, Cpe.GUIA_TXT_DISTR_LLEGDA, " +
                " Cpe.GUIA_TXT_PAIS_LLEGDA, Cpe.GUIA_TXT_PLACA_AUTO_TRNSP, Cpe.GUIA_TXT_CERT_AUTO_TRNSP, Cpe.GUIA_TXT_MARCA_AUTO_TRNSP, Cpe.GUIA_TXT_LIC_COND_TRNSP, " +
                " Cpe.GUIA_TXT_RUC_TRNSP, Cpe.GUIA_TXT_COD_OTR_TRNSP, Cpe.GUIA_TXT_RZN_SCL_TRNSP, Cpe.GUIA_TXT_COD_MOD_TRNSP, Cpe.GUIA_MNT_TOTAL_BRUTO, Cpe.GUIA_COD_UNID_MED, Cpe.FEC_VENCI," +
                " Cpe.MNT_TOT_DETRAC, Cpe.PERCENT_DETRAC, Cpe.DESCRIP_DETRAC, Cpe.NUM_CTA_BN, Cpe.TIP_DETRAC, Cpe.INFOS_DETRAC " +
                " FROM tbl_cpe_cabecera_inter as Cpe inner join tbl_cliente_inter as cli on Cpe.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where Cpe.COD_TIP_CPE=@pTipodoc and  Cpe.TXT_SERIE=@pSerie and Cpe.TXT_CORRELATIVO=@pCorrelativo and Cpe.COD_CLIENTE_EMIS = @pCliente and COD_IDEN_CB <>'C'";
            }
            if (pTipodoc == "07")
            {
                sql = sql + " ,Cpe.COD_TIP_NC_ND_REF ,Cpe.TXT_SERIE_REF, Cpe.FEC_EMIS_REF ,Cpe.TXT_CORRELATIVO_CPE_REF, Cpe.COD_CPE_REF, " +
                " Cpe.MNT_TOT_DETRAC, Cpe.PERCENT_DETRAC, Cpe.DESCRIP_DETRAC, Cpe.NUM_CTA_BN, Cpe.TIP_DETRAC, Cpe.INFOS_DETRAC " +
                "FROM tbl_cpe_cabecera_inter as Cpe "+
                " inner join tbl_cliente_inter as cli on Cpe.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where Cpe.COD_TIP_CPE=@pTipodoc and  Cpe.TXT_SERIE=@pSerie and Cpe.TXT_CORRELATIVO=@pCorrelativo  and Cpe.COD_CLIENTE_EMIS = @pCliente and COD_IDEN_CB <> 'C'";

            }
            if (pTipodoc == "08")
            {
                sql = sql + ", Cpe.TXT_DMCL_FISC_RECEP,Cpe.COD_TIP_NC_ND_REF ,Cpe.TXT_SERIE_REF, Cpe.FEC_EMIS_REF ,Cpe.TXT_CORRELATIVO_CPE_REF, Cpe.COD_CPE_REF, " +
                " Cpe.MNT_TOT_DETRAC, Cpe.PERCENT_DETRAC, Cpe.DESCRIP_DETRAC, Cpe.NUM_CTA_BN, Cpe.TIP_DETRAC, Cpe.INFOS_DETRAC " +
                " FROM tbl_cpe_cabecera_inter as Cpe "+
                " inner join tbl_cliente_inter as cli on Cpe.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE where Cpe.COD_TIP_CPE=@pTipodoc and  Cpe.TXT_SERIE=@pSerie and Cpe.TXT_CORRELATIVO=@pCorrelativo and Cpe.COD_CLIENTE_EMIS = @pCliente and COD_IDEN_CB <> 'C'";
            }

            return sql;
        }

        /// <summary>
        /// Selects a client's cancellation rows (`COD_IDEN_CB = 'C'`, '02'/'101') for one type,
        /// issue day and cancellation day. `VALID` is '104' when the original document is in state
        /// '01' with SUNAT '104', otherwise ''.
        /// </summary>
        public string querysObtenerCabeceraBaja(string tipocpe, string fechaemis_min, string fechagen_baja, string cod_cli)
        {
            string sql = "";
            sql = "SELECT Cpe.NUM_CPE , cli.TXT_VERS_UBL , cli.TXT_VERS_ESTRUCT_UBL " +
                " , Cpe.COD_IDEN_CB , Cpe.COD_CLIENTE_EMIS, Cpe.TXT_SERIE , Cpe.TXT_CORRELATIVO ,Cpe.FEC_EMIS , Cpe.FEC_GENER_BAJA " +
                " , Cpe.COD_TIP_CPE ,Cpe.COD_ESTADO_DOC ,Cpe.COD_ESTADO_SUNAT ,cli.NUM_RUC_EMIS , cli.NOM_RZN_SOC_EMIS , cli.COD_TIP_NIF_EMIS " +
                " , cli.COD_UBI_EMIS , cli.TXT_DMCL_FISC_EMIS , cli.TXT_URB_EMIS , cli.TXT_PROV_EMIS " +
                " , cli.TXT_DPTO_EMIS , cli.TXT_DISTR_EMIS , Cpe.TXT_CORRELATIVO_BAJA, Cpe.TXT_DESCR_MOTIVO_BAJA, if(c.COD_ESTADO_SUNAT = '104', '104', '') AS VALID ";
            // The LEFT JOIN keeps cancellation rows that have no matching original. For them
            // `c.COD_ESTADO_SUNAT` is NULL, the `if()` test is not true and `VALID` becomes ''. If
            // several originals share the key, the cancellation row is repeated once per match.
            sql = sql + "from tbl_cliente as cli inner join tbl_cpe_cabecera as Cpe on cpe.COD_CLIENTE_EMIS = cli.NUM_COD_CLIENTE left join " +
                "(select cab.NUM_CPE, cab.COD_TIP_CPE, cab.TXT_SERIE, cab.TXT_CORRELATIVO, cab.FEC_EMIS, cab.FEC_GENER_BAJA, cab.COD_IDEN_CB, " +
                "cab.COD_IDEN_COM_BAJA, cab.COD_CLIENTE_EMIS, cab.COD_ESTADO_DOC, cab.COD_ESTADO_SUNAT from tbl_cpe_cabecera as cab where " +
                "cab.COD_ESTADO_DOC = '01' and cab.COD_ESTADO_SUNAT in ('102','103', '104') and cab.COD_CLIENTE_EMIS = '" + cod_cli + "' and cab.COD_IDEN_CB <> 'C') as c " +
                "on Cpe.TXT_SERIE = c.TXT_SERIE and Cpe.TXT_CORRELATIVO = c.TXT_CORRELATIVO and Cpe.COD_TIP_CPE = c.COD_TIP_CPE and Cpe.COD_CLIENTE_EMIS = c.COD_CLIENTE_EMIS " +
                "where  Cpe.COD_CLIENTE_EMIS = '" + cod_cli + "' and Cpe.COD_IDEN_CB = 'C' " +
                "and Cpe.COD_ESTADO_DOC = '02' " +
                " and Cpe.COD_ESTADO_SUNAT = '101' " +
                " and date(Cpe.FEC_EMIS) = '" + fechaemis_min + "' " +
                " and date(Cpe.FEC_GENER_BAJA) = '" + fechagen_baja + "' " +
                " and Cpe.COD_TIP_CPE = '" + tipocpe + "'; ";

            return sql;
        }

        /// <summary>
        /// Returns the correlative that grouped a document. For boletas it is the daily summary's
        /// `TXT_CORRELATIVO_RESUMEN`, reached through `NUM_CPE_RESUMEN`; otherwise it is the row's
        /// own `TXT_CORRELATIVO_BAJA`.
        /// </summary>
        public string ObtenerCorrelativoBajaResumen(string tipcpe, string serie, string correlativo, string cliente, bool esAnulacion, bool esBoleta)
        {
            string texto = "";
            if (esBoleta)
            {
                texto = "SELECT rd.TXT_CORRELATIVO_RESUMEN FROM tbl_cpe_cabecera cpe inner join " +
                    " tbl_cpe_cabecera_resumen_diario rd on cpe.NUM_CPE_RESUMEN = rd.NUM_CPE_RESUMEN where " +
                    " cpe.COD_CLIENTE_EMIS= '" + cliente + "' and TXT_SERIE='" + serie + "' and TXT_CORRELATIVO='" + correlativo + "' ";
                // `esAnulacion` restricts the match to the cancellation row. Without it, either
                // the original or the cancellation row can match, and LIMIT 1 returns whichever
                // comes first.
                if (esAnulacion)
                {
                    texto += "and COD_IDEN_CB = 'C'";
                }
                texto = texto + " and COD_TIP_CPE='" + tipcpe + "' LIMIT 1";
            }
            else
            {
                texto = "SELECT TXT_CORRELATIVO_BAJA FROM tbl_cpe_cabecera cpe where " +
                    " cpe.COD_CLIENTE_EMIS= '" + cliente + "' and TXT_SERIE='" + serie + "' and TXT_CORRELATIVO='" + correlativo + "' ";
                if (esAnulacion)
                {
                    texto += " and COD_IDEN_CB = 'C'";
                }
                texto = texto + "and COD_TIP_CPE='" + tipcpe + "' LIMIT 1;";
            }
            return texto;
        }

        /// <summary>
        /// Marks an affected header as cancelled: '01'/'105', mail flag '0', `TXT_RESP` '2'. The
        /// number is inserted bare.
        /// </summary>
        public static string ActualizarBoletaNotasToAnulados(string NumcpeAfectado)
        {
            return "update tbl_cpe_cabecera set COD_ESTADO_DOC = '01', COD_ESTADO_SUNAT = '105', FLAG_CORREO='0', TXT_RESP = '2'  where NUM_CPE= " + NumcpeAfectado + "; ";
        }

        /// <summary>
        /// Records an accepted cancellation or note response: states '01'/'102' plus dates and
        /// response code, with `NUM_CPE` quoted.
        /// </summary>
        public static string ActualizarRegistroBajaBolNotas(string numcpe,string fecha_recp, string fecha_gen_doc, string cod_rpta)
        {
            return "update tbl_cpe_cabecera set COD_ESTADO_DOC = '01', COD_ESTADO_SUNAT = '102', FECHA_RECP_SUNAT = '"+fecha_recp+"', "+
            "FEC_GENE_DOC_SUNAT = '"+fecha_gen_doc+"', COD_RPTA_ENVIO_SUNAT = '"+cod_rpta+"', TXT_RESP = '2'  where NUM_CPE = '"+numcpe+"' ";

        }

        /// <summary>
        /// Rejected counterpart of `ActualizarRegistroBajaBolNotas`. It writes SUNAT state '104',
        /// stores the code in `COD_ERROR_SUNAT` rather than `COD_RPTA_ENVIO_SUNAT`, and sets
        /// `FLAG_ENVIO_BOLETAS` to '1'.
        /// </summary>
        public static string ActualizarRegistroBajaBolNotasRechazado(string numcpe, string fecha_recp, string fecha_gen_doc, string cod_rpta)
        {
            return "update tbl_cpe_cabecera set COD_ESTADO_DOC = '01', COD_ESTADO_SUNAT = '104', FECHA_RECP_SUNAT = '" + fecha_recp + "', " +
            "FEC_GENE_DOC_SUNAT = '" + fecha_gen_doc + "', COD_ERROR_SUNAT = '" + cod_rpta + "', TXT_RESP = '2', FLAG_ENVIO_BOLETAS= '1'  where NUM_CPE = '" + numcpe + "' ";

        }

        /// <summary>
        /// Sets document state '05' on a client's listed headers. `contenido` is a comma-separated
        /// number list, and `cliente` is inserted bare.
        /// </summary>
        public static string ActualizarCbResumenBoletas(string cliente, string contenido)
        {
            return string.Format("update tbl_cpe_cabecera set COD_ESTADO_DOC='05' "
                + "where COD_CLIENTE_EMIS = {0} and NUM_CPE in ({1})", cliente, contenido);
        }


        /// <summary>
        /// Marks a daily summary as rejected ('01'/'104') by its bare `NUM_CPE_RESUMEN`.
        /// </summary>
        public static string RechazarResumen(string numcpe)
        {
            return string.Format("update tbl_cpe_cabecera_resumen_diario set COD_ESTADO_DOC='01', COD_ESTADO_SUNAT='104' where NUM_CPE_RESUMEN = {0}", numcpe);
        }


        /// <summary>
        /// Clears the ticket, response code, error and all three SUNAT timestamps to NULL so the
        /// row can be sent again as new. It also adds one attempt; MySQL converts the stored text
        /// for the addition.
        /// </summary>
        public static string ActualizarDatosBajaParaReenvio(string numcpe)
        {
            return string.Format("update tbl_cpe_cabecera set COD_ERROR_SUNAT = null, TICKET_ID_RECEP_SUNAT = null, "
                + "COD_RPTA_ENVIO_SUNAT = null, FECHA_ENVIO_SUNAT = null, FECHA_RECP_SUNAT = null, FEC_GENE_DOC_SUNAT = null, "
                + "FLAG_NUM_INT = (FLAG_NUM_INT + 1) where NUM_CPE = {0}", numcpe);
        }


        /// <summary>
        /// Final rejected state '01'/'104' for a cancellation header. Unlike the resend reset, it
        /// leaves the ticket and dates unchanged.
        /// </summary>
        public static string ActualizarDatosBajaRechazado(string numcpe)
        {
            return string.Format("update tbl_cpe_cabecera set COD_ESTADO_DOC='01', COD_ESTADO_SUNAT='104' where NUM_CPE = {0}", numcpe);
        }

    }
}

/*
 * Builds SQL text for the intermediate database: batched reads of document headers and their
 * lines, a filtered document listing, status and parameter updates, and reads and writes of client
 * records. Nothing runs here; each method returns a string for the caller to execute. Text
 * arguments pass through Escapar, while record numbers and client codes go into the SQL as given,
 * so callers must supply them as plain numbers. The header query takes a NUM_CPE_INTERMEDIA lower
 * bound and caps each batch at 300 rows, and the line query is keyed by a single header number.
 */
using System.Linq;
using MySql.Data.MySqlClient;

namespace VELVIRIO
{
    public class ClsQuerys_BD_Intermedia
    {
        #region Consultar datos
        public string objConsultaCabecera_BD_Inter(string pUltimoregistroportal, string codCli)
        {
            string pcadena = "";            
            pcadena = "select  `NUM_CPE_INTERMEDIA`," +
"`COD_TIP_CPE`,  " +
"`COD_MND`,  " +
"`COD_ESTADO_DOC`,  " +
"`COD_ESTADO_SUNAT`,  " +
"`COD_ERROR_SUNAT`,  " +
"`COD_CLIENTE_EMIS`,  " +
"`TXT_SERIE`,  " +
"`TXT_CORRELATIVO`,  " +
"`COD_TIP_ESCENARIO`,  " +
"`TXT_PLACA`,  " +
"`NUM_IDEN_RECP`,  " +
"`COD_TIP_NIF_RECP`,  " +
"`NOM_RZN_SOC_RECP`,  " +
"`TXT_DMCL_FISC_RECEP`,  " +
"`MNT_TOT_GRAVADAS`,  " +
"`MNT_TOT_INAFECTAS`,  " +
"`MNT_TOT_EXONERADAS`,  " +
"`MNT_TOT_GRATUITAS`,  " +
"`MNT_TOT_DESC_GLOBAL`,  " +
"`MNT_TOT_IGV`,  " +
"`MNT_TOT_IGV_ISC`,  " +
"`MNT_TOT_BASE_IMPONIBLE`,  " +
"`MNT_TOT_PERCEPCION`,  " +
"`MNT_TOT_A_PERCIBIR`,  " +
"`MNT_TOT`,  " +
"`TXT_DESCR_MOTIVO_BAJA`,  " +
"`COD_TIP_NC_ND_REF`,  " +
"`TXT_CORRELATIVO_CPE_REF`,  " +
"`TXT_SERIE_REF`,  " +
"`COD_CPE_REF`,  " +
"`TXT_SUSTENTO`,  " +
"`TICKET_ID_RECEP_SUNAT`,  " +
"`COD_RPTA_ENVIO_SUNAT`,  " +
"`FECHA_ENVIO_SUNAT`,  " +
"`FECHA_RECP_SUNAT`,  " +
"`FEC_GENE_DOC_SUNAT`,  " +
"`FEC_EMIS`,  " +
"`FEC_RECP_DOC1`,  " +
"`FLAG_NUM_INT`,  " +
"`FLAG_ENVIO_BOLETAS`,  " +
"`COD_IDEN_CB`,  " +
"`COD_IDEN_RD`,  " +
"`COD_IDEN_COM_BAJA`,  " +
"`FEC_GENER_BAJA`,  " +
"`TXT_CORREO_ADQUIRIENTE`,  " +
"`FLAG_CORREO`,  " +
"`TXT_RESP` ";
            // An empty string means no lower bound, so the batch starts from any row of the
            // client. Otherwise only rows with a larger NUM_CPE_INTERMEDIA come back; for example,
            // passing 1200 returns up to 300 rows numbered above 1200. There is no ORDER BY, so
            // MySQL chooses which rows fill the 300.
            if (pUltimoregistroportal != "")
            {
                pcadena = pcadena + " from tbl_cpe_cabecera_inter where NUM_CPE_INTERMEDIA > " + pUltimoregistroportal + " and COD_CLIENTE_EMIS = '" + Escapar(codCli) + "' LIMIT 300; ";
            }
            else
            {
                pcadena = pcadena + " from tbl_cpe_cabecera_inter where COD_CLIENTE_EMIS = '" + Escapar(codCli) + "' LIMIT 300;";
            }
            return pcadena;
        }


        public string objConsultaDetCabecera_BD_Inter(string pUltimoregistroportal, string codCli)
        {
            string pcadena = "";            
            pcadena = @"select " +
"`NUM_LIN_ITEM`," +
"`COD_UNID_ITEM`, " +
"`CANT_UNID_ITEM`, " +
"`VAL_VTA_ITEM`, " +
"`COD_TIP_AFECT_IGV_ITEM`, " +
"`PRC_VTA_UNIT_ITEM`, " +
"`MNT_DSCTO_ITEM`, " +
"`MNT_IGV_ITEM`, " +
"`TXT_DESCR_ITEM`, " +
"`COD_ITEM`, " +
"`VAL_UNIT_ITEM`, " +
"`COD_TIP_SIST_ISC`, " +
"`MNT_ISC_ITEM`," +
"`NUM_CPE_INTERMEDIA`," +
"`COD_CLIENTE_EMIS`";
            // Here pUltimoregistroportal is a single header number matched with '=', not a lower
            // bound as in objConsultaCabecera_BD_Inter. The query returns every line of that one
            // header for the client.
            pcadena = pcadena + " from tbl_cpe_det_cabecera_inter where NUM_CPE_INTERMEDIA = " + pUltimoregistroportal + " and COD_CLIENTE_EMIS = '" + Escapar(codCli) + "'; ";
            
            return pcadena;
        }

        #endregion

        #region Consultar DATOS DE LAS CPES - /> WS PORTAL ELECTRONICO PRISATRO
        public string ObjConsultaCpesWS(string pCodCpe, string pSerie, string pFechaInicio, string pFechafin, string pEstadoSunat, string pCodMoneda)
        {
            string pcadena = "";
            string todos = "Todos";
            //io las fechas A MYSQL SE LE ENVIA COMO 'yyyy-mm-dd'
            string queryString = @"select cli.NOM_RZN_SOC_EMIS as Razon_Social_Emis, cli.NUM_RUC_EMIS as Ruc_emis, cpe.TXT_DESCR_CPE as Comprobante, moned.TXT_DESCR as Moneda, doc.TXT_DESCR_ESTAD_DOC as Estado_documento, sunat.TXT_DESCR as Estado_sunat, cab.TXT_SERIE as Serie, cab.TXT_CORRELATIVO as Correlativo, cab.NUM_IDEN_RECP as Ident_Recepctor, cab.NOM_RZN_SOC_RECP as Razon_social_Recep, cab.MNT_TOT_IGV as Monto_Igv, cab.MNT_TOT as Monto_Total, cab.TICKET_ID_RECEP_SUNAT as Ticket_sunat, cab.FECHA_RECP_SUNAT as Fecha_Recepcion_Sunat, cab.FEC_GENE_DOC_SUNAT as Fecha_Generacion_Sunat, cab.FEC_EMIS as Fecha_Emision from tbl_cpe_cabecera_inter AS cab inner join tbl_cliente_inter as cli on  " +
            "cli.NUM_COD_CLIENTE = cab.COD_CLIENTE_EMIS inner join tbl_cpe_inter as cpe  on cab.COD_TIP_CPE = cpe.COD_TIP_CPE inner join tbl_tipo_moneda_inter as moned  on cab.COD_MND = moned.COD_MND inner join tbl_estado_doc_inter as doc  on cab.COD_ESTADO_DOC = doc.COD_ESTAD_SUNAT  inner join tbl_estd_sunat_inter as sunat  on cab.COD_ESTADO_SUNAT = sunat.COD_ESTD_SUNAT";

            // Each active filter appends a condition ending in AND. The last AND is cut off after
            // all filters are added.
            if (pCodCpe.Length > 0)
            {
                pcadena = pcadena + "FIND_IN_SET(cab.COD_TIP_CPE, REPLACE(REPLACE(@pCodCpe, CHAR(39), ''), ' ', '')) AND ";
            }
            if (pSerie != todos && pSerie != "")
            {
                pcadena = pcadena + "cab.TXT_SERIE = '" + Escapar(pSerie) + "' AND ";
            }
            if (pEstadoSunat != todos && pEstadoSunat != "")
            {
                pcadena = pcadena + "cab.COD_ESTADO_SUNAT = '" + Escapar(pEstadoSunat) + "' AND ";
            }
            // Each date is rebuilt from characters 0-3, 5-6 and 8-9 with '-' between them. Any
            // input of at least 10 characters with separators at positions 4 and 7 therefore
            // becomes the yyyy-mm-dd form MySQL expects, while shorter input throws
            // ArgumentOutOfRangeException. With only a start date, the range is closed by a
            // far-future upper bound.
            if (pFechaInicio.Length > 0 && pFechafin.Length == 0)
            {
                pcadena = pcadena + "(cab.FEC_EMIS BETWEEN '" + Escapar(pFechaInicio.Substring(0, 4) + "-" + pFechaInicio.Substring(5, 2) + "-" + pFechaInicio.Substring(8, 2)) + "' AND '" + "9999-12-31" + "') AND ";
            }
            // With only an end date, the range opens at a far-past lower bound.
            if (pFechaInicio.Length == 0 && pFechafin.Length > 0)
            {
                pcadena = pcadena + "(cab.FEC_EMIS BETWEEN '" + "1900-01-01" + "' AND '" + Escapar(pFechafin.Substring(0, 4) + "-" + pFechafin.Substring(5, 2) + "-" + pFechafin.Substring(8, 2)) + "') AND ";
            }
            if (pFechaInicio.Length > 0 && pFechafin.Length > 0)
            {
                pcadena = pcadena + "(cab.FEC_EMIS BETWEEN '" + Escapar(pFechaInicio.Substring(0, 4) + "-" + pFechaInicio.Substring(5, 2) + "-" + pFechaInicio.Substring(8, 2)) + "' AND '" + Escapar(pFechafin.Substring(0, 4) + "-" + pFechafin.Substring(5, 2) + "-" + pFechafin.Substring(8, 2)) + "') AND ";
            }
            if (pCodMoneda != todos && pCodMoneda != "")
            {
                // This clause ends in ' AND' with no trailing space. The 4-character trim below
                // removes exactly ' AND' when this is the last clause.
                pcadena = pcadena + "cab.COD_MND = '" + Escapar(pCodMoneda) +"' AND";
            }

            if (pcadena.Length > 0)
            {
                // Removes the last four characters, the final 'AND '. For example, with only
                // pSerie = F001 the text "cab.TXT_SERIE = 'F001' AND " becomes " WHERE
                // cab.TXT_SERIE = 'F001' ". With no filters, the listing returns every joined row.
                pcadena = " WHERE " + pcadena.Substring(0, pcadena.Length - 4);
            }
            return queryString + pcadena;
        }
        #endregion

        #region UPDATES - AGREGAR RESULTADO DEL ESTADO DE CPES
        public string ObjUpdateEstadoCpe_EnvioSUNAT_INTERMEDIA(string cod_estado_doc, string codCli, string numcpe_inter)
        {
            // The row is matched on both its number and its emitter, so another client's header
            // with the same number is not changed.
            string pcadena = "Update tbl_cpe_cabecera_inter set COD_ESTADO_DOC = '" + Escapar(cod_estado_doc) + "' where NUM_CPE_INTERMEDIA = " + numcpe_inter + " and COD_CLIENTE_EMIS = '" + Escapar(codCli) + "' ; ";
            return pcadena;
        }
        #endregion

        #region UPDATES - PARAMETROS SUNAT INTERMEDIA
        public string ConsultaParametros_SUNAT_CORREO(string codCli)
        {
            // Returns each name/value parameter pair of one client; codCli is inserted unquoted,
            // as a number.
            string pcadena = "select NUM_COD_CLIENTE, TXT_NOMBRE, TXT_VALOR_PARAMETRO from tbl_cliente_parametros_inter where NUM_COD_CLIENTE = " + codCli + " ";
            return pcadena;
        }
            public string ObjUpdateParametros_Sunat_INTERMEDIA(string txt_valor_parametro1,  string txt_valor_parametro2, string txt_valor_parametro3, string txt_valor_parametro4, string txt_valor_parametro5, string txt_valor_parametro6, string txt_valor_parametro7, string txt_valor_parametro8, string txt_valor_parametro9, string txt_valor_parametro10, string txt_valor_parametro11, string txt_valor_parametro12, string txt_valor_parametro13, string cod_cli)
        {
            string pcadena = "";
            // The CASE maps the 13 arguments, in order, to fixed codes: argument 1 to '001', 2 to
            // '004', and so on up to 13 to '017'. The CASE has no ELSE, so any other code would be
            // set to NULL. The IN list must hold exactly the CASE codes to keep the client's other
            // parameters unchanged.
            pcadena = "update tbl_cliente_parametros_inter set TXT_VALOR_PARAMETRO = " +
            "case COD_PARAMETRO when '001' then '" + Escapar(txt_valor_parametro1) + "'" +
 " when '004' then '" + Escapar(txt_valor_parametro2) + "'" +
 " when '005' then '" + Escapar(txt_valor_parametro3) + "'" +
 " when '006' then '" + Escapar(txt_valor_parametro4) + "'" +
 " when '007' then '" + Escapar(txt_valor_parametro5) + "'" +
 " when '008' then '" + Escapar(txt_valor_parametro6) + "'" +
 " when '009' then '" + Escapar(txt_valor_parametro7) + "'" +
 " when '010' then '" + Escapar(txt_valor_parametro8) + "'" +
 " when '012' then '" + Escapar(txt_valor_parametro9) + "'" +
 " when '014' then '" + Escapar(txt_valor_parametro10) + "'" +
 " when '015' then '" + Escapar(txt_valor_parametro11) + "'" +
 " when '016' then '" + Escapar(txt_valor_parametro12) + "'" +
 " when '017' then '" + Escapar(txt_valor_parametro13) + "'" +
 " end where COD_PARAMETRO in ('001','004','005','006','007','008','009','010','012','014','015','016','017') and NUM_COD_CLIENTE = " + cod_cli + "; ";
            return pcadena;
        }
            #endregion

            #region UPDATE O INSERT EN TBL MANTENEDOR CLIENTE
            public string Consulta_DatosEmpresa_BD_Inter(string numruc)
            {
                string pcadena = "";
                // An empty result means no client with this tax number exists yet in
                // tbl_cliente_inter.
                pcadena = @"select NUM_RUC_EMIS, NOM_RZN_SOC_EMIS, TXT_DMCL_FISC_EMIS, TXT_VERS_UBL, TXT_VERS_ESTRUCT_UBL, COD_TIP_NIF_EMIS, TXT_URB_EMIS, TXT_DPTO_EMIS, TXT_PROV_EMIS, TXT_DISTR_EMIS, COD_UBI_EMIS from tbl_cliente_inter where NUM_RUC_EMIS = '" + Escapar(numruc) + "' ; ";
                return pcadena;
            }

            public string ObjUpdate_Cliente(string numruc, string nom_rzn_social, string txt_dom_fis_emis, string txt_urb_emis, string txt_dpto_emis, string txt_prov_emis, string txt_distr_emis, string cod_ubi_emis)
            {
                string pcadena = "";
                // The UBL versions '2.0' and '1.0' and NIF type '6' are fixed literals, the same
                // as in ObjQueryInsertarCliente. Only the name and address fields come from the
                // arguments.
                pcadena = @"UPDATE tbl_cliente_inter SET " +
"tbl_cliente_inter.NOM_RZN_SOC_EMIS  = '" + Escapar(nom_rzn_social) + "' " +
",tbl_cliente_inter.TXT_DMCL_FISC_EMIS = '" + Escapar(txt_dom_fis_emis) + "' " +
",tbl_cliente_inter.TXT_VERS_UBL = '2.0' " +
",tbl_cliente_inter.TXT_VERS_ESTRUCT_UBL = '1.0' " +
",tbl_cliente_inter.COD_TIP_NIF_EMIS = '6' " +
",tbl_cliente_inter.TXT_URB_EMIS = '" + Escapar(txt_urb_emis) + "' " +
",tbl_cliente_inter.TXT_DPTO_EMIS = '" + Escapar(txt_dpto_emis) + "' " +
",tbl_cliente_inter.TXT_PROV_EMIS = '" + Escapar(txt_prov_emis) + "' " +
",tbl_cliente_inter.TXT_DISTR_EMIS = '" + Escapar(txt_distr_emis) + "' " +
",tbl_cliente_inter.COD_UBI_EMIS = '" + Escapar(cod_ubi_emis) + "' " +
"WHERE tbl_cliente_inter.NUM_RUC_EMIS = '" + Escapar(numruc) + "' ";
                return pcadena;
            }
            public string ObjQueryInsertarCliente(string numruc, string nom_rzn_social, string txt_dom_fis_emis, string txt_urb_emis, string txt_dpto_emis, string txt_prov_emis, string txt_distr_emis, string cod_ubi_emis)
            {
                string pcadena = "";
                // NUM_COD_CLIENTE is not in the column list;
                // objQueryConsultarUltimoRegistroCliente reads the highest value.
                pcadena = @"INSERT INTO `tbl_cliente_inter` "+
"(tbl_cliente_inter.NUM_RUC_EMIS, tbl_cliente_inter.NOM_RZN_SOC_EMIS, tbl_cliente_inter.TXT_VERS_UBL, tbl_cliente_inter.TXT_VERS_ESTRUCT_UBL, "+
"tbl_cliente_inter.COD_TIP_NIF_EMIS, tbl_cliente_inter.TXT_DMCL_FISC_EMIS, tbl_cliente_inter.TXT_URB_EMIS, tbl_cliente_inter.TXT_DPTO_EMIS, "+
"tbl_cliente_inter.TXT_PROV_EMIS, tbl_cliente_inter.TXT_DISTR_EMIS, tbl_cliente_inter.COD_UBI_EMIS) values(" +
"'" + Escapar(numruc) + "'" +
",'" + Escapar(nom_rzn_social) + "'" +
",'2.0'" +
",'1.0'" +
",'6'" +
",'" + Escapar(txt_dom_fis_emis) + "'" +
",'" + Escapar(txt_urb_emis) + "'" +
",'" + Escapar(txt_dpto_emis) + "'" +
",'" + Escapar(txt_prov_emis) + "'" +
",'" + Escapar(txt_distr_emis) + "'" +
",'" + Escapar(cod_ubi_emis) + "'" +
"); ";
                return pcadena;
            }
            public string objQueryConsultarUltimoRegistroCliente()
            {
                // Returns the row with the highest NUM_COD_CLIENTE. An empty table returns no
                // rows, because MAX yields NULL and nothing equals NULL.
                string queryString = "SELECT NUM_COD_CLIENTE FROM tbl_cliente_inter WHERE NUM_COD_CLIENTE = (SELECT MAX(NUM_COD_CLIENTE) from tbl_cliente_inter)";
                return queryString;
            }
            #endregion

        public string QueryObtenerExtensionArchivo()
            {
                string queryString = "select ID, DESCRIP_EXT from tbl_file_extension;";
                return queryString;
            }

        public string Obj_ConsultarParametros(string cliente)
        {
            // The inner join with tbl_parametros_inter lists only parameter codes defined there,
            // sorted by code. cliente goes into the SQL unquoted, as a number.
            string queryString = "select A.COD_PARAMETRO, A.TXT_NOMBRE, A.TXT_VALOR_PARAMETRO , C.NUM_RUC_EMIS from tbl_cliente_parametros_inter as A inner join tbl_parametros_inter B on A.COD_PARAMETRO = B.COD_PARAMETRO inner Join tbl_cliente_inter C on A.NUM_COD_CLIENTE = C.NUM_COD_CLIENTE where C.NUM_COD_CLIENTE = "+cliente+" order by A.COD_PARAMETRO; ";
            return queryString;
        }

        private static string Escapar(string valor)
        {
            // Null becomes an empty string before escaping, so a null argument appears as '' in
            // the SQL.
            return MySqlHelper.EscapeString(valor ?? string.Empty);
        }
    }
}

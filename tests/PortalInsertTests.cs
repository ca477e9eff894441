/*
 * Writes portal documents through the web-service, facturador, withholding and API data access
 * classes, then reads the stored rows back with the Db helper. Single-row methods are called
 * through Llamada, which matches arguments by parameter name and returns the argument array so the
 * header number from the last parameter can feed each line insert. Batch methods take headers and
 * child lists linked by a shared key and must write everything or nothing. Helpers build entity
 * headers and lines and list an issuer's headers in insert order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SEE_PRISATRO_BE;
using Xunit;

namespace VELVIRIO.Tests
{
    public class PortalInsertTests
    {
        /// <summary>
        /// Lines are ordered by NUM_LIN_ITEM, so Rows[1] is the second line.
        /// </summary>
        private static DataTable Lineas(int numCpe) =>
            Db.Query("SELECT * FROM tbl_cpe_det_cabecera WHERE NUM_CPE = " + numCpe + " ORDER BY NUM_LIN_ITEM");

        [Fact]
        public void J3_SavesAWebServiceHeaderThenItsLines()
        {
            int cli = Db.NuevoCliente();
            Db.Exec("ALTER TABLE tbl_cpe_cabecera AUTO_INCREMENT = 40000"); // a number past Int16
            var da = new cls_Proceso_CargaWS_DA();
            object ok;
            // Parameters that are not listed get an empty string (today's date for names starting
            // with pFEC), 0, or null, as Llamada fills them.
            object[] args = Llamada.Invocar(da, "ObjInsertarCabeceraMysql_DA", new
            {
                pNUM_CPE_INTERMEDIA = "40001", pCOD_TIP_CPE = "01", pCOD_MND = "PEN", pCOD_ESTADO_DOC = "02", pCOD_ESTADO_SUNAT = "101",
                pCOD_CLIENTE_EMIS = cli.ToString(), pTXT_SERIE = "F001", pTXT_CORRELATIVO = "00000123", pMNT_TOT = 118m, pMNT_TOT_IGV = 18m,
                pFlagNum_Int = "0", pCOD_IDEN_CB = "", pCOD_IDEN_RD = "", pFLAG_CORREO = "0"
            }, out ok);
            Assert.True((bool)ok);
            // The generated NUM_CPE comes back through the method's last by-reference parameter,
            // read here from the argument array.
            int numCpe = (int)args[args.Length - 1];
            Assert.True(numCpe > 0);

            for (int linea = 1; linea <= 2; linea++)
            {
                // Each line refers to its header twice: by the portal number numCpe and by the
                // intermediate number 40001.
                Llamada.Invocar(da, "ObjInsertarDetCabeceraMysql_DA", new
                {
                    pNUM_LIN_ITEM = linea, pCOD_UNID_ITEM = "NIU", pCANT_UNID_ITEM = 2m, pTXT_DESCR_ITEM = "ITEM " + linea, pNUM_CPE = numCpe,
                    pFK_CPE_INTERMEDIA = 40001, pCOD_CLIENTE_EMIS = cli.ToString(), pIMPORTE_TOTAL_ITEM = 59m
                }, out ok);
                Assert.True((bool)ok);
            }

            DataRow cab = Db.Query("SELECT * FROM tbl_cpe_cabecera WHERE NUM_CPE = " + numCpe).Rows[0];
            // The intermediate number was passed as the string "40001" but is stored and read back
            // as an int.
            Assert.Equal(40001, cab["FK_NUM_CPE_INTERMEDIA"]);
            Assert.Equal("00000123", cab["TXT_CORRELATIVO"]);
            Assert.Equal(118m, cab["MNT_TOT"]);
            // TXT_RESP was not among the supplied values, yet it reads '1', so this insert sets it
            // itself.
            Assert.Equal("1", cab["TXT_RESP"]);
            DataTable det = Lineas(numCpe);
            Assert.Equal(2, det.Rows.Count);
            Assert.Equal("ITEM 2", det.Rows[1]["TXT_DESCR_ITEM"]);
        }
    
        [Fact]
        public void J4_SavesAFacturadorHeaderThenItsLines()
        {
            int cli = Db.NuevoCliente();
            Db.Exec("ALTER TABLE tbl_cpe_cabecera AUTO_INCREMENT = 40000");
            var da = new cls_Proceso_CargaWS_DA();
            object ok;
            object[] args = Llamada.Invocar(da, "ObjInsertar_Cabecera_Facturador_Portal_DA", new
            {
                pNUM_CPE_INTERMEDIA = "501", pCOD_TIP_CPE = "03", pCOD_MND = "PEN", pCOD_ESTADO_DOC = "02", pCOD_ESTADO_SUNAT = "101",
                pCOD_CLIENTE_EMIS = cli.ToString(), pTXT_SERIE = "B001", pTXT_CORRELATIVO = "00000009", pMNT_TOT = 50m,
                pFlagNum_Int = "0", pFLAG_CORREO = "0", pTXT_RESP = "0", pSHIITO_EXPOR = "PUERTO"
            }, out ok);
            Assert.True((bool)ok);
            int numCpe = (int)args[args.Length - 1];
            // The auto-increment reset above makes the new number exceed 32767, so this confirms
            // the returned value is not limited to 16 bits.
            Assert.True(numCpe > 32767);
            for (int linea = 1; linea <= 2; linea++)
            {
                Llamada.Invocar(da, "ObjInsertar_DetCabecera_Facturador_Portal_DA", new
                {
                    pNUM_LIN_ITEM = linea, pCOD_UNID_ITEM = "NIU", pCANT_UNID_ITEM = 1m, pTXT_DESCR_ITEM = "LINEA " + linea, pNUM_CPE = numCpe,
                    pFK_CPE_INTERMEDIA = 501, pCOD_CLIENTE_EMIS = cli.ToString(), pIMPORTE_TOTAL_ITEM = 25m
                }, out ok);
                Assert.True((bool)ok);
            }
            DataRow cab = Db.Query("SELECT * FROM tbl_cpe_cabecera WHERE NUM_CPE = " + numCpe).Rows[0];
            Assert.Equal(501, cab["FK_NUM_CPE_INTERMEDIA"]);
            Assert.Equal("PUERTO", cab["SHIITO_EXPOR"]);
            // MNT_TOT_ICBPER was not among the supplied values and ends up NULL in the row.
            Assert.Equal(DBNull.Value, cab["MNT_TOT_ICBPER"]);
            Assert.Equal(2, Lineas(numCpe).Rows.Count);
        }

        /// <summary>
        /// FK_NUM_CPE links the header to lines, instalments and advances in the batch calls, and
        /// TXT_CORRELATIVO is derived from the same number in each test. The amounts are 236.00
        /// total with 36.00 IGV.
        /// </summary>
        private static WS_FAC_CABECERA_INTER_BE CabeceraWS(int cli, int fk, string correlativo) => new WS_FAC_CABECERA_INTER_BE
        {
            FK_NUM_CPE = fk, COD_CLIENTE_EMIS = cli.ToString(), COD_TIP_CPE = "01", COD_MND = "PEN", EST_PROCESO = "02", COD_ESTD_SUNAT = "101",
            TXT_SERIE = "F002", TXT_CORRELATIVO = correlativo, FEC_EMIS = Llamada.Hoy, MNT_TOT = "236.00", MNT_TOT_TRIB_IGV = "36.00",
            FLAG_NUM_INT = "0", FLAG_CORREO = "0", TXT_RESP = "0", COD_IDEN_CB = "", COD_IDEN_RD = "", RETENCION_CODIGO = "0"
        };

        /// <summary>
        /// Produces two lines per given number, described as "ITEM fk-line". For example, fks 71
        /// and 72 yield ITEM 71-1, 71-2, 72-1 and 72-2, each with FKNUM_CPE set to its fk.
        /// </summary>
        private static List<WS_FAC_DET_CABECERA_INTER_BE> DetallesWS(int cli, params int[] fks)
        {
            var lista = new List<WS_FAC_DET_CABECERA_INTER_BE>();
            foreach (int fk in fks)
                for (int linea = 1; linea <= 2; linea++)
                    lista.Add(new WS_FAC_DET_CABECERA_INTER_BE { FKNUM_CPE = fk, NUM_LIN_ITEM = linea.ToString(), COD_UNID_ITEM = "NIU", CANT_UNID_ITEM = "1", TXT_DESC_ITEM = "ITEM " + fk + "-" + linea, COD_CLIENTE_EMIS = cli.ToString(), SUBTOTAL = "118.00" });
            return lista;
        }

        private static DataTable CabecerasDe(int cli) =>
            Db.Query("SELECT * FROM tbl_cpe_cabecera WHERE COD_CLIENTE_EMIS = " + cli + " ORDER BY NUM_CPE");

        [Fact]
        public void J5_SavesABatchOfIntermediateDocumentsWithTheirLines()
        {
            int cli = Db.NuevoCliente();
            var cabs = new List<WS_FAC_CABECERA_INTER_BE> { CabeceraWS(cli, 71, "00000071"), CabeceraWS(cli, 72, "00000072") };
            // The batch writes each header, fills its NUM_CPE, and stores the lines whose
            // FKNUM_CPE matches the header's FK_NUM_CPE. That is why cabs[1] owns the ITEM 72
            // lines.
            Assert.True(new cls_Proceso_CargaWS_DA().ObjInsertarCabecera_Intermedia_Portal_DA(cabs, DetallesWS(cli, 71, 72), new List<WS_FAC_CREDITO_CUOTA_INTER_BE>()));
            DataTable t = CabecerasDe(cli);
            Assert.Equal(2, t.Rows.Count);
            // The entity's MNT_TOT_TRIB_IGV is stored in MNT_TOT_IGV.
            Assert.Equal(36m, t.Rows[0]["MNT_TOT_IGV"]);
            Assert.Equal((int)t.Rows[1]["NUM_CPE"], cabs[1].NUM_CPE);
            Assert.Equal("ITEM 72-2", Lineas(cabs[1].NUM_CPE).Rows[1]["TXT_DESCR_ITEM"]);
        }

        [Fact]
        public void J6_SavesAUbl21BatchWithInstalmentsAdvancesAndRetentionAllOrNothing()
        {
            int cli = Db.NuevoCliente();
            var cab = CabeceraWS(cli, 81, "00000081");
            // The retention amount 7.08 is 0.03 of the 236.00 base.
            cab.RETENCION_CODIGO = "62"; cab.RETENCION_FACTOR = "0.03"; cab.RETENCION_BASE = "236.00"; cab.RETENCION_MONTO = "7.08";
            // TIP_PAGO is stored as COD_TIP_FRMPGO, which is checked at the end of this block.
            cab.TIP_PAGO = "2"; cab.MONTO_CRDT_TTAL = "236.00";
            // Instalments and advances point at the header through NUM_CPE "81", its FK_NUM_CPE
            // value, not through the portal number, which does not exist yet.
            var cuotas = new List<WS_FAC_CREDITO_CUOTA_INTER_BE>
            {
                new WS_FAC_CREDITO_CUOTA_INTER_BE { NUM_CPE = "81", NUM_CUOTA = "1", MONTO_CUOTA = "118.00", FECHA_CUOTA2 = "2027-01-15" },
                new WS_FAC_CREDITO_CUOTA_INTER_BE { NUM_CPE = "81", NUM_CUOTA = "2", MONTO_CUOTA = "118.00", FECHA_CUOTA2 = "2027-02-15" }
            };
            var anticipos = new List<WS_FAC_ANTICIPO_INTER_BE> { new WS_FAC_ANTICIPO_INTER_BE { NUM_CPE = "81", TXT_SERIE = "F001", TXT_CORRELATIVO = "5", COD_AFECTAC_IGV = "10", COD_REL_ATRI = "02", MONTO = 50m } };
            var da = new cls_Proceso_CargaWS_DA();
            Assert.True(da.ObjInsertarCabecera_Intermedia_Portal_UBL_2_1_DA(new List<WS_FAC_CABECERA_INTER_BE> { cab }, DetallesWS(cli, 81), cuotas, anticipos));
            Assert.Equal(2, Lineas(cab.NUM_CPE).Rows.Count);
            Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM tbl_credito_cuota WHERE NUM_CPE = " + cab.NUM_CPE));
            Assert.Equal(50m, Db.Scalar("SELECT MONTO FROM tbl_anticipo WHERE NUM_CPE = " + cab.NUM_CPE));
            Assert.Equal(7.08m, Db.Scalar("SELECT RETENCION_MONTO FROM tbl_retenciones WHERE NUM_CPE = " + cab.NUM_CPE));
            Assert.Equal("2", CabecerasDe(cli).Rows[0]["COD_TIP_FRMPGO"]);

            int otro = Db.NuevoCliente();
            var fallido = CabeceraWS(otro, 83, "00000083");
            fallido.COD_CLIENTE_EMIS = null;
            // Without an issuer code the second header fails, and the first header from the same
            // call is not left behind: the issuer has no headers afterwards.
            Assert.False(da.ObjInsertarCabecera_Intermedia_Portal_UBL_2_1_DA(new List<WS_FAC_CABECERA_INTER_BE> { CabeceraWS(otro, 82, "00000082"), fallido }, DetallesWS(otro, 82, 83), null, null));
            Assert.Equal(0, CabecerasDe(otro).Rows.Count);
            var sinRetencion = CabeceraWS(otro, 85, "00000085");
            // A retention factor written with a decimal comma makes the call return false with
            // nothing written.
            sinRetencion.RETENCION_CODIGO = "62"; sinRetencion.RETENCION_FACTOR = "0,03";
            Assert.False(da.ObjInsertarCabecera_Intermedia_Portal_UBL_2_1_DA(new List<WS_FAC_CABECERA_INTER_BE> { sinRetencion }, DetallesWS(otro, 85), null, null));
            Assert.Equal(0, CabecerasDe(otro).Rows.Count);
        }

        [Fact]
        public void J6_SavesADocumentWhoseEmptyDueDateIsNoDate()
        {
            int cli = Db.NuevoCliente();
            var cab = CabeceraWS(cli, 84, "00000084");
            // An empty due date is stored as NULL, not as a parsed date.
            cab.FEC_VENCI = "";
            Assert.True(new cls_Proceso_CargaWS_DA().ObjInsertarCabecera_Intermedia_Portal_UBL_2_1_DA(new List<WS_FAC_CABECERA_INTER_BE> { cab }, DetallesWS(cli, 84), null, null));
            Assert.Equal(DBNull.Value, CabecerasDe(cli).Rows[0]["FEC_VENCI"]);
        }

        /// <summary>
        /// The facturador header carries FK_NUM_CPE_INTERMEDIA as a string and reuses it as the
        /// correlative, in dollars on series F003.
        /// </summary>
        private static FAC_CABECERA_INTER CabeceraFacturador(int cli, string fk) => new FAC_CABECERA_INTER
        {
            FK_NUM_CPE_INTERMEDIA = fk, COD_CLIENTE_EMIS = cli.ToString(), COD_TIP_CPE = "01", COD_MND = "USD", COD_ESTADO_DOC = "02", COD_ESTD_SUNAT = "101",
            TXT_SERIE = "F003", TXT_CORRELATIVO = fk, FEC_EMIS = Llamada.Hoy, MNT_TOT = "100.00", FLAG_NUM_INT = "0", FLAG_CORREO = "0",
            TXT_RESP = "0", COD_IDEN_CB = "", COD_IDEN_RD = "", RETENCION_CODIGO = "0"
        };

        [Fact]
        public void J7_SavesAFacturadorBatchWithInstalmentsAndAdvancesAllOrNothing()
        {
            int cli = Db.NuevoCliente();
            var cab = CabeceraFacturador(cli, "91");
            cab.COD_TIP_FRMPGO = "2"; cab.MNTO_CRDT_TTAL = "100.00";
            // Lines link through FKINTERMEDIA, instalments through NUM_CPE and advances through
            // num_cpe, all holding "91" to match the header.
            var det = new List<FAC_DET_CABECERA_INTER>
            {
                new FAC_DET_CABECERA_INTER { FKINTERMEDIA = "91", NUM_LIN_ITEM = "1", TXT_DESCR_ITEM = "UNO", COD_CLIENTE_EMIS = cli.ToString(), IMPORTE_TOTAL_ITEM = "40.00" },
                new FAC_DET_CABECERA_INTER { FKINTERMEDIA = "91", NUM_LIN_ITEM = "2", TXT_DESCR_ITEM = "DOS", COD_CLIENTE_EMIS = cli.ToString(), IMPORTE_TOTAL_ITEM = "60.00" }
            };
            var cuotas = new List<FAC_CREDITO_CUOTA_INTER> { new FAC_CREDITO_CUOTA_INTER { NUM_CPE = "91", NUM_CUOTA = "1", MNTO_CRDT_CTA = "100.00", FCH_CTA = "2027-03-01" } };
            var anticipos = new List<FAC_ANTICIPO_INTER> { new FAC_ANTICIPO_INTER { num_cpe = "91", Txt_serie_anticipo = "F003", Txt_correlativo_anticipo = "7", Cod_afectacion_igv = "10", Mnt_anticipo = "20.00", Txt_cod_cpe_anticipo = "02" } };
            var da = new cls_Proceso_CargaWS_DA();
            Assert.True(da.ObjInsertarCabeceraDetalle_Facturador_Portal_DA(new List<FAC_CABECERA_INTER> { cab }, det, cuotas, anticipos));
            int numCpe = int.Parse(cab.NUM_CPE);
            Assert.Equal("DOS", Lineas(numCpe).Rows[1]["TXT_DESCR_ITEM"]);
            // The FCH_CTA string 2027-03-01 is stored in FCHA_CTA as a date.
            Assert.Equal(new DateTime(2027, 3, 1), Db.Scalar("SELECT FCHA_CTA FROM tbl_credito_cuota WHERE NUM_CPE = " + numCpe));
            Assert.Equal(20m, Db.Scalar("SELECT MONTO FROM tbl_anticipo WHERE NUM_CPE = " + numCpe));

            int otro = Db.NuevoCliente();
            var fallido = CabeceraFacturador(otro, "93");
            fallido.COD_CLIENTE_EMIS = null;
            // An empty line list means any failure comes from the headers alone. The valid first
            // header must not remain either.
            Assert.False(da.ObjInsertarCabeceraDetalle_Facturador_Portal_DA(new List<FAC_CABECERA_INTER> { CabeceraFacturador(otro, "92"), fallido }, new List<FAC_DET_CABECERA_INTER>(), null, null));
            Assert.Equal(0, CabecerasDe(otro).Rows.Count);
            var sinRetencion = CabeceraFacturador(otro, "94");
            sinRetencion.RETENCION_CODIGO = "62"; sinRetencion.RETENCION_FACTOR = "0,03";
            Assert.False(da.ObjInsertarCabeceraDetalle_Facturador_Portal_DA(new List<FAC_CABECERA_INTER> { sinRetencion }, new List<FAC_DET_CABECERA_INTER>(), null, null));
            Assert.Equal(0, CabecerasDe(otro).Rows.Count);
        }

        [Fact]
        public void J8_SavesAWithholdingReceiptThenItsDocuments()
        {
            int cli = Db.NuevoCliente();
            var da = new CLS_PROCESO_CARGA_WS_RET_DA();
            object ok;
            // The withholding header passes its rate code and percentage separately. The new
            // NUM_CPE comes back through the last parameter, as in the invoice calls.
            object[] args = Llamada.Invocar(da, "ObjInsertarRetencionCabecera_DA", new
            {
                pNUM_CPE_RETENCION = "61", pCOD_TIP_CPE = "20", pCOD_MND = "PEN", pCOD_ESTADO_DOC = "02", pCOD_ESTADO_SUNAT = "101",
                pCOD_CLIENTE_EMIS = cli.ToString(), pTXT_SERIE = "R001", pTXT_CORRELATIVO = "00000061", pTXT_TASA_RETENCION = "01",
                pTXT_PERCENT_TASA = 3m, pMNT_TOT_RETENIDO = 30m, pMNT_TOT_PAGADO = 970m
            }, out ok);
            Assert.True((bool)ok);
            int numCpe = (int)args[args.Length - 1];
            for (int linea = 1; linea <= 2; linea++)
            {
                // The correlative "1" + linea gives 11 and 12. pFK_CPE_INTERMEDIA is stored as
                // FK_CPE_RETENCION, and pTXT_TASA_RETENCION as TXT_TASA on the header.
                Llamada.Invocar(da, "ObjInsertarDetRetencion_DA", new
                {
                    pNUM_LIN_ITEM = linea, pCOD_TIP_CPE = "01", pSERIE_REL = "F001", pCORRELATIVO_REL = "1" + linea, pCOD_MND = "PEN",
                    pMNT_TOTAL_REL = 500m, pMNT_RETENIDO = 15m, pNUM_CPE = numCpe, pFK_CPE_INTERMEDIA = 61, pCOD_CLIENTE_EMIS = cli.ToString()
                }, out ok);
                Assert.True((bool)ok);
            }
            DataRow cab = Db.Query("SELECT * FROM tbl_cpe_cabecera_retencion WHERE NUM_CPE = " + numCpe).Rows[0];
            Assert.Equal(61, cab["FK_NUM_CPE_INTERMEDIA"]);
            Assert.Equal("01", cab["TXT_TASA"]);
            DataTable det = Db.Query("SELECT * FROM tbl_cpe_det_cabecera_retencion WHERE NUM_CPE = " + numCpe + " ORDER BY NUM_LIN_ITEM");
            Assert.Equal(2, det.Rows.Count);
            Assert.Equal("12", det.Rows[1]["TXT_CORRELATIVO_REL"]);
            Assert.Equal(61, det.Rows[1]["FK_CPE_RETENCION"]);
        }

        [Fact]
        public void J9_RegistersADocumentWithItsLinesAndReadsItBack()
        {
            int cli = Db.NuevoCliente();
            // registrarDocumento writes the header and its items and fills NUM_CPE. The
            // SHIPTO_EXPOR property is stored in the column SHIITO_EXPOR.
            var doc = new DOCUMENTO_ELECTRONICO
            {
                FEC_EMIS = Llamada.Hoy, TXT_SERIE = "F009", TXT_CORRELATIVO = "00000099", COD_TIP_CPE = "01", COD_MND = "PEN",
                COD_CLIENTE_EMIS = cli.ToString(), NOM_RZN_SOC_RECP = "CLIENTE API", MNT_TOT = "59.00", SHIPTO_EXPOR = "CALLAO",
                items = new List<DETALLE_DOCUMENTO>
                {
                    new DETALLE_DOCUMENTO { NUM_LIN_ITEM = "1", TXT_DESC_ITEM = "A", IMPORTE_TOTAL_ITEM = "29.50" },
                    new DETALLE_DOCUMENTO { NUM_LIN_ITEM = "2", TXT_DESC_ITEM = "B", IMPORTE_TOTAL_ITEM = "29.50" }
                }
            };
            var api = new ClsConexionMysqlApi();
            Assert.True(api.registrarDocumento(doc));
            Assert.Equal(2, Lineas(doc.NUM_CPE).Rows.Count);
            Assert.Equal("CALLAO", Db.Scalar("SELECT SHIITO_EXPOR FROM tbl_cpe_cabecera WHERE NUM_CPE = " + doc.NUM_CPE));
            // obtenerDocumento reads the header back by portal number and returns FEC_EMIS as text
            // that starts with the yyyy-MM-dd date.
            Cpe leido = api.obtenerDocumento(doc.NUM_CPE);
            Assert.Equal("00000099", leido.TXT_CORRELATIVO);
            Assert.Equal("CLIENTE API", leido.NOM_RZN_SOC_RECP);
            Assert.StartsWith(DateTime.Today.ToString("yyyy-MM-dd"), leido.FEC_EMIS);
        }
    }
}

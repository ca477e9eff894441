/*
 * Tests the sending side of document processing against the same database. The facts read a
 * document whole, list what waits to be sent, count attempts, record SUNAT answers and error
 * codes, and build and settle daily summaries and void communications. Every fact starts from an
 * issuer id from Cliente, which also stores parameter 020. It then seeds headers through
 * PortalWorkTests.Documento or raw SQL. Calls inside a fact must run in the given order, because
 * each update moves a row into the state the next query looks for; reordering them changes which
 * rows the listings return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SEE_PRISATRO_BE;
using Xunit;

namespace VELVIRIO.Tests
{
    public class SendingTests
    {
        /// <summary>
        /// Today's date in yyyy-MM-dd form, fixed once for the class; used for FEC_EMIS and as the
        /// date argument of date-filtered queries, with a time appended where a datetime is needed.
        /// </summary>
        private static readonly string Hoy = DateTime.Today.ToString("yyyy-MM-dd");
        private static int Doc(int cli, string valores) => PortalWorkTests.Documento(cli, valores);
        private static object Valor(string sql) => Db.Scalar(sql);

        /// <summary>An issuer whose parameter 020 (maximum send attempts) is given.</summary>
        private static int Cliente(int maxIntentos = 2)
        {
            int cli = Db.NuevoCliente();
            // The limit is stored as text; with 2, J31 expects a document to leave the retry list
            // on its third attempt.
            Db.Exec($"INSERT INTO tbl_cliente_parametros VALUES ({cli}, '020', 'INTENTOS', '{maxIntentos}')");
            return cli;
        }

        [Fact]
        public void J30_ReadsADocumentWholeToBuildItsXmlOrPdf()
        {
            int cli = Cliente();
            // Totals chosen so derived values can be traced: 100 taxable base, 2 perception, 118
            // total.
            int num = Doc(cli, $"COD_TIP_CPE = '01', TXT_SERIE = 'F001', TXT_CORRELATIVO = '00000123', FEC_EMIS = '{Hoy}', MNT_TOT_GRAVADAS = 100, MNT_TOT_BASE_IMPONIBLE = 100, MNT_TOT_PERCEPCION = 2, MNT_TOT = 118");
            // Seeds two detail lines of 50 and 68, one credit quota, one advance of 5 and a
            // retention of 3.54, which is the 0.03 rate applied to 118.
            Db.Exec($"INSERT INTO tbl_cpe_det_cabecera (NUM_CPE, COD_CLIENTE_EMIS, NUM_LIN_ITEM, TXT_DESCR_ITEM, IMPORTE_TOTAL_ITEM) VALUES ({num}, {cli}, 1, 'A', 50), ({num}, {cli}, 2, 'B', 68);" +
                    $"INSERT INTO tbl_credito_cuota VALUES ({num}, 1, 118, '2027-01-01'); INSERT INTO tbl_anticipo VALUES ({num}, 'F001', '9', '10', '02', 5);" +
                    $"INSERT INTO tbl_retenciones VALUES ({num}, '62', 0.03, 118, 3.54)");
            var da = new ClsCpe_Cabecera_DA();
            DataTable t = null;
            Assert.True(da.ObtenerCabeceraDA(ref t, "01", num.ToString()));
            // The expected 102 is the 100 base plus the 2 perception, not the 118 total plus 2.
            Assert.Equal(102m, t.Rows[0]["MNT_TOT_MAS_PERCEPCION"]);
            Assert.Equal(100m, t.Rows[0]["SUMATORIA_VAL_VENTA"]);
            da.ObtenerDetCabeceraDA(ref t, num.ToString());
            // Rows come back in line order, so index 1 is item B and its subtotal is its 68
            // import.
            Assert.Equal(68m, t.Rows[1]["SUBTOTAL"]);
            da.ObtenerCreditoCuotaDA(ref t, num.ToString());
            Assert.Single(t.Rows);
            da.ObtenerAnticiposDA(ref t, num.ToString());
            Assert.Equal(5m, t.Rows[0]["MONTO"]);
            da.ObtenerRetencionDA(ref t, num.ToString());
            Assert.Equal(3.54m, t.Rows[0]["RETENCION_MONTO"]);
            // The header is also found by type, series, correlative and issuer, and the lookup
            // returns the same NUM_CPE.
            Assert.True(da.ObtenerIdCabecera(ref t, "01", "F001", "00000123", cli.ToString()));
            Assert.Equal(num, t.Rows[0]["NUM_CPE"]);

            // Retention documents have their own header and detail tables and are read with type
            // 20 and the issuer.
            int ret = Convert.ToInt32(Valor($"INSERT INTO tbl_cpe_cabecera_retencion (COD_CLIENTE_EMIS, COD_TIP_CPE, TXT_SERIE, MNT_TOT_RETENIDO) VALUES ({cli}, '20', 'R001', 30); SELECT LAST_INSERT_ID();"));
            Db.Exec($"INSERT INTO tbl_cpe_det_cabecera_retencion (NUM_CPE, COD_CLIENTE_EMIS, NUM_LIN_ITEM, TXT_SERIE_REL) VALUES ({ret}, {cli}, 1, 'F001'), ({ret}, {cli}, 2, 'F002')");
            Assert.True(da.ObtenerCabeceraRETDA(ref t, "20", ret.ToString(), cli.ToString()));
            Assert.Equal(30m, t.Rows[0]["MNT_TOT_RETENIDO"]);
            Assert.True(da.ObtenerDetCabecera_RETDA(ref t, "20", ret.ToString(), cli.ToString()));
            Assert.Equal(2, t.Rows.Count);

            // The guide table gets its NUM_CPE from the test, as current maximum plus one.
            int guia = Convert.ToInt32(Valor("SELECT COALESCE(MAX(NUM_CPE), 0) + 1 FROM tbl_cpe_cabecera_guia_remision"));
            // The address is set only on the issuer's row, yet the guide header is expected to
            // return it as the remitter address TXT_DMCL_FISC_REM.
            Db.Exec($"UPDATE tbl_cliente SET TXT_DMCL_FISC_EMIS = 'AV. PARTIDA 1' WHERE NUM_COD_CLIENTE = {cli};" +
                    $"INSERT INTO tbl_cpe_cabecera_guia_remision (NUM_CPE, COD_CLIENTE_EMIS, TXT_SERIE, COD_MOT_TRASALADO) VALUES ({guia}, {cli}, 'T001', '01');" +
                    $"INSERT INTO tbl_cpe_det_cabecera_guia_remision (NUM_CPE, NUM_LIN_ITEM, COD_ITEM) VALUES ({guia}, 1, 'X'), ({guia}, 2, 'Y')");
            Assert.True(da.ObtenerCabecera_GUIAREMISION_DA(ref t, guia.ToString()));
            Assert.Equal("AV. PARTIDA 1", t.Rows[0]["TXT_DMCL_FISC_REM"]);
            Assert.True(da.ObtenerDetCabecera_GUIAREMISION_DA(ref t, guia.ToString()));
            Assert.Equal("Y", t.Rows[1]["COD_ITEM"]);

            // The intermediate header is read by type, series and correlative, and its details by
            // the key LAST_INSERT_ID returned.
            int inter = Convert.ToInt32(Valor($"INSERT INTO tbl_cpe_cabecera_inter (COD_CLIENTE_EMIS, COD_TIP_CPE, TXT_SERIE, TXT_CORRELATIVO, MNT_TOT) VALUES ({cli}, '03', 'B001', '7', 59); SELECT LAST_INSERT_ID();"));
            Db.Exec($"INSERT INTO tbl_cpe_det_cabecera_inter (NUM_CPE_INTERMEDIA, COD_CLIENTE_EMIS, NUM_LIN_ITEM) VALUES ({inter}, {cli}, 1), ({inter}, {cli}, 2)");
            Assert.True(da.ObtenerCabeceraPDF_DA(ref t, "20000000001", "03", "B001", "7", cli.ToString()));
            Assert.Equal(59m, t.Rows[0]["MNT_TOT"]);
            Assert.True(da.ObtenerDetCabecera_INTERMEDIA_DA(ref t, "03", inter.ToString(), cli.ToString()));
            Assert.Equal(2, t.Rows.Count);
        }

        [Fact]
        public void J31_ListsWhatWaitsToBeSentCountsAttemptsAndSetsStates()
        {
            int cli = Cliente(maxIntentos: 2);
            int num = Doc(cli, $"COD_TIP_CPE = '01', TXT_SERIE = 'F001', TXT_CORRELATIVO = '1', FEC_EMIS = '{Hoy}', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101'");
            // This boleta carries COD_IDEN_RD 'RC' and is expected to be left out of the retry
            // list, so only the factura remains.
            Doc(cli, $"COD_TIP_CPE = '03', TXT_SERIE = 'B001', TXT_CORRELATIVO = '1', FEC_EMIS = '{Hoy}', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101', COD_IDEN_RD = 'RC'");
            var envio = new Cls_Servicio_Envio_DA();
            DataTable t = null;
            envio.ObtenerReintentosEnvioDA(ref t, cli.ToString());
            Assert.Equal(num, t.Rows.Cast<DataRow>().Single()["NUM_CPE"]);
            var conteo = new DataTable();
            // The date count takes Hoy and must include the factura issued today.
            Assert.True(new ClsCpe_Cabecera_DA().ObtenerConteoRegistrosProcesoDA(Hoy, ref conteo));
            Assert.Contains(conteo.Select(), r => (int)r["NUM_CPE"] == num);

            // Trace with limit 2: after attempts 1 and 2 the retry list still holds the factura,
            // after attempt 3 it holds nothing, and the counter read back equals the loop index
            // each time.
            for (int i = 1; i <= 3; i++)
            {
                Assert.True(envio.ActualizarNum_IntentosDA(num.ToString()));
                ClsCpe_Cabecera_DA.ObternerNumIntentosCabeceraDA(ref t, num.ToString(), cli.ToString());
                Assert.Equal(i, Convert.ToInt32(t.Rows[0]["numIntentos"]));
                envio.ObtenerReintentosEnvioDA(ref t, cli.ToString());
                Assert.Equal(i <= 2 ? 1 : 0, t.Rows.Count);
            }
            // Records the send date, then moves document state to 01 and SUNAT code to 102; the
            // code is then checked directly in the table.
            Assert.True(new ClsCpe_Cabecera_DA().Actualizar_FechaEnvio_Sunat_DA(num.ToString()));
            Assert.True(envio.ActualizarEstadoDocumentoDA("01", num.ToString()));
            Assert.True(envio.ActualizarEstadoSunatDA("102", num.ToString()));
            Assert.Equal("102", Valor("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + num));

            // A retention in state 02 and code 101 is listed for retry; after its send date and
            // state updates it is not.
            int ret = Convert.ToInt32(Valor($"INSERT INTO tbl_cpe_cabecera_retencion (COD_CLIENTE_EMIS, COD_TIP_CPE, COD_ESTADO_DOC, COD_ESTADO_SUNAT) VALUES ({cli}, '20', '02', '101'); SELECT LAST_INSERT_ID();"));
            envio.ObtenerReintentosEnvioRETDA(ref t, cli.ToString());
            Assert.Single(t.Rows);
            Assert.True(new ClsCpe_Cabecera_DA().Actualizar_FechaEnvio_SunatRetencion_DA(ret.ToString(), cli.ToString()));
            Assert.True(envio.ActualizarEstadoDocumentoRETDA(ret.ToString()));
            envio.ObtenerReintentosEnvioRETDA(ref t, cli.ToString());
            Assert.Empty(t.Rows);

            int guia = Convert.ToInt32(Valor("SELECT COALESCE(MAX(NUM_CPE), 0) + 1 FROM tbl_cpe_cabecera_guia_remision"));
            // A type 09 guide in the same pending state is expected at the head of the guide retry
            // list.
            Db.Exec($"INSERT INTO tbl_cpe_cabecera_guia_remision (NUM_CPE, COD_CLIENTE_EMIS, COD_TIP_CPE, COD_ESTADO_DOC, COD_ESTADO_SUNAT) VALUES ({guia}, {cli}, '09', '02', '101')");
            envio.ObtenerReintentosEnvioGuiaRemisionDA(ref t, cli.ToString());
            Assert.Equal(guia, t.Rows[0]["NUM_CPE"]);
            Assert.True(new ClsCpe_Cabecera_DA().Actualizar_FechaEnvio_Sunat_GuiaRemision_DA(guia.ToString()));
        }

        [Fact]
        public void J32_RecordsSunatAnswersOnEachKindOfDocument()
        {
            int cli = Cliente();
            int num = Doc(cli, "COD_TIP_CPE = '01', TXT_SERIE = 'F001', TXT_CORRELATIVO = '1', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101'");
            var da = new ClsCpe_Cabecera_DA();
            var cab = new FAC_CABECERA
            {
                FEC_RECEP_DOC_SUNAT = Hoy + " 12:00:00", FEC_GENE_DOC_SUNAT = Hoy + " 12:00:05", COD_RPTA_ENV_SUNAT = "0 La Factura numero F001-1 ha sido aceptada",
                COD_ESTD_SUNAT = "102", EST_PROCESO = "01", TXT_RESP = "2"
            };
            // The answer text is 43 characters, but the stored COD_RPTA_ENVIO_SUNAT is expected to
            // be only its first 20, '0 La Factura numero ' with the trailing space.
            Assert.True(da.UpdateCabeceraRptaSunat_DA(ref cab, num.ToString()));
            DataRow r = Db.Query("SELECT * FROM tbl_cpe_cabecera WHERE NUM_CPE = " + num).Rows[0];
            Assert.Equal("0 La Factura numero ", r["COD_RPTA_ENVIO_SUNAT"]);
            Assert.Equal("102", r["COD_ESTADO_SUNAT"]);
            // The second update variant is checked only for storing code 103.
            cab.COD_ESTD_SUNAT = "103"; cab.COD_RPTA_ENV_SUNAT = "4252";
            Assert.True(da.UpdateCabeceraRptaSunat2_DA(ref cab, num.ToString()));
            Assert.Equal("103", Valor("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + num));

            // A note seeded with FLAG_NUM_INT 4 and ticket T9; the boleta-note update, keyed by
            // the NUM_CPE inside the object, must reset the counter to 0 and the ticket to an
            // empty string.
            int nota = Doc(cli, "COD_TIP_CPE = '07', TXT_SERIE = 'BC01', TXT_CORRELATIVO = '1', FLAG_NUM_INT = 4, TICKET_ID_RECEP_SUNAT = 'T9'");
            var notaCab = new FAC_CABECERA { NUM_CPE = nota.ToString(), COD_ESTD_SUNAT = "101", EST_PROCESO = "02", TXT_RESP = "0" };
            Assert.True(da.UpdateCabeceraSunatBol_ND_NC_DA(ref notaCab));
            r = Db.Query("SELECT * FROM tbl_cpe_cabecera WHERE NUM_CPE = " + nota).Rows[0];
            Assert.Equal(0, r["FLAG_NUM_INT"]);
            Assert.Equal("", r["TICKET_ID_RECEP_SUNAT"]);

            int ret = Convert.ToInt32(Valor($"INSERT INTO tbl_cpe_cabecera_retencion (COD_CLIENTE_EMIS, COD_TIP_CPE) VALUES ({cli}, '20'); SELECT LAST_INSERT_ID();"));
            // The retention answer also carries the CDR XML and reception time; only the stored
            // code 102 is checked.
            var retCab = new FAC_CABECERA_RET_BE { COD_ESTD_SUNAT = "102", EST_PROCESO = "01", TXT_RESP = "2", DOC_TRIB_XML_RPTA_RET = "<CDR/>", FEC_RECEP_DOC_SUNAT = Hoy + " 12:00:00" };
            Assert.True(da.UpdateCabeceraRptaSunat_RET_DA(ref retCab, ret.ToString()));
            Assert.Equal("102", Valor("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera_retencion WHERE NUM_CPE = " + ret));

            int guia = Convert.ToInt32(Valor("SELECT COALESCE(MAX(NUM_CPE), 0) + 1 FROM tbl_cpe_cabecera_guia_remision"));
            Db.Exec($"INSERT INTO tbl_cpe_cabecera_guia_remision (NUM_CPE, COD_CLIENTE_EMIS, TXT_SERIE, TXT_CORRELATIVO) VALUES ({guia}, {cli}, 'T001', '5')");
            var guiaCab = new FAC_CABECERA_GUIA_REMISION { COD_ESTD_SUNAT = "102", EST_PROCESO = "01", TXT_RESP = "2", TICKET_ID_RECEP_SUNAT = "G1" };
            // The guide answer stores ticket G1; the void update then finds the guide by issuer,
            // series and correlative and sets code 105.
            Assert.True(da.UpdateCabeceraRptaSunat_GUIAREMISION_DA(ref guiaCab, guia.ToString()));
            Assert.Equal("G1", Valor("SELECT TICKET_ID_RECEP_SUNAT FROM tbl_cpe_cabecera_guia_remision WHERE NUM_CPE = " + guia));
            Assert.True(da.UpdateCabeceraRptaSunat_GUIAREMISION_BAJA_DA(cli.ToString(), "T001", "5"));
            Assert.Equal("105", Valor("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera_guia_remision WHERE NUM_CPE = " + guia));
        }

        [Fact]
        public void J33_RecordsSunatErrorCodes()
        {
            int cli = Cliente();
            int num = Doc(cli, "COD_TIP_CPE = '01', TXT_SERIE = 'F001', TXT_CORRELATIVO = '1', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101'");
            int baja = Doc(cli, "COD_TIP_CPE = '01', TXT_SERIE = 'F001', TXT_CORRELATIVO = '1', COD_IDEN_CB = 'C', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101'");
            int ret = Convert.ToInt32(Valor($"INSERT INTO tbl_cpe_cabecera_retencion (COD_CLIENTE_EMIS) VALUES ({cli}); SELECT LAST_INSERT_ID();"));
            int guia = Convert.ToInt32(Valor("SELECT COALESCE(MAX(NUM_CPE), 0) + 1 FROM tbl_cpe_cabecera_guia_remision"));
            Db.Exec($"INSERT INTO tbl_cpe_cabecera_guia_remision (NUM_CPE, COD_CLIENTE_EMIS) VALUES ({guia}, {cli})");
            int res = Convert.ToInt32(Valor($"INSERT INTO tbl_cpe_cabecera_resumen_diario (COD_CLIENTE_EMIS) VALUES ({cli}); SELECT LAST_INSERT_ID();"));
            // INSERT IGNORE leaves an existing 2800 row in place, so repeated runs still insert
            // without error.
            Db.Exec("INSERT IGNORE INTO tbl_errores_sunat VALUES ('2800', 'El dato ingresado en el tipo de documento de identidad del receptor no esta permitido')");
            var da = new ClstblErrores_DA();
            DataTable t = null;
            Assert.True(da.ErroresDA(ref t));
            Assert.Contains(t.Select(), r => (string)r["COD_ERROR_SUNAT"] == "2800");

            // The header update stores the whole text, prefix and quotes included, while the
            // retention and guide updates are expected to keep only the number after
            // 'soap-env:Client.'.
            Assert.True(da.UpdateErrorSunatDA("soap-env:Client.0111 'x'", num.ToString()));
            Assert.Equal("soap-env:Client.0111 'x'", Valor("SELECT COD_ERROR_SUNAT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + num));
            Assert.True(da.UpdateErrorSunatRETDA("soap-env:Client.2800", ret.ToString()));
            Assert.Equal("2800", Valor("SELECT COD_ERROR_SUNAT FROM tbl_cpe_cabecera_retencion WHERE NUM_CPE = " + ret));
            Assert.True(da.UpdateErrorSunatGuiaRemisionDA("soap-env:Client.1033", guia.ToString()));
            Assert.Equal("1033", Valor("SELECT COD_ERROR_SUNAT FROM tbl_cpe_cabecera_guia_remision WHERE NUM_CPE = " + guia));
            // For a void row the error '0098' is expected to be stored as '98', and the row's
            // SUNAT code becomes 104.
            Assert.True(da.UpdateErrorSunatDA_Baja("01", cli.ToString(), "0098", baja.ToString()));
            DataRow r = Db.Query("SELECT * FROM tbl_cpe_cabecera WHERE NUM_CPE = " + baja).Rows[0];
            Assert.Equal("98", r["COD_ERROR_SUNAT"]);
            Assert.Equal("104", r["COD_ESTADO_SUNAT"]);
            // The summary error is written twice, and the later value, 2223, is the one expected
            // in the table.
            Assert.True(da.UpdateErrorSunatDA_Resumen("RC", cli.ToString(), "2220", res.ToString()));
            Assert.True(da.ActualizarCodigoErrorResumenDiario("2223", res.ToString()));
            Assert.Equal("2223", Valor("SELECT COD_ERROR_SUNAT FROM tbl_cpe_cabecera_resumen_diario WHERE NUM_CPE_RESUMEN = " + res));
            // Document number 0 is expected to give false.
            Assert.False(da.UpdateErrorSunatDA("x", "0"));
        }

        [Fact]
        public void J34_BuildsSendsAndSettlesADailySummaryOfBoletas()
        {
            int cli = Cliente();
            // Shared column text for two boletas of today that differ only in correlative; both
            // total 20 and are marked for a summary with COD_IDEN_RD 'RC'.
            string b = $"COD_TIP_CPE = '03', TXT_SERIE = 'B001', FEC_EMIS = '{Hoy} 08:00:00', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101', COD_IDEN_RD = 'RC', MNT_TOT = 20, ESTAD_ITEM = '1', NUM_RUC_EMIS = '20100000001'";
            int b1 = Doc(cli, b + ", TXT_CORRELATIVO = '00000001'");
            int b2 = Doc(cli, b + ", TXT_CORRELATIVO = '00000002'");
            var da = new ClsCpe_Cabecera_DA();
            var envio = new Cls_Servicio_Envio_DA();
            var filtro = new DataTable();
            DataTable cabCliente = null;
            // Fills both ref tables: the boletas chosen for the summary, in the order b1 then b2,
            // and the issuer's header data.
            Assert.True(da.ObtenerCabeceraResumenBolDA(ref filtro, ref cabCliente, Hoy, cli.ToString()));
            Assert.Equal(new[] { b1, b2 }, filtro.Rows.Cast<DataRow>().Select(r => (int)r["NUM_CPE"]));
            Assert.Equal("6", cabCliente.Rows[0]["COD_TIP_NIF_EMIS"]);
            // The pending-state check returns false before today's summary is settled and true
            // after settlement below.
            Assert.False(envio.ValidacionPendienteEstadoResumen_DA(Hoy, cli.ToString()));

            DataTable t = null;
            // No summary exists yet for this issuer today, so contar starts at 0.
            ClsCpe_Cabecera_DA.ObternerCorrelativoResuemnDA(ref t, Hoy, cli.ToString());
            Assert.Equal(0L, t.Rows[0]["contar"]);
            // The new summary's key comes back in a column literally named LAST_INSERT_ID().
            da.InsertarCabeceraResumenDA(ref t, Hoy, cli.ToString(), "1", Hoy);
            string resumen = t.Rows[0]["LAST_INSERT_ID()"].ToString();
            // CPE ids joined by commas, for example '41,42'; the summary link, the boleta update
            // and the final state update all take this form.
            string contenido = b1 + "," + b2;
            Assert.True(da.ActualizarResumenConCpes_DA(contenido, resumen));
            Assert.True(da.ActualizarBoletasParaResumen(cli.ToString(), contenido));
            var pendientes = new DataTable();
            // After linking, the pending summary query returns one row per linked boleta.
            Assert.True(envio.ConsultaPendienteResumen_DA(ref pendientes, cli.ToString()));
            Assert.Equal(2, pendientes.Rows.Count);

            // The ticket text includes the summary key, so the match below is exact; code 101 and
            // process 02 leave the summary waiting for its answer.
            var cab = new FAC_CABECERA { TICKET_ID_RECEP_SUNAT = "TK-" + resumen, COD_ESTD_SUNAT = "101", EST_PROCESO = "02", FEC_ENV_RESUM = DateTime.Now, NUM_CPE = resumen };
            Assert.True(da.UpdateticketSunatResumen_DA(ref cab, resumen));
            ICollection<FAC_CABECERA> conTicket = new List<FAC_CABECERA>();
            // Exactly one summary has a pending ticket, and its CPE list holds both boletas.
            Assert.True(da.ConsultarResumenesConTicketPendientes(ref conTicket, cli.ToString()));
            Assert.Equal("TK-" + resumen, conTicket.Single().TICKET_ID_RECEP_SUNAT);
            ICollection<FAC_DET_RESUMEN> cpes = new List<FAC_DET_RESUMEN>();
            Assert.True(da.ObtenerCpsDelResumen(ref cpes, resumen));
            Assert.Equal(2, cpes.Count);

            cab.COD_ESTD_SUNAT = "102"; cab.EST_PROCESO = "01";
            // Settling takes the CDR dates and response code 0; then both boletas get state 01 and
            // code 102, b1 points at the summary, and the pending-ticket list is empty.
            Assert.True(da.UpdateticketSunatResumen2_DA(cab, new FAC_CDR { IssueDate = Hoy + " 13:00:00", ResponseDate = Hoy + " 13:00:01", ResponseCode = "0" }));
            Assert.True(da.ActualizarEstadoDocSunatRsptSunat_DA(contenido, "01", "102", "", "1"));
            Assert.Equal("102", Valor("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + b2));
            Assert.Equal(resumen, Valor("SELECT NUM_CPE_RESUMEN FROM tbl_cpe_cabecera WHERE NUM_CPE = " + b1).ToString());
            Assert.True(envio.ValidacionPendienteEstadoResumen_DA(Hoy, cli.ToString()));
            conTicket.Clear();
            da.ConsultarResumenesConTicketPendientes(ref conTicket, cli.ToString());
            Assert.Empty(conTicket);

            // With these flags the correlative lookup is expected to return
            // TXT_CORRELATIVO_RESUMEN '1'.
            da.ObtenerCorrelativoDA(ref t, "03", "B001", "00000001", cli.ToString(), false, true);
            Assert.Equal("1", t.Rows[0]["TXT_CORRELATIVO_RESUMEN"]);
            string numCpe = null;
            // Three lookups by type, series and correlative: the NUM_CPE as text, a table with
            // MNT_TOT 20, and a FAC_CABECERA filled with the seeded RUC.
            Assert.True(da.consultaNumcpesBoletasDA(ref numCpe, new FAC_DET_RESUMEN(), "03", "B001", "00000002", cli.ToString()));
            Assert.Equal(b2.ToString(), numCpe);
            Assert.Equal(20m, da.consultaNumcpesBoletasDAIntegracion(ref numCpe, "03", "B001", "00000001", cli.ToString()).Rows[0]["MNT_TOT"]);
            var refCi = new FAC_CABECERA();
            Assert.True(da.consultaNumcpesBoletasRef_For_CI_DA(refCi, "03", "B001", "00000001", cli.ToString()));
            Assert.Equal("20100000001", refCi.NUM_RUC_EMIS);
        }

        [Fact]
        public void J34_RejectedOrRetriableSummariesAndVoidedBoletas()
        {
            int cli = Cliente();
            int boleta = Doc(cli, $"COD_TIP_CPE = '03', TXT_SERIE = 'B002', TXT_CORRELATIVO = '5', FEC_EMIS = '{Hoy}', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101'");
            // A void row for the same boleta series and correlative, marked COD_IDEN_CB 'C'.
            int anulacion = Doc(cli, $"COD_TIP_CPE = '03', TXT_SERIE = 'B002', TXT_CORRELATIVO = '5', FEC_EMIS = '{Hoy}', COD_IDEN_CB = 'C', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101'");
            int res = Convert.ToInt32(Valor($"INSERT INTO tbl_cpe_cabecera_resumen_diario (COD_CLIENTE_EMIS, COD_ESTADO_DOC, COD_ESTADO_SUNAT) VALUES ({cli}, '02', '101'); SELECT LAST_INSERT_ID();"));
            var da = new ClsCpe_Cabecera_DA();
            // True while today's summary filter still picks the boleta; it is checked after each
            // step below.
            Func<bool> elegida = () =>
            {
                var filtro = new DataTable();
                DataTable cabCliente = null;
                Assert.True(da.ObtenerCabeceraResumenBolDA(ref filtro, ref cabCliente, Hoy, cli.ToString()));
                return filtro.Rows.Cast<DataRow>().Any(r => (int)r["NUM_CPE"] == boleta);
            };
            Assert.True(elegida());
            // Linking the boleta to a summary takes it out of the filter.
            Assert.True(da.ActualizarResumenConCpes_DA(boleta.ToString(), res.ToString()));
            Assert.False(elegida());
            // A rejected summary gets code 104, and the retriable update puts it back to 101.
            Assert.True(da.RechazarResumen(res.ToString()));
            Assert.Equal("104", Valor("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera_resumen_diario WHERE NUM_CPE_RESUMEN = " + res));
            Assert.True(da.UpdateticketSunatReintentable_DA(res.ToString()));
            Assert.Equal("101", Valor("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera_resumen_diario WHERE NUM_CPE_RESUMEN = " + res));

            // After the flag and attempt updates FLAG_NUM_INT reads 2; resetting the state to 02
            // and 101 and both values to 0 makes the boleta eligible for a summary again.
            Assert.True(da.ActualizarFlagBoletas_DA(boleta.ToString(), "2"));
            Assert.True(da.ActualizarFlagBoletasNumIntentos_DA(boleta.ToString(), "1"));
            Assert.Equal(2, Valor("SELECT FLAG_NUM_INT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + boleta));
            Assert.True(da.ActualizarEstadoDocSunatRsptSunat_DA(boleta.ToString(), "02", "101", "", "1"));
            Assert.True(da.ActualizarFlagBoletasYNumeroIntentos_DA(boleta.ToString(), "0"));
            Assert.Equal(0, Valor("SELECT FLAG_NUM_INT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + boleta));
            Assert.True(elegida());
            var ticket = new FAC_CABECERA { TICKET_ID_RECEP_SUNAT = "TB" };
            // The boleta ticket update is keyed by NUM_CPE and issuer.
            Assert.True(da.Updateticket_SunatResumen_DA(ref ticket, boleta.ToString(), cli.ToString()));
            Assert.Equal("TB", Valor("SELECT TICKET_ID_RECEP_SUNAT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + boleta));

            var envio = new Cls_Servicio_Envio_DA();
            DataTable t = null;
            // The void list holds only the 'C' row, and moving it on sets its document state to
            // 05.
            envio.ObtenerCbResumenes(ref t, cli.ToString());
            Assert.Equal(anulacion, t.Rows.Cast<DataRow>().Single()["NUM_CPE"]);
            Assert.True(envio.CambioEstadoCbResumenes(cli.ToString(), anulacion.ToString()));
            Assert.Equal("05", Valor("SELECT COD_ESTADO_DOC FROM tbl_cpe_cabecera WHERE NUM_CPE = " + anulacion));

            string aceptar = null;
            // The void order lookup by type, series and correlative returns the void row's
            // NUM_CPE, not the boleta's.
            Assert.True(da.consultaNumcpesOrdenDeAnulacionDA(ref aceptar, "03", "B002", "5", cli.ToString()));
            Assert.Equal(anulacion.ToString(), aceptar);
            // After the summary answer and the void update the boleta carries code 105; the
            // rejected variant stores error 2323 on the void row.
            Assert.True(da.ActualizarBoletasNC_ND_Resumen_DA(boleta.ToString(), Hoy + " 14:00:00", Hoy + " 14:00:00", "0"));
            Assert.True(da.ActualizarBolNotasToAnulacion(boleta.ToString()));
            Assert.Equal("105", Valor("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + boleta));
            Assert.True(da.ActualizarBoletasNC_ND_Resumen_DA_Rechazado(anulacion.ToString(), Hoy + " 14:00:00", Hoy + " 14:00:00", "2323"));
            Assert.Equal("2323", Valor("SELECT COD_ERROR_SUNAT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + anulacion));
        }

        [Fact]
        public void J35_BuildsSendsAndSettlesAVoidCommunication()
        {
            int cli = Cliente(maxIntentos: 5);
            int factura = Doc(cli, $"COD_TIP_CPE = '01', TXT_SERIE = 'F005', TXT_CORRELATIVO = '10', FEC_EMIS = '{Hoy}', COD_ESTADO_DOC = '01', COD_ESTADO_SUNAT = '102'");
            // The void to send, for the accepted factura F005-10; the next row is an earlier void
            // of today, already accepted with void correlative 4.
            int baja = Doc(cli, $"COD_TIP_CPE = '01', TXT_SERIE = 'F005', TXT_CORRELATIVO = '10', FEC_EMIS = '{Hoy}', FEC_GENER_BAJA = '{Hoy} 09:00:00', COD_IDEN_CB = 'C', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101', TXT_DESCR_MOTIVO_BAJA = 'ANULADA'");
            Doc(cli, $"COD_TIP_CPE = '01', TXT_SERIE = 'F005', TXT_CORRELATIVO = '9', FEC_GENER_BAJA = '{Hoy} 07:00:00', COD_IDEN_CB = 'C', COD_ESTADO_DOC = '01', COD_ESTADO_SUNAT = '102', TXT_CORRELATIVO_BAJA = '4'");
            var envio = new Cls_Servicio_Envio_DA();
            var da = new ClsCpe_Cabecera_DA();
            DataTable t = null;
            // Only the pending void is listed here; the stored procedure also lists one row, and
            // the summaries-and-voids procedure returns 0 for another issuer.
            Assert.True(envio.ObtenerPedientesaEnvio_ComunicacionBaja_DA(ref t, cli.ToString()));
            Assert.Equal(baja, t.Rows.Cast<DataRow>().Single()["NUM_CPE"]);
            Assert.True(new ClsConexionMysql().EjecutarConsultaSPBolNotasBaja(cli.ToString(), ref t, "SP_OBTENER_PENDIENTE_TODOS_COM_BAJA"));
            Assert.Single(t.Rows);
            Assert.Equal(0, new ClsConexionMysql().EjecutarConsultaSPBajasBolNotasPorResumen(Db.NuevoCliente().ToString(), Hoy, "SP_FILTRO_RESUMENES_Y_BAJAS"));

            // The void header query for today is expected to return one row with an empty VALID
            // column.
            Assert.True(da.ObtenerCabecera_ComunicacionBajaDA(ref t, "01", Hoy, Hoy, cli.ToString()));
            Assert.Equal("", t.Rows.Cast<DataRow>().Single()["VALID"]);
            // cuenta must come out as 4, matching the earlier void's correlative, so the next void
            // correlative is 5.
            da.ObternerCorrelativoComBaja_DA(ref t, "01", Hoy, cli.ToString());
            int siguiente = Convert.ToInt32(t.Rows[0]["cuenta"]) + 1;
            Assert.Equal(5, siguiente);
            var cab = new FAC_CABECERA { TXT_CORRELATIVO_BAJA = siguiente.ToString(), TICKET_ID_RECEP_SUNAT = "TB-" + baja, COD_ESTD_SUNAT = "101", EST_PROCESO = "02", FEC_ENV_RESUM = DateTime.Now };
            // Stores correlative 5, counts one attempt and stores the ticket; once it has a ticket
            // the void leaves the pending list.
            Assert.True(da.UpdateCorrelativo_SunatBaja_DA(ref cab, "01", cli.ToString(), baja.ToString()));
            Assert.True(envio.ActualizarNum_IntentosBajaDA("01", cli.ToString(), baja.ToString()));
            Assert.True(da.Updateticket_SunatBaja_DA(ref cab, "01", cli.ToString(), baja.ToString()));
            envio.ObtenerPedientesaEnvio_ComunicacionBaja_DA(ref t, cli.ToString());
            Assert.Empty(t.Rows);

            // Voids are grouped by ticket; the group's minimum and maximum NUM_CPE feed the
            // per-ticket lookup, which must return the void with correlative 5.
            Assert.True(envio.ConsultaTicket_Comunicacion_Baja_DA(ref t, cli.ToString()));
            DataRow grupo = t.Rows.Cast<DataRow>().Single();
            Assert.Equal("TB-" + baja, grupo["TICKET_ID_RECEP_SUNAT"]);
            var lista = new List<FAC_CABECERA>();
            FAC_CABECERA uno = null;
            Assert.True(da.ConsultaTicket_Baja_DA(ref lista, ref uno, cli.ToString(), grupo["NUM_CPE_MIN"].ToString(), grupo["NUM_CPE_MAX"].ToString(), "TB-" + baja));
            Assert.Equal("5", lista.Single().TXT_CORRELATIVO_BAJA);

            cab.COD_ESTD_SUNAT = "102"; cab.EST_PROCESO = "01"; cab.TXT_RESP = "2";
            var cdr = new FAC_CDR { IssueDate = Hoy + " 15:00:00", ResponseDate = Hoy + " 15:00:01", ResponseCode = "0", XMLCDR = "<CDR/>" };
            // After the void is settled with a CDR it stays at 102, while the affected factura,
            // found by type, series and correlative, is moved to 105.
            Assert.True(da.UpdateticketSunatBaja2_DA(ref cab, cli.ToString(), baja.ToString(), ref cdr));
            Assert.True(da.Consulta_DocumentosAfect_Bajas_DA(ref t, "01", "F005", "10", cli.ToString()));
            Assert.Equal(factura, t.Rows.Cast<DataRow>().Single()["NUM_CPE"]);
            Assert.True(da.ActualizarEstadoDocumentoAfect_Baja_DA(factura.ToString(), "01", "F005", "10", cli.ToString(), "01", "105", "2"));
            Assert.Equal("105", Valor("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + factura));
            Assert.Equal("102", Valor("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + baja));

            // The second settle variant stores the CDR XML on the void row.
            Assert.True(da.UpdateticketSunatBaja_DA(ref cab, baja.ToString(), "01", ref cdr, cli.ToString()));
            Assert.Equal("<CDR/>", Valor("SELECT TXT_XML_RESPUESTA_SUNAT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + baja));
            // Clearing for resend sets the ticket to NULL, not to an empty string.
            Assert.True(da.ActualizarDatosBajaParaReenvio(baja.ToString()));
            Assert.Equal(DBNull.Value, Valor("SELECT TICKET_ID_RECEP_SUNAT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + baja));
            // The rejection and registration updates are checked only for success; the last call
            // sets document state 06.
            Assert.True(da.UpdateDataSunatRegistroRechazado(baja.ToString(), Hoy + " 16:00:00", Hoy + " 16:00:00", "2324"));
            Assert.True(da.UpdateDataSunatRegistroBaja(baja.ToString(), Hoy + " 16:00:00", Hoy + " 16:00:00", "0"));
            Assert.True(da.ActualizarDatosBajaRechazado(baja.ToString()));
            Assert.True(envio.Actualizar_Cpes_Nunca_Enviados_Baja__DA(baja.ToString()));
            Assert.Equal("06", Valor("SELECT COD_ESTADO_DOC FROM tbl_cpe_cabecera WHERE NUM_CPE = " + baja));
        }
    }
}

/*
 * Tests the portal-facing data access classes against a MySQL database with xUnit facts. Each fact
 * seeds rows with raw SQL, then calls query and update methods and checks the rows they return.
 * Results come back through DataTables passed by ref, so a fact reads a table only after the call
 * has returned true. Most facts filter by the issuer id they get at the start, so rows from other
 * facts do not change their counts. The probe fact works the other way: it compares counts taken
 * before and after each change. The static Documento helper is also used by SendingTests to insert
 * document headers.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace VELVIRIO.Tests
{
    public class PortalWorkTests
    {
        /// <summary>A portal document stored directly; returns its NUM_CPE.</summary>
        public static int Documento(int cli, string valores)
        {
            // The valores text is placed after the issuer column, so callers pass comma-separated
            // column = value pairs in MySQL INSERT ... SET form; the second statement selects the
            // generated key, which becomes the returned NUM_CPE.
            return Convert.ToInt32(Db.Scalar("INSERT INTO tbl_cpe_cabecera SET COD_CLIENTE_EMIS = " + cli + ", " + valores + "; SELECT LAST_INSERT_ID();"));
        }

        [Fact]
        public void J23_ReportsStatesAndAnswersOnceThenFlagsThemReported()
        {
            int cli = Db.NuevoCliente();
            // Kept in a variable because the flag update below names this document by its
            // intermediate number; the second document, 7002, is the one expected to stay listed.
            int fk = 7001;
            // Both documents start in document state 02, SUNAT code 101 and TXT_RESP '0', the
            // values under which the two state listings below are expected to return both rows.
            int num = Documento(cli, $"FK_NUM_CPE_INTERMEDIA = {fk}, COD_TIP_CPE = '01', TXT_SERIE = 'F001', TXT_CORRELATIVO = '1', COD_TIP_ESCENARIO = '01', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101', TXT_RESP = '0'");
            Documento(cli, $"FK_NUM_CPE_INTERMEDIA = 7002, COD_TIP_CPE = '01', TXT_SERIE = 'F001', TXT_CORRELATIVO = '2', COD_TIP_ESCENARIO = '01', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101', TXT_RESP = '0'");
            var da = new ClsConsultasMysql_DA();
            DataTable t = null;
            Assert.True(da.ObjConsultaEstado_EnvioPortalCpes_DA(ref t, cli.ToString(), "01"));
            Assert.Equal(2, t.Rows.Count);
            Assert.True(da.ObjConsultaEstado_CpesEnvioSunat_DA(ref t, cli.ToString()));
            Assert.Equal(2, t.Rows.Count);

            // Moves every document of this issuer to state 01, code 102 and TXT_RESP '2', which
            // the answer listing is expected to select.
            Db.Exec($"UPDATE tbl_cpe_cabecera SET COD_ESTADO_DOC = '01', COD_ESTADO_SUNAT = '102', TXT_RESP = '2' WHERE COD_CLIENTE_EMIS = {cli}");
            Assert.True(da.ObjConsultaResp_CpesEnvioSunat_DA(ref t, cli.ToString(), "01"));
            Assert.Equal(2, t.Rows.Count);
            // Flags only the first document, named by type, NUM_CPE, intermediate number and
            // issuer; the repeated listing must then hold just 7002, so a flagged answer is not
            // reported again.
            Assert.True(da.ActualizarFlag_RespDA("01", "01", num.ToString(), fk.ToString(), cli.ToString()));
            da.ObjConsultaResp_CpesEnvioSunat_DA(ref t, cli.ToString(), "01");
            Assert.Equal(7002, Convert.ToInt32(t.Rows.Cast<DataRow>().Single()["FK_NUM_CPE_INTERMEDIA"]));
            da.ObjConsultaEstado_SUNAT_DA(ref t, cli.ToString());
            Assert.Single(t.Rows);

            // A retention row with TXT_RESP '2' goes through the same cycle in its own table:
            // listed once, flagged by its type, number 7003 and issuer, then no longer listed.
            Db.Exec($"INSERT INTO tbl_cpe_cabecera_retencion (COD_CLIENTE_EMIS, FK_NUM_CPE_INTERMEDIA, COD_TIP_CPE, COD_ESTADO_DOC, TXT_RESP) VALUES ({cli}, 7003, '20', '01', '2')");
            Assert.True(da.ObjConsultaResp_CpesEnvioSunat_Retencion_DA(ref t, cli.ToString()));
            Assert.Single(t.Rows);
            Assert.True(da.ActualizarFlag_RespRetencionDA("20", "01", "7003", cli.ToString()));
            da.ObjConsultaResp_CpesEnvioSunat_Retencion_DA(ref t, cli.ToString());
            Assert.Empty(t.Rows);
        }

        [Fact]
        public void J24_KeepsThePortalIssuers()
        {
            string ruc = Db.Ruc();
            var da = new ClsConsultasMysql_DA();
            // The name and street contain single quotes, so the equality checks below show they
            // are stored and read back unchanged.
            Assert.True(da.ObjQueryInsertarCliente_DA(ruc, "D'ONOFRIO SAC", "JR. O'HIGGINS 1", "URB", "LIMA", "LIMA", "LINCE", "150116"));
            DataTable t = null;
            Assert.True(da.ObjConsultar_Cliente_DA(ref t, ruc));
            Assert.Equal("JR. O'HIGGINS 1", t.Rows[0]["TXT_DMCL_FISC_EMIS"]);
            // The portal update rewrites the same issuer, found by RUC, with a new name and
            // address; the next lookup must return the new name.
            Assert.True(da.ObjActualizarCliente_Portal_DA(ruc, "PORTAL D'ONOFRIO S.A.C.", "JR. UNO 1", "URB", "LIMA", "LIMA", "LINCE", "150116", "RS-034"));
            Assert.True(da.ObjConsultar_Cliente_DA(ref t, ruc));
            Assert.Equal("PORTAL D'ONOFRIO S.A.C.", t.Rows[0]["NOM_RZN_SOC_EMIS"]);
            // Both issuer listings are checked by presence only, because other issuers appear in
            // them too.
            Assert.True(da.ConsultaClientesPortal_DA(ref t));
            Assert.Contains(t.Select(), r => (string)r["NUM_RUC_EMIS"] == ruc);
            Assert.True(da.ConsultaClientesInter_DA(ref t));
            Assert.Contains(t.Select(), r => (string)r["NUM_RUC_EMIS"] == ruc);
            // Marks only this issuer as UBL 2.1; the UBL listing must then include it and contain
            // no row whose TXT_VERS_UBL differs from '2.1'.
            Db.Exec($"UPDATE tbl_cliente SET TXT_VERS_UBL = '2.1' WHERE NUM_RUC_EMIS = '{ruc}'");
            Assert.True(da.ConsultaClientesPortal_UBL_2_1_DA(ref t));
            Assert.Contains(t.Select(), r => (string)r["NUM_RUC_EMIS"] == ruc);
            Assert.DoesNotContain(t.Select(), r => (string)r["TXT_VERS_UBL"] != "2.1");
        }

        [Fact]
        public void J25_KeepsAnIssuersSunatMailCertificateAndPathParameters()
        {
            string ruc = Db.Ruc();
            int cli = Db.NuevoCliente(ruc);
            // Six parameter rows are seeded, each with name P plus its code and an empty value;
            // the updates below are checked by reading some of them back.
            foreach (string cod in new[] { "001", "004", "005", "007", "018", "020" })
                Db.Exec($"INSERT INTO tbl_cliente_parametros VALUES ({cli}, '{cod}', 'P{cod}', '')");
            var da = new ClsConsultasMysql_DA();
            // The second value contains a quote and is expected to land in parameter 005; the same
            // call for issuer 999999, which gets no parameter rows here, is expected to return
            // false.
            Assert.True(da.ObjActualizar_SunatDA("MODDATOS", "mod'datos", "correo@empresa.pe", "x", "smtp", "587", "1", "ventas@empresa.pe", cli.ToString()));
            Assert.False(da.ObjActualizar_SunatDA("U", "P", "", "", "", "", "", "", "999999"));
            // The backslashed output path is expected unchanged under 018, and the twelfth value,
            // '3', under 020.
            Assert.True(da.ObjActualizarParam_Logo_DiasEnvio_SunatDA("beta", "C:\\plantillas", "cla've", "cert.pfx", "C:\\tmp", "C:\\firmado", "1", "1", "1", "C:\\pdf\\salida", "logo.png", "3", "0", "1", cli.ToString()));
            DataTable t = null;
            Assert.True(da.ObtenerClienteParametro_Sunat_DA(ref t, cli.ToString()));
            Assert.Equal("mod'datos", t.Select("COD_PARAMETRO = '005'")[0]["TXT_VALOR_PARAMETRO"]);
            Assert.Equal("C:\\pdf\\salida", t.Select("COD_PARAMETRO = '018'")[0]["TXT_VALOR_PARAMETRO"]);
            Assert.Equal("3", t.Select("COD_PARAMETRO = '020'")[0]["TXT_VALOR_PARAMETRO"]);
            Assert.True(da.ObjConsultar_SUNAT_DA(ref t, ruc));
            // The SUNAT listing by RUC is expected to return four of the six seeded parameters.
            Assert.Equal(4, t.Rows.Count);
            // Row index 1 must hold MODDATOS, the first argument of the SUNAT update, so this
            // check depends on the row order ObtenerParametrosDA returns.
            Assert.True(new Cls_Parametros_DA().ObtenerParametrosDA(ref t, cli.ToString()));
            Assert.Equal("MODDATOS", t.Rows[1]["TXT_VALOR_PARAMETRO"]);
        }

        /// <summary>
        /// Runs one probe on a new data access object and an empty DataTable; the probe must return
        /// true and fill at least one row, whose cantidad column is read as a long count.
        /// </summary>
        private static long Cantidad(Func<ClsConsultasMysql_DA, DataTable, bool> sonda)
        {
            var t = new DataTable();
            Assert.True(sonda(new ClsConsultasMysql_DA(), t));
            return Convert.ToInt64(t.Rows[0]["cantidad"]);
        }

        [Fact]
        public void J26_ProbesAnswerWhetherWorkIsWaiting()
        {
            int cli = Db.NuevoCliente();
            // Each entry pairs a count probe with its table, the SET text that makes a row pending
            // for that probe, and the SET text that makes it no longer pending.
            var sondas = new (Func<ClsConsultasMysql_DA, DataTable, bool> sonda, string tabla, string pendiente, string hecho)[]
            {
                ((d, t) => d.ConsultaCantidadCorreosPendientes_DA(ref t), "tbl_cpe_cabecera", "COD_ESTADO_DOC = '01', FLAG_CORREO = '0', TXT_CORREO_ADQUIRIENTE = 'a@b.pe'", "FLAG_CORREO = '1'"),
                ((d, t) => d.ConsultaCantidadTicketsResumPendientes_DA(ref t), "tbl_cpe_cabecera_resumen_diario", "COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101', TICKET_ID_RECEP_SUNAT = 'T'", "COD_ESTADO_DOC = '01'"),
                ((d, t) => d.ConsultaCantidadTicketsBaja_DA(ref t), "tbl_cpe_cabecera", "COD_IDEN_CB = 'C', TXT_SERIE = 'F001', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101', TICKET_ID_RECEP_SUNAT = 'T'", "COD_ESTADO_SUNAT = '102'"),
                ((d, t) => d.ConsultaCantidadComunicacionesBaja_DA(ref t), "tbl_cpe_cabecera", "COD_IDEN_CB = 'C', TXT_SERIE = 'F001', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101'", "TICKET_ID_RECEP_SUNAT = 'T'"),
                ((d, t) => d.ConsultaCantidadCpesPorDeclarar_DA(ref t), "tbl_cpe_cabecera", "TXT_SERIE = 'F001', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101'", "COD_ESTADO_DOC = '01'"),
                ((d, t) => d.ConsultaCantidadCpesGuiaRemisionPorDeclarar_DA(ref t), "tbl_cpe_cabecera_guia_remision", "COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101'", "COD_ESTADO_DOC = '01'"),
                ((d, t) => d.ConsultaCantidadCpesGuiaRemisionPorCargar_DA(ref t), "tbl_cpe_cabecera_guia_remision", "FLAG_CARGA = '0'", "FLAG_CARGA = '1'"),
                ((d, t) => d.ConsultaCantidadCpesPorGenerarResumen_DA(ref t), "tbl_cpe_cabecera", "TXT_SERIE = 'B001', COD_IDEN_RD = 'RC', COD_ESTADO_DOC = '02', COD_ESTADO_SUNAT = '101'", "NUM_CPE_RESUMEN = 1, FLAG_ENVIO_BOLETAS = '1'"),
            };
            foreach (var s in sondas)
            {
                // Counts are compared against this baseline because rows of other issuers in the
                // same tables are counted too.
                long antes = Cantidad(s.sonda);
                // Guide rows get an explicit NUM_CPE equal to the table's current maximum plus
                // one, for example 42 when the maximum is 41; the other tables use the key that
                // LAST_INSERT_ID returns.
                string clave = s.tabla == "tbl_cpe_cabecera_guia_remision" ? "NUM_CPE = " + (Convert.ToInt32(Db.Scalar("SELECT COALESCE(MAX(NUM_CPE), 0) + 1 FROM tbl_cpe_cabecera_guia_remision"))) + ", " : "";
                // For guide rows, the column the other guide probe tests gets a non-pending value:
                // the load probe's row gets COD_ESTADO_DOC '01' and the declare probe's row gets
                // FLAG_CARGA '1', so each row is pending only for the probe under test.
                string fila = clave == "" ? "" : s.pendiente.Contains("FLAG_CARGA") ? "COD_ESTADO_DOC = '01', " : "FLAG_CARGA = '1', ";
                int id = Convert.ToInt32(Db.Scalar($"INSERT INTO {s.tabla} SET {clave}COD_CLIENTE_EMIS = {cli}, {fila}{s.pendiente}; SELECT LAST_INSERT_ID();"));
                Assert.Equal(antes + 1, Cantidad(s.sonda));
                Db.Exec($"UPDATE {s.tabla} SET {s.hecho} WHERE COD_CLIENTE_EMIS = {cli}");
                Assert.Equal(antes, Cantidad(s.sonda));
                // The done update touches every row of this issuer in the table, and several
                // probes share tbl_cpe_cabecera, so a leftover row could shift the next probe's
                // count.
                Db.Exec($"DELETE FROM {s.tabla} WHERE COD_CLIENTE_EMIS = {cli}");
            }
        }

        [Fact]
        public void J27_FindsDocumentsToMailAndFlagsTheResult()
        {
            int cli = Db.NuevoCliente();
            // Recipient id shared by the two mailable documents; the mail address lookup below
            // searches by it.
            string recp = "1" + Db.Ruc();
            // State 02 with no mail address or attachments: it is left out of the pending mail
            // list, and the attachment lookup for it is expected to return false.
            int sinPdf = Documento(cli, "COD_TIP_CPE = '01', TXT_SERIE = 'F001', TXT_CORRELATIVO = '3', COD_ESTADO_DOC = '02'");
            // The only document with XML, CDR and PDF; the PDF is a short binary literal whose
            // bytes are checked as ASCII below.
            int uno = Documento(cli, $"COD_TIP_CPE = '01', TXT_SERIE = 'F001', TXT_CORRELATIVO = '1', COD_ESTADO_DOC = '01', NUM_IDEN_RECP = '{recp}', TXT_CORREO_ADQUIRIENTE = 'compras@cliente.pe', NUM_RUC_EMIS = '20100000001', TXT_XML_ENVIO_SUNAT = '<Invoice/>', TXT_XML_RESPUESTA_SUNAT = '<CDR/>', TXT_PDF_CPE = x'255044462D'");
            int dos = Documento(cli, $"COD_TIP_CPE = '03', TXT_SERIE = 'B001', TXT_CORRELATIVO = '2', COD_ESTADO_DOC = '01', NUM_IDEN_RECP = '{recp}', TXT_CORREO_ADQUIRIENTE = 'compras@cliente.pe'");
            var correo = new Cls_EnvioCorreo_DA();
            DataTable t = new DataTable();
            // Both data access classes are expected to list the same two state 01 documents that
            // have a mail address.
            Assert.True(correo.ObtenerPendienteEnvioCorreo_DA(ref t, cli.ToString()));
            Assert.Equal(2, t.Rows.Count);
            DataTable t2 = new DataTable();
            Assert.True(new ClsConsultasMysql_DA().ObtenerPendienteEnvioCorreo_DA(ref t2, cli.ToString()));
            Assert.Equal(2, t2.Rows.Count);
            Assert.True(correo.ObtieneCorreoCliente(ref t, recp));
            Assert.Equal("compras@cliente.pe", t.Rows[0]["TXT_CORREO_ADQUIRIENTE"]);

            string ruc = null, tipo = null, serie = null, correlativo = null, xml = null, cdr = null;
            byte[] pdf = null;
            // Finds the document by NUM_CPE and type and fills the ref outputs, including the PDF
            // byte array.
            Assert.True(new Cls_Doc_Adjuntos_DA().GetDocAdjuntos_DA(uno.ToString(), "01", ref ruc, ref tipo, ref serie, ref correlativo, ref xml, ref cdr, ref pdf));
            Assert.Equal("<CDR/>", cdr);
            Assert.Equal("%PDF-", System.Text.Encoding.ASCII.GetString(pdf));
            Assert.False(new Cls_Doc_Adjuntos_DA().GetDocAdjuntos_DA(sinPdf.ToString(), "01", ref ruc, ref tipo, ref serie, ref correlativo, ref xml, ref cdr, ref pdf));

            // One document is marked as mailed and the other as failed; either way it must drop
            // out of the pending list.
            Assert.True(correo.ActualizarEstadoCorreo_DA(uno.ToString(), "01", cli.ToString()));
            Assert.True(correo.ActualizarEstadoCorreoErroneo_DA(dos.ToString()));
            t = new DataTable();
            correo.ObtenerPendienteEnvioCorreo_DA(ref t, cli.ToString());
            Assert.Empty(t.Rows);
        }

        [Fact]
        public void J28_LogsInAndBuildsTheMenu()
        {
            string ruc = Db.Ruc();
            int cli = Db.NuevoCliente(ruc);
            string usuario = "portal" + ruc;
            // The password is stored as given; login succeeds only for that exact text.
            Db.Exec($"INSERT INTO tbl_usuario (COD_USUARIO, PASSWORD, Flag_Estado, NUM_RUC_EMIS, ID_PERFIL) VALUES ('{usuario}', 'secreta', '1', '{ruc}', 1)");
            // INSERT IGNORE keeps the fixed profile and option ids from clashing with rows already
            // present; profile 1 gets 901 and 902, which the last value places under 901, while
            // 903 belongs only to profile 2.
            Db.Exec("INSERT IGNORE INTO tbl_perfil VALUES (1), (2); INSERT IGNORE INTO tbl_opciones VALUES (901, 'Documentos', '/docs', '1', 0), (902, 'Consulta', '/docs/consulta', '1', 901), (903, 'Usuarios', '/admin', '1', 0);" +
                    "INSERT IGNORE INTO tbl_perfil_opcion VALUES (1, 901), (1, 902), (2, 903)");
            var da = new ClsUsuario_DA();
            DataTable t = null;
            Assert.True(da.ObtenerUsuarioDA(ref t, usuario, "secreta"));
            Assert.False(da.ObtenerUsuarioDA(ref t, usuario, "errada"));
            Assert.True(da.Consulta_Usuario_ClienteDA(ref t, usuario, "secreta"));
            Assert.Equal(cli, Convert.ToInt32(t.Rows[0]["NUM_COD_CLIENTE"]));
            Assert.False(da.Consulta_Usuario_ClienteDA(ref t, usuario, "errada"));

            var menu = new ClsMenu_DA();
            // The main menu must hold the profile's top-level option, but neither another
            // profile's option nor the child option.
            Assert.True(menu.ObtenermenuPrincipal_DA(ref t, usuario));
            Assert.Contains(t.Select(), r => (string)r["URL_PAGINA"] == "/docs");
            Assert.DoesNotContain(t.Select(), r => (string)r["URL_PAGINA"] == "/admin");
            Assert.DoesNotContain(t.Select(), r => (string)r["URL_PAGINA"] == "/docs/consulta");
            // Asking for the children of 901 returns the option the main menu left out.
            Assert.True(menu.ObtenerSubmenuPrincipal_DA(ref t, usuario, 901));
            Assert.Contains(t.Select(), r => (string)r["URL_PAGINA"] == "/docs/consulta");
            new ClsTablasSecundarias_DA().ObtenerMenuPrincipal(ref t);
            Assert.Contains(t.Select(), r => (string)r["URL_PAGINA"] == "/docs");
        }
    }
}

/*
 * Runs the intermediate-database data access classes end to end against MySQL. Helpers create an
 * issuer with two intermediate parameters and build a header plus two lines. Factura saves a full
 * invoice through Cls_Proceso_Carga_DA and returns the number written back into NUM_CPE, which
 * later queries use as NUM_CPE_INTERMEDIA. The tests then read that document through the
 * pending-load queries, flag it as loaded, record SUNAT answers and states on it, list it for the
 * portal, and maintain issuers, their parameters and web-service users.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SEE_PRISATRO_BE;
using Xunit;

namespace VELVIRIO.Tests
{
    public class IntermediateTests
    {
        /// <summary>An issuer (tbl_cliente, read as tbl_cliente_inter) with its parameters 001 and 004.</summary>
        private static int ClienteIntermedio(int? codigo = null)
        {
            // Passing an existing code reuses that issuer instead of creating a new one. J18 does
            // this for an issuer it created through the data access class.
            int cli = codigo ?? Db.NuevoCliente();
            // The rows are inserted without a column list, so each tuple must follow the table's
            // column order. J18 later overwrites these values and expects produccion and USUARIO2.
            Db.Exec($"INSERT INTO tbl_cliente_parametros_inter VALUES ({cli}, '001', 'SERVICIO', 'beta'), ({cli}, '004', 'USUARIO SOL', 'MODDATOS')");
            return cli;
        }

        /// <summary>
        /// All header values are strings. MNT_TOT 118.00 equals the two 59.00 lines from Lineas,
        /// and the empty COD_IDEN_CB marks a normal document, unlike the 'C' in J14.
        /// </summary>
        private static FAC_CABECERA_INTER Cabecera(int cli, string tipo, string serie, string correlativo) => new FAC_CABECERA_INTER
        {
            COD_CLIENTE_EMIS = cli.ToString(), COD_TIP_CPE = tipo, COD_MND = "PEN", TXT_SERIE = serie, TXT_CORRELATIVO = correlativo,
            FEC_EMIS = Llamada.Hoy, HORA_EMIS = "10:00:00", NUM_IDEN_RECP = "20100070970", NOM_RZN_SOC_RECP = "RECEPTOR", MNT_TOT = "118.00",
            MNT_TOT_IGV = "18.00", MNT_TOT_ICBPER = "0.00", COD_IDEN_CB = ""
        };

        /// <summary>
        /// Both lines carry the issuer code. J15 depends on their order when it reads SEGUNDO from
        /// the second row.
        /// </summary>
        private static List<FAC_DET_CABECERA_INTER> Lineas(int cli) => new List<FAC_DET_CABECERA_INTER>
        {
            new FAC_DET_CABECERA_INTER { NUM_LIN_ITEM = "1", COD_UNID_ITEM = "NIU", CANT_UNID_ITEM = "1", TXT_DESCR_ITEM = "PRIMERO", COD_CLIENTE_EMIS = cli.ToString(), IMPORTE_TOTAL_ITEM = "59.00" },
            new FAC_DET_CABECERA_INTER { NUM_LIN_ITEM = "2", COD_UNID_ITEM = "NIU", CANT_UNID_ITEM = "1", TXT_DESCR_ITEM = "SEGUNDO", COD_CLIENTE_EMIS = cli.ToString(), IMPORTE_TOTAL_ITEM = "59.00" }
        };

        /// <summary>
        /// Saves an invoice with two instalments, one advance and a retention, then parses the
        /// number the data access method assigned into cab.NUM_CPE. Callers use that number as
        /// NUM_CPE_INTERMEDIA.
        /// </summary>
        private static int Factura(Cls_Proceso_Carga_DA da, int cli, string correlativo)
        {
            var cab = Cabecera(cli, "01", "F010", correlativo);
            // The retention amount 3.54 is 0.03 of the 118.00 base. J12 reads 3.54 back from
            // tbl_retenciones_inter.
            cab.RETENCION_CODIGO = "62"; cab.RETENCION_FACTOR = "0.03"; cab.RETENCION_BASE = "118.00"; cab.RETENCION_MONTO = "3.54";
            // The instalments total 50.00 + 68.00 = 118.00, the invoice total. They carry no
            // NUM_CUOTA, yet J12 finds MAX(NUM_CUOTA) equal to 2, so the insert numbers them.
            var cuotas = new List<FAC_CREDITO_CUOTA_INTER>
            {
                new FAC_CREDITO_CUOTA_INTER { MNTO_CRDT_CTA = "50.00", FCH_CTA = "2027-01-10" },
                new FAC_CREDITO_CUOTA_INTER { MNTO_CRDT_CTA = "68.00", FCH_CTA = "2027-02-10" }
            };
            var anticipos = new List<FAC_ANTICIPO_INTER> { new FAC_ANTICIPO_INTER { Txt_serie_anticipo = "F010", Txt_correlativo_anticipo = "1", Cod_afectacion_igv = "10", Mnt_anticipo = "10.00", Txt_cod_cpe_anticipo = "02" } };
            string mensaje = null;
            // Header, lines, instalments and advances all go through one call. On success,
            // cab.NUM_CPE holds the new intermediate number.
            Assert.True(da.ObjInsertar_Cpes_Intermedia_DA(cab, Lineas(cli), cuotas, anticipos, ref mensaje));
            return int.Parse(cab.NUM_CPE);
        }

        [Fact]
        public void J12_WritesAnInvoiceWithLinesInstalmentsAdvanceAndRetention()
        {
            int cli = ClienteIntermedio();
            int num = Factura(new Cls_Proceso_Carga_DA(), cli, "00000001");
            Assert.Equal("F010", Db.Scalar("SELECT TXT_SERIE FROM tbl_cpe_cabecera_inter WHERE NUM_CPE_INTERMEDIA = " + num));
            // COUNT(*) comes back as a long. Assert.Equal compares boxed values by type, so the
            // expected value must be 2L, not 2.
            Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM tbl_cpe_det_cabecera_inter WHERE NUM_CPE_INTERMEDIA = " + num));
            // The MAX value is compared through ToString, so the check holds whether the column
            // returns a number or text.
            Assert.Equal("2", Db.Scalar("SELECT MAX(NUM_CUOTA) FROM tbl_credito_cuota_inter WHERE NUM_CPE_INTERMEDIA = " + num).ToString());
            // Decimal columns come back as decimal, hence 10m and 3.54m.
            Assert.Equal(10m, Db.Scalar("SELECT MONTO FROM tbl_anticipo_inter WHERE NUM_CPE_INTERMEDIA = " + num));
            Assert.Equal(3.54m, Db.Scalar("SELECT RETENCION_MONTO FROM tbl_retenciones_inter WHERE NUM_CPE_INTERMEDIA = " + num));
        }

        [Fact]
        public void J13_WritesACreditNoteWithLinesAndInstalments()
        {
            int cli = ClienteIntermedio();
            // Type 07 with reference fields that point at invoice F010-00000001. The insert fills
            // nota.NUM_CPE, which then serves as the intermediate key.
            var nota = Cabecera(cli, "07", "FC01", "00000002");
            nota.COD_TIP_NC_ND_REF = "01"; nota.TXT_SERIE_REF = "F010"; nota.TXT_CORRELATIVO_CPE_REF = "00000001"; nota.COD_CPE_REF = "01";
            nota.FEC_EMIS_REF = DateTime.Today.ToString("yyyy-MM-dd"); nota.TXT_SUSTENTO = "DEVOLUCION";
            // Unlike in Factura, this instalment supplies its own NUM_CUOTA.
            var cuotas = new List<FAC_CREDITO_CUOTA_INTER> { new FAC_CREDITO_CUOTA_INTER { NUM_CUOTA = "1", MNTO_CRDT_CTA = "118.00", FCH_CTA = "2027-01-10" } };
            string mensaje = null;
            // The note insert takes no advances list. It still stores both lines and the single
            // 118.00 instalment.
            Assert.True(new Cls_Proceso_Carga_DA().ObjInsertar_Cpes_Notas_Intermedia_DA(nota, Lineas(cli), cuotas, ref mensaje));
            DataRow r = Db.Query("SELECT * FROM tbl_cpe_cabecera_inter WHERE NUM_CPE_INTERMEDIA = " + nota.NUM_CPE).Rows[0];
            Assert.Equal("DEVOLUCION", r["TXT_SUSTENTO"]);
            Assert.Equal("F010", r["TXT_SERIE_REF"]);
            Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM tbl_cpe_det_cabecera_inter WHERE NUM_CPE_INTERMEDIA = " + nota.NUM_CPE));
            // The column is MNT_CRDT_CTA, while the entity property is MNTO_CRDT_CTA.
            Assert.Equal(118m, Db.Scalar("SELECT MNT_CRDT_CTA FROM tbl_credito_cuota_inter WHERE NUM_CPE_INTERMEDIA = " + nota.NUM_CPE));
        }

        [Fact]
        public void J14_WritesAVoidRequest()
        {
            int cli = ClienteIntermedio();
            // A void request fills only identity fields plus COD_IDEN_CB 'C', the void date and
            // the reason. It is stored in the same header table as invoices.
            var baja = new FAC_CABECERA_INTER
            {
                COD_CLIENTE_EMIS = cli.ToString(), COD_TIP_CPE = "01", TXT_SERIE = "F010", TXT_CORRELATIVO = "00000001", FEC_EMIS = Llamada.Hoy,
                FEC_GENER_BAJA = Llamada.Hoy, COD_IDEN_CB = "C", TXT_DESCR_MOTIVO_BAJA = "ERROR EN RUC"
            };
            string mensaje = null;
            Assert.True(new Cls_Proceso_Carga_DA().ObjInsertar_Cpes_CB_Intermedia_DA(baja, ref mensaje));
            DataRow r = Db.Query("SELECT * FROM tbl_cpe_cabecera_inter WHERE NUM_CPE_INTERMEDIA = " + baja.NUM_CPE).Rows[0];
            Assert.Equal("C", r["COD_IDEN_CB"]);
            Assert.Equal("ERROR EN RUC", r["TXT_DESCR_MOTIVO_BAJA"]);
        }

        [Fact]
        public void J15_PicksUpPendingDocumentsOnceAndFlagsThem()
        {
            var da = new Cls_Proceso_Carga_DA();
            int cli = ClienteIntermedio();
            int num = Factura(da, cli, "00000003");
            DataTable t = new DataTable();
            // ConsultaClientesPortal_DA refills t with issuers, and the new issuer must appear
            // among them.
            Assert.True(da.ConsultaClientesPortal_DA(ref t));
            Assert.Contains(t.Select(), r => Convert.ToInt32(r["NUM_COD_CLIENTE"]) == cli);

            // The same DataTable is refilled by ref on every call, so each assertion sees only the
            // latest query. Rows[0] is this document because the fresh issuer has just this one
            // pending.
            Assert.True(da.ObjClsConsulta_BD_Intermedia_DA(ref t, cli.ToString()));
            Assert.Equal(num, Convert.ToInt32(t.Rows[0]["NUM_CPE_INTERMEDIA"]));
            // The detail, instalment, advance and retention queries ignore their return values
            // here; only the refilled table is checked.
            da.ObjClsConsultaDet_BD_Intermedia_DA(ref t, num.ToString(), cli.ToString());
            Assert.Equal("SEGUNDO", t.Rows[1]["TXT_DESCR_ITEM"]);
            da.ObjClsConsultaCred_Cuota_Intermedia_DA(ref t, num.ToString());
            Assert.Equal(2, t.Rows.Count);
            da.ObjClsConsultaAnticipo_Intermedia_DA(ref t, num.ToString());
            Assert.Equal(10m, t.Rows[0]["MONTO"]);
            da.ObjClsConsultaRetenciones_Intermedia_DA(ref t, num.ToString());
            Assert.Equal("62", t.Rows[0]["RETENCION_CODIGO"]);

            // Once both copies are flagged, the pending query for this issuer returns no rows and
            // the intermediate header's FLAG_ENVIO reads '1'.
            Assert.True(da.ActualizarFlagCarga_DA(num));
            Assert.True(da.ActualizarFlagCarga_Intermedia_DA(num));
            da.ObjClsConsulta_BD_Intermedia_DA(ref t, cli.ToString());
            Assert.Equal(0, t.Rows.Count);
            Assert.Equal("1", Db.Scalar("SELECT FLAG_ENVIO FROM tbl_cpe_cabecera_inter WHERE NUM_CPE_INTERMEDIA = " + num));
        }

        [Fact]
        public void J16_RecordsSunatAnswerAndStateOnAnIntermediateDocument()
        {
            int cli = ClienteIntermedio();
            int num = Factura(new Cls_Proceso_Carga_DA(), cli, "00000004");
            var da = new Cls_Consulta_BD_Intermedia_DA();
            string hoy = DateTime.Today.ToString("yyyy-MM-dd");
            // Fourteen positional strings. The seventh is stored as COD_ESTADO_SUNAT and the
            // fourth, a yyyy-MM-dd HH:mm:ss string, as FECHA_RECP_SUNAT. The last argument names
            // the document that is updated.
            Assert.True(da.ObjActualizarEstado_RespSunat_DA("01", hoy + " 10:01:00", "", hoy + " 10:02:00", hoy + " 10:03:00", "0", "102", "01", "0", "1", hoy + " 10:04:00", cli.ToString(), "2", num.ToString()));
            DataRow r = Db.Query("SELECT * FROM tbl_cpe_cabecera_inter WHERE NUM_CPE_INTERMEDIA = " + num).Rows[0];
            Assert.Equal("102", r["COD_ESTADO_SUNAT"]);
            // The stored value compares equal to a DateTime, so the text was parsed into a date
            // column: today at 10:02.
            Assert.Equal(DateTime.Today.AddHours(10).AddMinutes(2), r["FECHA_RECP_SUNAT"]);

            DataTable vacia = null;
            // This lower-level call takes the stored procedure name last and accepts a null
            // DataTable by ref. It returns 1 for this single document, and the state becomes 103.
            Assert.Equal(1, new ClsConexionMysql_BD_Intermedia().EjecutarComando_RespSunatSP(ref vacia, "01", hoy + " 10:05:00", "T-0", hoy + " 10:06:00", hoy + " 10:07:00",
                "0", "103", "01", "0", "2", hoy + " 10:08:00", cli.ToString(), "2", num.ToString(), "sp_actualizarEstados_RespSunat"));
            Assert.Equal("103", Db.Scalar("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera_inter WHERE NUM_CPE_INTERMEDIA = " + num));
            Assert.True(da.Actualizar_EstadoCpes_EnvioSunat_DA("05", cli.ToString(), num));
            Assert.Equal("05", Db.Scalar("SELECT COD_ESTADO_DOC FROM tbl_cpe_cabecera_inter WHERE NUM_CPE_INTERMEDIA = " + num));
            // The same call on num + 1000, for which this issuer has no document, returns false.
            Assert.False(da.Actualizar_EstadoCpes_EnvioSunat_DA("05", cli.ToString(), num + 1000));

            // The raw update takes dd/MM/yyyy dates and marks the portal copy (by FK_NUM_CPE_INTERMEDIA) as answered.
            Db.Exec($"INSERT INTO tbl_cpe_cabecera (COD_CLIENTE_EMIS, FK_NUM_CPE_INTERMEDIA, COD_TIP_CPE, TXT_RESP) VALUES ({cli}, {num}, '01', '2')");
            string dia = DateTime.Today.ToString("dd/MM/yyyy");
            // The third argument lands in TICKET_ID_RECEP_SUNAT. The thirteenth, '3', replaces the
            // '2' just written to the portal copy's TXT_RESP.
            Assert.True(da.ObjUpdateEstado_SUNAT_INTERMEDIA_DA("01", dia + " 11:00:00", "T-1", dia + " 11:01:00", "", "0", "102", "01", "1", "1", Llamada.Hoy, cli.ToString(), "3", num.ToString()));
            Assert.Equal("T-1", Db.Scalar("SELECT TICKET_ID_RECEP_SUNAT FROM tbl_cpe_cabecera_inter WHERE NUM_CPE_INTERMEDIA = " + num));
            Assert.Equal("3", Db.Scalar($"SELECT TXT_RESP FROM tbl_cpe_cabecera WHERE FK_NUM_CPE_INTERMEDIA = {num} AND COD_CLIENTE_EMIS = {cli}"));
        }

        [Fact]
        public void J17_ListsIntermediateDocumentsForThePortal()
        {
            int cli = ClienteIntermedio();
            var carga = new Cls_Proceso_Carga_DA();
            int primero = Factura(carga, cli, "00000005");
            int segundo = Factura(carga, cli, "00000006");
            var da = new Cls_Consulta_BD_Intermedia_DA();
            DataTable t = null;
            // Given the first document's number, the listing returns a single row, and that row is
            // the second document, 00000006.
            Assert.True(da.ObjClsConsulta_BD_Intermedia_DA(ref t, primero.ToString(), cli.ToString()));
            Assert.Single(t.Rows);
            Assert.Equal("00000006", t.Rows[0]["TXT_CORRELATIVO"]);
            Assert.True(da.ObjClsConsultaDet_BD_Intermedia_DA(ref t, segundo.ToString(), cli.ToString()));
            Assert.Equal(2, t.Rows.Count);
            string hoy = DateTime.Today.ToString("yyyy-MM-dd");
            // Document types are passed already quoted, as an SQL list fragment. The date range
            // runs from today to tomorrow, and the result uses display column names such as
            // Correlativo and Estado_sunat.
            Assert.True(da.ObjConsultaCpesBDIntermedia_DA(ref t, "'01'", "F010", hoy, DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), "101", "PEN"));
            Assert.Contains(t.Select(), r => (string)r["Correlativo"] == "00000006" && (string)r["Estado_sunat"] == "PENDIENTE DE ENVIO");
        }

        [Fact]
        public void J18_KeepsIntermediateIssuersAndTheirParameters()
        {
            string ruc = Db.Ruc();
            var da = new Cls_Consulta_BD_Intermedia_DA();
            // Empty strings fill the unused address fields. The insert creates the tbl_cliente row
            // that the NUM_COD_CLIENTE lookup by RUC finds further down.
            Assert.True(da.ObjQueryInsertarCliente_BDIntermedia_DA(ruc, "RAZON", "", "", "", "", "", ""));
            DataTable t = null;
            Assert.True(da.Consulta_DatosEmpresa_BD_Inter_DA(ref t, ruc));
            Assert.Equal("RAZON", t.Rows[0]["NOM_RZN_SOC_EMIS"]);
            Assert.True(da.ObjActualizarCliente_BDIntermedia_DA(ruc, "NUEVA RAZON", "AV. LIMA 1", "URB", "LIMA", "LIMA", "MIRAFLORES", "150122"));
            Assert.True(da.Consulta_DatosEmpresa_BD_Inter_DA(ref t, ruc));
            // The update must change the one existing row rather than add another.
            Assert.Single(t.Rows);
            Assert.Equal("NUEVA RAZON", t.Rows[0]["NOM_RZN_SOC_EMIS"]);
            int cli = ClienteIntermedio(Convert.ToInt32(Db.Scalar($"SELECT NUM_COD_CLIENTE FROM tbl_cliente WHERE NUM_RUC_EMIS = '{ruc}'")));
            // t still holds the company query made before ClienteIntermedio ran; the insert left
            // TXT_VERS_UBL at 2.0.
            Assert.Equal("2.0", t.Rows[0]["TXT_VERS_UBL"]);

            // The values are positional. The first ends up as the first parameter row's value, the
            // second appears among the SUNAT and mail parameters, and the issuer code comes last.
            Assert.True(da.ObjActualizarParametros_SunatDA("produccion", "USUARIO2", "", "", "", "", "", "", "", "", "", "", "", cli.ToString()));
            Assert.True(da.ConsultaParametros_SUNAT_CORREO_DA(ref t, cli.ToString()));
            Assert.Contains(t.Select(), r => (string)r["TXT_VALOR_PARAMETRO"] == "USUARIO2");
            Assert.True(da.ConsultarParametros_DA(ref t, cli.ToString()));
            Assert.Equal("produccion", t.Rows[0]["TXT_VALOR_PARAMETRO"]);
            Assert.True(new Cls_Parametros_DA().ObtenerParametrosINTERMEDIA_DA(ref t, cli.ToString()));
            Assert.Equal(ruc, t.Rows[1]["NUM_RUC_EMIS"]);
            Assert.True(da.ObtenerExtension_Archivo_DA(ref t));
            Assert.Contains(t.Select(), r => (string)r["DESCRIP_EXT"] == ".pdf");

            string otroRuc = Db.Ruc();
            Assert.True(da.ObjQueryInsertarCliente_BDIntermedia_DA(otroRuc, "OTRA", "", "", "", "", "", ""));
            var man = new ClsQuerys_MAN_CLIENTES_DA();
            // The maintenance class finds issuers by RUC on a FAC_CABECERA. An insert given only
            // RUC and name still stores COD_TIP_NIF_EMIS '6'.
            Assert.True(man.UPDATE_MAN_CLIENTE(new FAC_CABECERA { NUM_RUC_EMIS = otroRuc, NOM_RZN_SOC_EMIS = "OTRA S.A.C." }));
            Assert.Equal("OTRA S.A.C.", man.CONSULTA_MAN_CLIENTES(otroRuc).Rows[0]["NOM_RZN_SOC_EMIS"]);
            string tercerRuc = Db.Ruc();
            Assert.True(man.INSERT_MAN_CLIENTE(new FAC_CABECERA { NUM_RUC_EMIS = tercerRuc, NOM_RZN_SOC_EMIS = "TERCERA" }));
            Assert.Equal("6", man.CONSULTA_MAN_CLIENTES(tercerRuc).Rows[0]["COD_TIP_NIF_EMIS"]);
        }

        [Fact]
        public void J19_ChecksWebServiceUsers()
        {
            string ruc = Db.Ruc();
            int cli = Db.NuevoCliente(ruc);
            string usuario = "ws" + ruc;
            // Flag_Estado '1' and the shared RUC tie this user to the issuer created just above.
            Db.Exec($"INSERT INTO tbl_usuario (COD_USUARIO, PASSWORD, Flag_Estado, NUM_RUC_EMIS) VALUES ('{usuario}', 'clave', '1', '{ruc}')");
            var da = new ClsUsuario_DA();
            DataTable t = null;
            // Validation for sending requires the issuer code, user and password to agree: a wrong
            // password or the next issuer code fails. The response-update check takes no issuer
            // and tests only the user and password.
            Assert.True(da.ValidarUsuario_EnvioCpes_DA(ref t, cli, usuario, "clave"));
            Assert.False(da.ValidarUsuario_EnvioCpes_DA(ref t, cli, usuario, "otra"));
            Assert.False(da.ValidarUsuario_EnvioCpes_DA(ref t, cli + 1, usuario, "clave"));
            Assert.True(da.ValidarUsuario_ActualizarResp_DA(ref t, usuario, "clave"));
            Assert.False(da.ValidarUsuario_ActualizarResp_DA(ref t, usuario, "otra"));
        }
    }
}

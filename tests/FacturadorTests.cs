/*
 * Checks the carry-over from the facturador database and the writing of SUNAT answers back to it.
 * Emisor and Documento seed an issuer and a complete document there. J20 reads that document
 * through Cls_Proceso_Carga_DA, flags it and expects it gone from the pending headers; J21 does
 * the same for dispatch guides seeded in the portal database; J22 updates a document and a
 * retention through Cls_Resp_Sunat_FacturadorWeb_DA and reads the stored values back.
 */
using System;
using System.Data;
using Xunit;

namespace VELVIRIO.Tests
{
    public class FacturadorTests
    {
        private static int Emisor()
        {
            // The next issuer id is MAX plus 1, or 1 on an empty table, since the row is inserted
            // with an explicit id.
            int cli = Convert.ToInt32(Db.Scalar("SELECT COALESCE(MAX(NUM_COD_CLIENTE), 0) + 1 FROM tbl_emisor", Db.Facturador));
            Db.Exec($"INSERT INTO tbl_emisor VALUES ({cli}, '{Db.Ruc()}', 'EMISOR {cli}')", Db.Facturador);
            return cli;
        }

        /// <summary>A facturador invoice with two lines, an instalment, an advance and a retention; returns its number.</summary>
        private static int Documento(int cli, string correlativo)
        {
            // LAST_INSERT_ID in the same batch gives the generated NUM_CPE of the header, whose
            // total is 200.
            int num = Convert.ToInt32(Db.Scalar($"INSERT INTO tbl_cpe_cabecera (COD_CLIENTE_EMIS, COD_TIP_CPE, TXT_SERIE, TXT_CORRELATIVO, FEC_EMIS, MNT_TOT) " +
                $"VALUES ({cli}, '01', 'F020', '{correlativo}', NOW(), 200); SELECT LAST_INSERT_ID();", Db.Facturador));
            // The retention row's 6 is 0.03 of 200; the advance is 20 and the single instalment
            // covers the full 200.
            Db.Exec($"INSERT INTO tbl_cpe_det_cabecera (FKINTERMEDIA, COD_CLIENTE_EMIS, NUM_LIN_ITEM, TXT_DESCR_ITEM) VALUES ({num}, {cli}, 1, 'A'), ({num}, {cli}, 2, 'B');" +
                    $"INSERT INTO tbl_credito_cuota (NUM_CPE, NUM_CUOTA, MNTO_CRDT_CTA, FCH_CTA) VALUES ({num}, 1, 200, '2027-01-31');" +
                    $"INSERT INTO tbl_anticipo (num_cpe, Txt_serie_anticipo, Txt_correlativo_anticipo, Mnt_anticipo) VALUES ({num}, 'F020', '1', 20);" +
                    $"INSERT INTO tbl_retenciones VALUES ({num}, '62', 0.03, 200, 6)", Db.Facturador);
            return num;
        }

        [Fact]
        public void J20_PicksUpPendingFacturadorDocumentsOnceAndFlagsThemCarried()
        {
            int cli = Emisor();
            int num = Documento(cli, "00000001");
            var da = new Cls_Proceso_Carga_DA();
            DataTable t = null;
            Assert.True(da.ConsultaClientesFacturador_DA(ref t));
            // The new issuer must appear among the clients the load reads.
            Assert.Contains(t.Select(), r => Convert.ToInt32(r["NUM_COD_CLIENTE"]) == cli);

            Assert.True(da.ObjConsulta_Cargar_cabecera_DA(ref t, cli.ToString()));
            // A fresh issuer has only this pending document, so exactly one header comes back.
            Assert.Single(t.Rows);
            Assert.Equal(num, Convert.ToInt32(t.Rows[0]["FK_NUM_CPE_INTERMEDIA"]));
            Assert.Equal("62", t.Rows[0]["RETENCION_CODIGO"]);
            Assert.True(da.ObjConsulta_Cargar_Detalle_cabecera_DA(ref t, num.ToString(), cli.ToString()));
            Assert.Equal("B", t.Rows[1]["TXT_DESCR_ITEM"]);
            Assert.True(da.ObjConsulta_Cargar_Credito_cuotas_DA(ref t, num.ToString()));
            Assert.Equal(200m, t.Rows[0]["MNTO_CRDT_CTA"]);
            Assert.True(da.ObjConsulta_Cargar_Anticipo_DA(ref t, num.ToString()));
            Assert.Equal(20m, t.Rows[0]["Mnt_anticipo"]);
            // One advance was seeded, so the plural query also returns a single row.
            Assert.True(da.ObjConsulta_Cargar_Anticipos_DA(ref t, num.ToString()));
            Assert.Single(t.Rows);
            Assert.True(da.ObjConsulta_Cargar_Retenciones_DA(ref t, num.ToString()));
            Assert.Equal(6m, t.Rows[0]["RETENCION_MONTO"]);

            // Once flagged as carried, the document no longer appears among the issuer's pending
            // headers.
            Assert.True(da.objActualizar_Flag_Carga_Facturador_DA(num));
            da.ObjConsulta_Cargar_cabecera_DA(ref t, cli.ToString());
            Assert.Empty(t.Rows);
        }

        [Fact]
        public void J21_PicksUpDispatchGuidesOnceAndFlagsThemCarried()
        {
            // Dispatch guides live in the portal database, so the issuer comes from NuevoCliente
            // rather than Emisor.
            int cli = Db.NuevoCliente();
            // NUM_CPE is inserted explicitly, so the next number is taken as MAX plus 1.
            int num = Convert.ToInt32(Db.Scalar("SELECT COALESCE(MAX(NUM_CPE), 0) + 1 FROM tbl_cpe_cabecera_guia_remision"));
            Db.Exec($"INSERT INTO tbl_cpe_cabecera_guia_remision (NUM_CPE, COD_CLIENTE_EMIS, COD_TIP_CPE, TXT_SERIE, TXT_CORRELATIVO) VALUES ({num}, {cli}, '09', 'T001', '00000001');" +
                    $"INSERT INTO tbl_cpe_det_cabecera_guia_remision (NUM_CPE, COD_CLIENTE_EMIS, NUM_LIN_ITEM, TXT_DESCR_ITEM) VALUES ({num}, {cli}, 1, 'CAJA'), ({num}, {cli}, 2, 'BOLSA')");
            var da = new Cls_Proceso_Carga_DA();
            var t = new DataTable();
            Assert.True(da.ObjConsulta_Cargar_cabecera_GuiaRemision_DA(ref t, cli.ToString()));
            Assert.Equal("T001", t.Rows[0]["TXT_SERIE"]);
            var d = new DataTable();
            Assert.True(da.ObjConsulta_Cargar_Detalle_cabecera_GuiaRemision_DA(ref d, num.ToString()));
            Assert.Equal("BOLSA", d.Rows[1]["TXT_DESCR_ITEM"]);

            // Flagging takes the guide number as a string; afterwards no pending guide header
            // remains for the issuer.
            Assert.True(da.objActualizar_Flag_Carga_Facturador_GuiaRemision_DA(num.ToString()));
            var otra = new DataTable();
            da.ObjConsulta_Cargar_cabecera_GuiaRemision_DA(ref otra, cli.ToString());
            Assert.Empty(otra.Rows);
        }

        [Fact]
        public void J22_WritesSunatAnswersBackToTheFacturador()
        {
            int cli = Emisor();
            int num = Documento(cli, "00000002");
            int ret = Convert.ToInt32(Db.Scalar($"INSERT INTO tbl_cpe_cabecera_retencion (COD_CLIENTE_EMIS, TXT_SERIE, TXT_CORRELATIVO) VALUES ({cli}, 'R001', '1'); SELECT LAST_INSERT_ID();", Db.Facturador));
            var da = new Cls_Resp_Sunat_FacturadorWeb_DA();
            DataTable t = null;
            Assert.True(da.ConsultaEmisor_DA(ref t));
            Assert.Contains(t.Select(), r => Convert.ToInt32(r["NUM_COD_CLIENTE"]) == cli);

            string hoy = DateTime.Today.ToString("yyyy-MM-dd");
            // Of the fourteen arguments, the seventh (102) lands in COD_ESTD_SUNAT, the thirteenth
            // (3) in TXT_RESP, and the fourth, today at 09:01, in FECHA_RECP_SUNAT, which reads
            // back as a DateTime.
            Assert.True(da.ObjActualizarEstado_RespSunatFacturadorWeb_DA("01", hoy + " 09:00:00", "", hoy + " 09:01:00", hoy + " 09:02:00", "0", "102", "01", "0", "1", hoy + " 09:03:00", cli.ToString(), "3", num.ToString()));
            DataRow r = Db.Query("SELECT * FROM tbl_cpe_cabecera WHERE NUM_CPE = " + num, Db.Facturador).Rows[0];
            Assert.Equal("102", r["COD_ESTD_SUNAT"]);
            Assert.Equal("3", r["TXT_RESP"]);
            Assert.Equal(DateTime.Today.AddHours(9).AddMinutes(1), r["FECHA_RECP_SUNAT"]);

            // The retention variant takes the same shape of arguments with 20 first, and writes
            // the state to COD_ESTADO_SUNAT of the retention header.
            Assert.True(da.ObjActualizarEstado_RespSunatFacturadorWebRetencion_DA("20", hoy + " 09:00:00", "", hoy + " 09:01:00", hoy + " 09:02:00", "0", "102", "01", "0", "1", hoy + " 09:03:00", cli.ToString(), "3", ret.ToString()));
            Assert.Equal("102", Db.Scalar("SELECT COD_ESTADO_SUNAT FROM tbl_cpe_cabecera_retencion WHERE NUM_CPE = " + ret, Db.Facturador));
        }
    }
}

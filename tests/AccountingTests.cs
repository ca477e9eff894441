/*
 * Exercises the accounting-side SQL Server access and the import of a month's vouchers into the
 * portal. J11 runs an insert, an update, a query and two failing statements through
 * ClsConexionSqlServer. J10 seeds three vouchers for the current period straight into the
 * accounting database, reads them with ClsConsultas_DA, loads two through ClsConsultasMysql_DA,
 * and checks that the last-loaded lookups make the next read return only the third. Both rely on
 * Db for arranging and reading rows.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace VELVIRIO.Tests
{
    /// <summary>The accounting system's SQL Server, served by the stand-in in stubs/ over MariaDB.</summary>
    public class AccountingTests
    {
        /// <summary>
        /// Points the portal connection string at another database by swapping its name; if the
        /// configured string lacks db_intermedia_desarrollo it comes back unchanged and the seed
        /// rows land in the portal database.
        /// </summary>
        private static string Contable(string db) => Db.Portal.Replace("db_intermedia_desarrollo", db);

        [Fact]
        public void J11_RunsACommandOnTheAccountingServer()
        {
            // Ruc() gives 11 characters, so Substring(6) keeps its last five digits: a RUC of
            // 20123456789 gives the code M56789, random enough that reruns rarely hit an existing
            // key.
            string cod = "M" + Db.Ruc().Substring(6);
            var sql = new ClsConexionSqlServer();
            // EjecutaComando returns the affected-row count, one here for both the insert and the
            // update.
            Assert.Equal(1, sql.EjecutaComando($"INSERT INTO MAE_MONEDA VALUES ('{cod}', 'SOLES')"));
            Assert.Equal(1, sql.EjecutaComando($"UPDATE MAE_MONEDA SET DES_MONEDA = 'NUEVOS SOLES' WHERE COD_MONEDA = '{cod}'"));
            Assert.Equal("NUEVOS SOLES", sql.EjecutaConsulta($"SELECT DES_MONEDA FROM MAE_MONEDA WHERE COD_MONEDA = '{cod}'").Rows[0]["DES_MONEDA"]);
            // Failures must surface as exceptions from both methods, not as a status value.
            Assert.ThrowsAny<Exception>(() => sql.EjecutaComando("UPDATE NO_EXISTE SET X = 1"));
            Assert.ThrowsAny<Exception>(() => sql.EjecutaConsulta("SELECT X FROM NO_EXISTE"));
        }

        [Fact]
        public void J10_ImportsTheMonthsVouchersAndResumesAfterTheLastOneLoaded()
        {
            // Vouchers are seeded in the current year and month; expecting exactly 1, 2 and 3
            // needs the reads to cover that period and the DELETE below to clear it first.
            DateTime hoy = DateTime.Now;
            string periodo = $"ANNO_PROCESO = {hoy.Year} AND MES_PROCESO = {hoy.Month}";
            string bd = Contable("BD_QUABEFEN_FAC");
            // REPLACE INTO keeps the master rows repeatable across runs, while the DELETEs remove
            // earlier runs' vouchers and items of this period.
            Db.Exec($"DELETE FROM VOUCHER WHERE {periodo}; DELETE FROM VOUCHER_ITEM WHERE {periodo};" +
                    "REPLACE INTO MAE_EMPRESA VALUES ('E1', 'QUABEFEN SAC', '20100000009', 'AV. BRASIL 1'); REPLACE INTO MAE_MONEDA VALUES ('01', 'SOLES');" +
                    "REPLACE INTO MAE_AUXILIAR VALUES ('C1', '6', '20555555551', 'CLIENTE UNO', 'JR. DOS 2'); REPLACE INTO MAE_PRODUCTO VALUES ('P1', 'PRODUCTO UNO'), ('P2', 'PRODUCTO DOS');", bd);
            // Each voucher totals 118, that is 100 plus 18, with two lines of 50 for products P1
            // and P2.
            foreach (int v in new[] { 1, 2, 3 })
                Db.Exec($"INSERT INTO VOUCHER VALUES ({v}, {hoy.Year}, {hoy.Month}, NOW(), 'F001', '{v:00000000}', '01', 'VENTA', '1', '', '', '', 18, 100, 118, 0, 'E1', '01', 'C1');" +
                        $"INSERT INTO VOUCHER_ITEM VALUES ({v}, {hoy.Year}, {hoy.Month}, 1, 1, 50, 'P1'), ({v}, {hoy.Year}, {hoy.Month}, 2, 1, 50, 'P2')", bd);

            int cli = Db.NuevoCliente();
            var sqlServer = new ClsConsultas_DA();
            var portal = new ClsConsultasMysql_DA();
            DataTable vouchers = null, items = null, ultimo = null;
            // An empty last-voucher argument reads every voucher of the period; the resume step
            // further down passes the last loaded voucher instead.
            sqlServer.ObjConsultas_DA(ref vouchers, "");
            sqlServer.ObjConsultasDetalle_Cab_DA(ref items, "");
            Assert.Equal(new[] { "1", "2", "3" }, vouchers.Rows.Cast<DataRow>().Select(r => r["NUM_VOUCHER"].ToString()));
            Assert.Equal("CLIENTE UNO", vouchers.Rows[0]["RAZON_SOCIAL2"]);
            // DESC_ADIC_SUNAT spells out the total of 118 in words, ending with SOLES from
            // MAE_MONEDA.
            Assert.Equal("SON CIENTO DIECIOCHO CON 00 / 100 SOLES", vouchers.Rows[0]["DESC_ADIC_SUNAT"]);
            Assert.Equal(6, items.Rows.Count);
            // Three vouchers with two lines each give six items; the first line expects 9, half of
            // the voucher's 18 for a line of 50 out of 100.
            Assert.Equal(9m, Convert.ToDecimal(items.Rows[0]["MONTO_IGV_TOTAL_ITEM"], System.Globalization.CultureInfo.InvariantCulture));

            // Values are converted with the invariant culture, reading a point as the decimal
            // separator whether they come back as text or as numbers.
            decimal Dec(object valor) => Convert.ToDecimal(valor, System.Globalization.CultureInfo.InvariantCulture);
            var cultura = System.Globalization.CultureInfo.CurrentCulture;
            // The inserts run under es-ES, whose decimal separator is a comma, so the stored 118
            // and 50.5 checked below show amounts written independently of the thread culture;
            // finally restores the previous culture even when an assertion fails.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
            try
            {
                // Only vouchers 1 and 2 are loaded, leaving 3 for the resume checks.
                foreach (DataRow v in vouchers.Rows.Cast<DataRow>().Take(2))
                {
                    DataTable nuevo = null;
                    Assert.True(portal.ObjInsertarCabeceraMysql_DA(ref nuevo, v["NUM_VOUCHER"].ToString(), v["COD_DOC"].ToString(), "PEN", "01", "101", "", cli.ToString(),
                        v["NUM_SERIE"].ToString(), v["NUM_DOCUMENTO"].ToString(), "01", "", v["NUM_RUC1"].ToString(), "6", v["RAZON_SOCIAL2"].ToString(), v["DIRECCION1"].ToString(),
                        Dec(v["IMPORTE_SOL_AFE"]), 0, 0, 0, 0, Dec(v["IMPORTE_IGV_SOL"]), 0, 0, 0, 0, Dec(v["TOTAL_SOL"]),
                        "", "", "", "", "", "", Convert.ToDateTime(v["FEC_RECEP"]).ToString("yyyy-MM-dd HH:mm:ss"), Llamada.Hoy, "0", "0", "", "", "", Llamada.Hoy, "", "0", "0"));
                    // The header insert returns the new NUM_CPE in the first cell of its table.
                    string numCpe = nuevo.Rows[0][0].ToString();
                    // Each voucher's lines are picked by NUM_VOUCHER, and the unit price is passed
                    // as PREC_VENTA plus 0.5, so 50 becomes the 50.5 checked below.
                    foreach (DataRow i in items.Select("NUM_VOUCHER = '" + v["NUM_VOUCHER"] + "'"))
                        Assert.True(portal.InsertDetalleCabecera_MYSQL_DA(int.Parse(i["NUM_ITEM"].ToString()), "NIU", Dec(i["CANTIDAD"]), Dec(i["PREC_VENTA"]), "10",
                            Dec(i["PREC_VENTA"]) + 0.5m, "", 9, i["DES_PRODUCTO_CORTA"].ToString(), i["COD_PRODUCTO"].ToString(), Dec(i["PREC_VENTA"]), "", 0,
                            int.Parse(i["NUM_VOUCHER"].ToString()), cli.ToString(), numCpe));
                    // After its lines are inserted the header carries state 02 and the total of
                    // 118 passed in.
                    Assert.Equal("02", Db.Scalar("SELECT COD_ESTADO_DOC FROM tbl_cpe_cabecera WHERE NUM_CPE = " + numCpe));
                    Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM tbl_cpe_det_cabecera WHERE NUM_CPE = " + numCpe));
                    Assert.Equal(118m, Db.Scalar("SELECT MNT_TOT FROM tbl_cpe_cabecera WHERE NUM_CPE = " + numCpe));
                    Assert.Equal(50.5m, Db.Scalar("SELECT MAX(PRC_VTA_UNIT_ITEM) FROM tbl_cpe_det_cabecera WHERE NUM_CPE = " + numCpe));
                }
            }
            finally { System.Globalization.CultureInfo.CurrentCulture = cultura; }

            // The last loaded header for this issuer records voucher 2 in FK_NUM_CPE_INTERMEDIA;
            // feeding it back returns only voucher 3.
            Assert.True(portal.objConsultaUltimoRegistroMYsql_DA(ref ultimo, cli.ToString()));
            string ultimoVoucher = ultimo.Rows[0]["FK_NUM_CPE_INTERMEDIA"].ToString();
            Assert.Equal("2", ultimoVoucher);
            sqlServer.ObjConsultas_DA(ref vouchers, ultimoVoucher);
            Assert.Equal("3", vouchers.Rows.Cast<DataRow>().Single()["NUM_VOUCHER"].ToString());

            // A detail row with a far larger voucher number but an earlier period must not win:
            // the last-detail lookup still answers 2, and reading items after it returns voucher
            // 3's two lines.
            Db.Exec($"INSERT INTO tbl_cpe_det_cabecera (NUM_VOUCHER, ANNO_PROCESO, MES_PROCESO) VALUES (999999, {hoy.Year - 1}, 12)");
            Assert.True(portal.objConsultarUltimoDetalleMYsql_DA(ref ultimo));
            Assert.Equal("2", ultimo.Rows[0]["NUM_VOUCHER"].ToString());
            sqlServer.ObjConsultasDetalle_Cab_DA(ref items, ultimo.Rows[0]["NUM_VOUCHER"].ToString());
            Assert.Equal(new[] { "3", "3" }, items.Rows.Cast<DataRow>().Select(r => r["NUM_VOUCHER"].ToString()));
        }
    }
}

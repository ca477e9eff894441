/*
 * Reads the lookup lists and application paths kept by ClsTablasSecundarias_DA, after seeding test
 * rows, and checks which rows the last-correlative query counts. Every query fills a DataTable
 * passed by ref, and the path lookup also returns a string by ref.
 */
using System.Data;
using Xunit;

namespace VELVIRIO.Tests
{
    public class LookupTests
    {
        [Fact]
        public void J29_ReadsLookupListsAndApplicationPaths()
        {
            Db.Exec("DELETE FROM tbl_aplicacion_parametros WHERE COD_PARAMETRO IN ('T_XML', 'T_JSON')");
            // Backslashes are escaped twice, once for C# and once for the MySQL string literal, so
            // the stored value is C:\Docs\XML.
            Db.Exec("INSERT INTO tbl_aplicacion_parametros VALUES ('T_XML', 'C:\\\\Docs\\\\XML'), ('T_JSON', '/srv/json')");
            // INSERT IGNORE lets reruns skip keys that already exist instead of failing.
            Db.Exec("INSERT IGNORE INTO tbl_estd_sunat VALUES ('T01', 'ACEPTADO T')");
            Db.Exec("INSERT IGNORE INTO tbl_estado_doc VALUES ('T1', 'ENVIADO T')");
            Db.Exec("INSERT IGNORE INTO tbl_cpe (COD_TIP_CPE, TXT_DESCR_CPE, FLG_ESTD) VALUES ('T1', 'FACTURA T', '1')");
            var da = new ClsTablasSecundarias_DA();
            DataTable dt = null;

            da.ObjEstadoSunatDA(ref dt);
            Assert.Contains(dt.Select(), r => (string)r["COD_ESTD_SUNAT"] == "T01");
            da.ObjEstadoDocDA(ref dt);
            Assert.Contains(dt.Select(), r => (string)r["TXT_DESCR_ESTAD_DOC"] == "ENVIADO T");
            da.ObTipoDocumentoDA(ref dt);
            Assert.Contains(dt.Select(), r => (string)r["TXT_DESCR_CPE"] == "FACTURA T");
            da.ObjMonedaDA(ref dt);
            // Only the currency list's shape, two columns, is checked.
            Assert.Equal(2, dt.Columns.Count);

            string ruta = "";
            Assert.True(da.ObtenerRutaXML_PDF_DA(ref dt, ref ruta, "T_XML"));
            Assert.Equal("C:\\Docs\\XML", ruta);
            // An unknown key still returns true and leaves ruta unchanged, so it keeps the earlier
            // XML path.
            Assert.True(da.ObtenerRuta(ref dt, ref ruta, "NINGUNO"));
            Assert.Equal("C:\\Docs\\XML", ruta);
            Assert.True(da.ObtenerRutaJson_DA(ref dt, "T_JSON"));
            Assert.Equal("/srv/json", dt.Rows[0]["TXT_VALOR_PARAMETRO"]);
        }

        [Fact]
        public void J29_LastCorrelativeIgnoresVoidRowsAndOtherSeries()
        {
            int cli = Db.NuevoCliente();
            // Of the F001 rows, 00000009 has COD_IDEN_CB 'C' and is skipped, so the last
            // correlative is 00000008. The F002 row, 00000050, belongs to another series.
            Db.Exec("INSERT INTO tbl_cpe_cabecera (COD_CLIENTE_EMIS, COD_TIP_CPE, TXT_SERIE, TXT_CORRELATIVO, COD_IDEN_CB) VALUES " +
                    $"({cli}, '01', 'F001', '00000007', ''), ({cli}, '01', 'F001', '00000008', ''), ({cli}, '01', 'F001', '00000009', 'C'), ({cli}, '01', 'F002', '00000050', '')");
            var da = new ClsTablasSecundarias_DA();
            DataTable dt = null;
            da.ObetenerUltimoCorrelativoDA(ref dt, "01", "F001", cli.ToString());
            Assert.Equal("00000008", dt.Rows[0]["TXT_CORRELATIVO"]);
            da.ObjCorrelativoDA(ref dt);
            // ObjCorrelativoDA is not limited to one series, so the F002 row appears in its
            // result.
            Assert.Contains(dt.Select(), r => r["TXT_CORRELATIVO"].ToString() == "00000050");
        }
    }
}

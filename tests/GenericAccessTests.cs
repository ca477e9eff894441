/*
 * Runs the two generic MySQL connection classes against a live database. Each test writes a row
 * under its own code, changes it through plain and parameterised commands, and reads it back
 * through the same class or the Db helper. Parameter names and values are passed as two arrays
 * that are matched by position.
 */
using System.Data;
using Xunit;

namespace VELVIRIO.Tests
{
    public class GenericAccessTests
    {
        [Fact]
        public void J1_RunsSqlTextQueriesAndParameterisedCommandsOnThePortal()
        {
            var con = new ClsConexionMysql();
            string cod = "J" + Db.Ruc().Substring(9);
            // Any row left over from an earlier run is deleted first, so the insert can be
            // expected to report exactly 1 row.
            Db.Exec("DELETE FROM tbl_tipo_moneda WHERE COD_MND = '" + cod + "'");
            Assert.Equal(1, con.EjecutaComando("INSERT INTO tbl_tipo_moneda (COD_MND, TXT_DESCR) VALUES ('" + cod + "', 'UNO')"));
            Assert.True(con.EjecutaComandoConParametros("UPDATE tbl_tipo_moneda SET TXT_DESCR = @d WHERE COD_MND = @c", new object[] { "@d", "@c" }, new object[] { "DOS", cod }));
            Assert.Equal("DOS", con.EjecutarConsulta("SELECT TXT_DESCR FROM tbl_tipo_moneda WHERE COD_MND = '" + cod + "'").Rows[0][0]);
            // The result of ParString is placed directly into the SQL text. The next assertion
            // reads back O'K, so the quote inside the value must survive as data rather than end
            // the literal.
            Assert.True(con.EjecutaComandoConParametrosSP2("UPDATE tbl_tipo_moneda SET TXT_DESCR = " + con.ParString("O'K") + " WHERE COD_MND = @c", new object[] { "@c" }, new object[] { cod }));
            Assert.Equal("O'K", Db.Scalar("SELECT TXT_DESCR FROM tbl_tipo_moneda WHERE COD_MND = '" + cod + "'"));
            // An empty string becomes the bare SQL word null, not an empty quoted literal.
            Assert.Equal("null", con.ParString(""));
            // A failing command reports 0 instead of throwing, and a failing query returns an
            // empty table instead of null.
            Assert.Equal(0, con.EjecutaComando("UPDATE no_such_table SET x = 1"));
            Assert.Equal(0, con.EjecutarConsulta("SELECT * FROM no_such_table").Rows.Count);
        }

        [Fact]
        public void J2_RunsSqlOnTheIntermediateConnection()
        {
            var con = new ClsConexionMysql_BD_Intermedia();
            string cod = "K" + Db.Ruc().Substring(9);
            Db.Exec("DELETE FROM tbl_tipo_moneda_inter WHERE COD_MND = '" + cod + "'");
            Assert.Equal(1, con.EjecutaComando("INSERT INTO tbl_tipo_moneda_inter (COD_MND, TXT_DESCR) VALUES ('" + cod + "', 'UNO')"));
            Assert.True(con.EjecutaComandoConParametros("UPDATE tbl_tipo_moneda_inter SET TXT_DESCR = @d WHERE COD_MND = @c", new object[] { "@d", "@c" }, new object[] { "DOS", cod }));
            DataTable dt = con.EjecutaConsulta("SELECT TXT_DESCR FROM tbl_tipo_moneda_inter WHERE COD_MND = '" + cod + "'");
            Assert.Equal("DOS", dt.Rows[0][0]);
        }
    }
}

/*
 * Opens a fresh MySQL connection for each call, to the portal database unless another connection
 * string is passed, and runs a query into a DataTable, a scalar or a non-query. Connection strings
 * come from app settings, and NuevoCliente with Ruc builds issuers with random RUCs. Test
 * parallelization is off for the assembly, so tests sharing these tables run one at a time.
 */
using System;
using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VELVIRIO.Tests
{
    /// <summary>Direct SQL on the test databases, for arranging rows and reading back what the library stored.</summary>
    public static class Db
    {
        public static string Portal => ConfigurationManager.AppSettings["ConexionMysql"];
        public static string Facturador => ConfigurationManager.AppSettings["ConexionMysqlFacturador"];

        public static DataTable Query(string sql, string conexion = null)
        {
            using (var conn = new MySqlConnection(conexion ?? Portal))
            {
                conn.Open();
                var dt = new DataTable();
                using (var da = new MySqlDataAdapter(sql, conn)) da.Fill(dt);
                return dt;
            }
        }

        public static object Scalar(string sql, string conexion = null)
        {
            using (var conn = new MySqlConnection(conexion ?? Portal))
            {
                conn.Open();
                return new MySqlCommand(sql, conn).ExecuteScalar();
            }
        }

        public static int Exec(string sql, string conexion = null)
        {
            using (var conn = new MySqlConnection(conexion ?? Portal))
            {
                conn.Open();
                return new MySqlCommand(sql, conn).ExecuteNonQuery();
            }
        }

        /// <summary>A new issuer in tbl_cliente with a unique RUC; returns its NUM_COD_CLIENTE.</summary>
        public static int NuevoCliente(string ruc = null)
        {
            ruc = ruc ?? Ruc();
            // Both statements run on one connection, so LAST_INSERT_ID returns the id just
            // inserted and ExecuteScalar yields it.
            return Convert.ToInt32(Scalar("INSERT INTO tbl_cliente (NUM_RUC_EMIS, NOM_RZN_SOC_EMIS) VALUES ('" + ruc + "', 'EMPRESA " + ruc + "'); SELECT LAST_INSERT_ID();"));
        }

        private static readonly Random azar = new Random();
        /// <summary>
        /// Always 11 characters: 20 followed by nine digits from 100000000 to 999999998, since the
        /// upper bound of Next is exclusive.
        /// </summary>
        public static string Ruc() => "20" + azar.Next(100000000, 999999999).ToString();
    }
}

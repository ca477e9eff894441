/*
 * Reads voucher headers and their line items from SQL Server, either with no filter or starting
 * from a given last record. For headers it also fills the DESC_ADIC_SUNAT column with the total
 * written in Spanish words before the table goes back to the caller.
 */
using System;
using System.Data;
using System.Globalization;
using Humanizer;

namespace VELVIRIO
{
    public class ClsConsultas_DA
    {
        /// <summary>
        /// Only the exact empty string selects the unfiltered query; null or any other value goes
        /// into ObjQueryConsultaSql as the last record.
        /// </summary>
        public bool ObjConsultas_DA(ref DataTable oData, string pUltimoRegistro)
        {
            bool bRpta = false;
            ClsConexionSqlServer ObjConex = new ClsConexionSqlServer();
            ClsQuerys_SQLSERVER qy = new ClsQuerys_SQLSERVER();
            if (pUltimoRegistro == "")
            {
                oData = ObjConex.EjecutaConsulta(qy.ObjQueryConsultaSql2());
                MontoEnLetras(oData);
                return bRpta;
            }
            else
            {
                oData = ObjConex.EjecutaConsulta(qy.ObjQueryConsultaSql(pUltimoRegistro));
                MontoEnLetras(oData);
                return bRpta;
            }
        }

        /// <summary>
        /// Same empty-string branching as the header read, but the amount-in-words step is not
        /// applied to detail rows.
        /// </summary>
        public bool ObjConsultasDetalle_Cab_DA(ref DataTable oData, string pUltimoRegistro)
        {
            bool bRpta = false;
            ClsConexionSqlServer ObjConex = new ClsConexionSqlServer();
            ClsQuerys_SQLSERVER qy = new ClsQuerys_SQLSERVER();
            if (pUltimoRegistro == "")
            {
                oData = ObjConex.EjecutaConsulta(qy.ObjQueryConsultaDetalleCabeceraSql2());
                return bRpta;
            }
            else
            {
                oData = ObjConex.EjecutaConsulta(qy.ObjQueryConsultaDetalleCabeceraSql(pUltimoRegistro));
                return bRpta;
            }
        }

        /// <summary>
        /// Writes each voucher's TOTAL_SOL in words into DESC_ADIC_SUNAT, for example 118.00 as
        /// "SON CIENTO DIECIOCHO CON 00 / 100 SOLES".
        /// </summary>
        private static void MontoEnLetras(DataTable oData)
        {
            // The column is made writable and its length limit is lifted so the longer text below
            // can be assigned without the DataTable rejecting it.
            oData.Columns["DESC_ADIC_SUNAT"].ReadOnly = false;
            oData.Columns["DESC_ADIC_SUNAT"].MaxLength = -1;
            foreach (DataRow fila in oData.Rows)
            {
                // The invariant culture keeps the decimal point from depending on the machine's
                // regional settings.
                decimal total = Convert.ToDecimal(fila["TOTAL_SOL"], CultureInfo.InvariantCulture);
                long soles = (long)Math.Truncate(total);
                // Cents are truncated, not rounded: 118.05 gives 05, and 118.999 gives 99.
                fila["DESC_ADIC_SUNAT"] = "SON " + soles.ToWords(new CultureInfo("es")).ToUpperInvariant() + " CON " +
                    ((int)((total - soles) * 100)).ToString("00") + " / 100 SOLES";
            }
        }
    }
}

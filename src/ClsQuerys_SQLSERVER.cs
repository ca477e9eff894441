/*
 * Builds SQL Server SELECT text that reads vouchers and their items for the current year and
 * month, joined with company, currency, auxiliary and product master tables. Several output
 * columns are fixed literals rather than stored data. Each query comes in two forms. One takes the
 * last voucher number already handled and returns only higher numbers. The other, with the 2
 * suffix, returns the whole month. The period is read from the local clock each time a query is
 * built, and rows are ordered by NUM_VOUCHER ascending.
 */
using System;
using System.Globalization;
using System.Linq;

namespace VELVIRIO
{
    public class ClsQuerys_SQLSERVER
    {
        /// <summary>
        /// Unlike Numero in ClsQuerys_Mysql, this does not accept the text null, so pUltimoRegistro
        /// must parse as an invariant-culture number or ArgumentException is thrown before any SQL
        /// is built. The caller's text is returned as is, so " 42 " keeps its spaces.
        /// </summary>
        private static string Numero(string valor)
        {
            decimal numero;
            if (valor != null && decimal.TryParse(valor, NumberStyles.Float, CultureInfo.InvariantCulture, out numero))
                return valor;
            throw new ArgumentException("Valor numérico no válido.");
        }
        //**NUEVAS QUERYS SQL SERVER
        public string ObjQueryConsultaSql(string pUltimoRegistro)
        {
            // The month is zero-padded, for example 07, but written unquoted, so SQL Server
            // compares it as the number 7. The inner joins drop any voucher whose company,
            // currency or auxiliary row is missing. A last number of 0 returns the same rows as
            // ObjQueryConsultaSql2, except for vouchers numbered 0 or below.
            DateTime fecha = DateTime.Now;
            String año = Convert.ToString(fecha.Year);
            String mes = Convert.ToString(fecha.ToString("MM"));
            // The location, customer type, UBL versions and per-item tax are fixed literals, so every
            // row carries the same values whatever the voucher holds. The amount-in-words text is
            // filled from TOTAL_SOL by ClsConsultas_DA.
            return "select cab.NUM_VOUCHER,cab.ANNO_PROCESO,cab.MES_PROCESO,cab.FEC_RECEP,cab.NUM_SERIE,cab.NUM_DOCUMENTO,emp.RAZON_SOCIAL,cab.COD_DOC,emp.NUM_RUC,emp.RAZON_SOCIAL,cli.TIP_DOC,'150121' as CODIGO_UBIGEO,mon.DES_MONEDA, '2.0' as TXT_VERS_UBL ,'1.0' as TXT_VERS_ESTR_UBL ,emp.DIRECCION,'PUEBLO LIBRE' as UBR_EMISOR,'LIMA' as PROV_EMISOR,'LIMA' AS DEPAT_EMISOR,'PUEBLO LIBRE' AS DIST_EMISOR,cli.NUM_RUC,'6' AS COD_TIP_CLIENTE,cli.RAZON_SOCIAL,cab.IMPORTE_IGV_SOL,cab.IMPORTE_SOL_AFE,cab.TOTAL_SOL,'' AS DESC_ADIC_SUNAT,'0.00' AS IGV_POR_ITEM,cab.IMPORTE_SOL_INAFE,cli.DIRECCION,cab.DESC_GLOSA,cab.ESTADO, cab.COD_DOC_REF, cab.NUM_SERIE_REF, cab.NUM_DOC_REF from VOUCHER as cab " +
                          "inner join MAE_EMPRESA as emp ON cab.COD_EMPRESA = emp.COD_EMPRESA " +
                          "inner join MAE_MONEDA as mon on mon.COD_MONEDA = cab.COD_MONEDA " +
                          "inner join MAE_AUXILIAR as cli on cli.COD_AUXILIAR = cab.COD_AUXILIAR where cab.ANNO_PROCESO = " + año + " and cab.MES_PROCESO = " + mes + " and cab.NUM_VOUCHER > " + Numero(pUltimoRegistro) + " ORDER BY cab.NUM_VOUCHER ";

        }

        //PARA BASE VACIA
        public string ObjQueryConsultaSql2()
        {
            // Same columns, joins and period as ObjQueryConsultaSql, but with no NUM_VOUCHER
            // floor, so every voucher of the month is returned.
            DateTime fecha = DateTime.Now;
            String año = Convert.ToString(fecha.Year);
            String mes = Convert.ToString(fecha.ToString("MM"));
            return "select cab.NUM_VOUCHER,cab.ANNO_PROCESO,cab.MES_PROCESO,cab.FEC_RECEP,cab.NUM_SERIE,cab.NUM_DOCUMENTO,emp.RAZON_SOCIAL,cab.COD_DOC,emp.NUM_RUC,emp.RAZON_SOCIAL,cli.TIP_DOC,'150121' as CODIGO_UBIGEO,mon.DES_MONEDA, '2.0' as TXT_VERS_UBL ,'1.0' as TXT_VERS_ESTR_UBL ,emp.DIRECCION,'PUEBLO LIBRE' as UBR_EMISOR,'LIMA' as PROV_EMISOR,'LIMA' AS DEPAT_EMISOR,'PUEBLO LIBRE' AS DIST_EMISOR,cli.NUM_RUC,'6' AS COD_TIP_CLIENTE,cli.RAZON_SOCIAL,cab.IMPORTE_IGV_SOL,cab.IMPORTE_SOL_AFE,cab.TOTAL_SOL,'' AS DESC_ADIC_SUNAT,'0.00' AS IGV_POR_ITEM,cab.IMPORTE_SOL_INAFE,cli.DIRECCION,cab.DESC_GLOSA,cab.ESTADO, cab.COD_DOC_REF, cab.NUM_SERIE_REF, cab.NUM_DOC_REF from VOUCHER as cab " +
                          "inner join MAE_EMPRESA as emp ON cab.COD_EMPRESA = emp.COD_EMPRESA " +
                          "inner join MAE_MONEDA as mon on mon.COD_MONEDA = cab.COD_MONEDA " +
                          "inner join MAE_AUXILIAR as cli on cli.COD_AUXILIAR = cab.COD_AUXILIAR where cab.ANNO_PROCESO = " + año + " and cab.MES_PROCESO = " + mes + " ORDER BY cab.NUM_VOUCHER ";
        }


        //DETALLE QUERYS SQL SERVER

        public string ObjQueryConsultaDetalleCabeceraSql(string pUltimoRegistro)
        {
            // Items are joined to VOUCHER on number, year and month together, so an item matches
            // only the voucher of its own period. Items whose product is absent from MAE_PRODUCTO
            // are dropped by the inner join. The unit, affectation and discount columns are fixed
            // literals ('NIU', '10', '1.00'), identical on every item, and PREC_VENTA is selected
            // three times. For example, quantity 2 at price 50 gives 2 * 50 * 0.18 = 18.
            DateTime fecha = DateTime.Now;
            String año = Convert.ToString(fecha.Year);
            String mes = Convert.ToString(fecha.ToString("MM"));
            // MONTO_IGV_TOTAL_ITEM is 18 percent of the item's own value, quantity times price.
            return "select cab_det.NUM_ITEM, 'NIU' as CODIGO_UNIDAD, cab_det.CANTIDAD, cab_det.PREC_VENTA, '10' as CODIGO_AFECTACION, cab_det.PREC_VENTA, '1.00' AS MONTO_DESCUENTO_ITEM, cab_det.CANTIDAD * cab_det.PREC_VENTA *0.18 AS MONTO_IGV_TOTAL_ITEM, prod.DES_PRODUCTO_CORTA, cab_det.COD_PRODUCTO,cab_det.PREC_VENTA, cab_det.NUM_VOUCHER, cab_det.ANNO_PROCESO, cab_det.MES_PROCESO from VOUCHER_ITEM as cab_det " +
                          "inner join MAE_PRODUCTO as prod on prod.COD_PRODUCTO = cab_det.COD_PRODUCTO " +
                          "inner join VOUCHER as cab on cab.NUM_VOUCHER=cab_det.NUM_VOUCHER and cab.ANNO_PROCESO=cab_det.ANNO_PROCESO and cab.MES_PROCESO=cab_det.MES_PROCESO where cab_det.ANNO_PROCESO = " + año + " and cab_det.MES_PROCESO= " + mes + " and cab_det.NUM_VOUCHER > " + Numero(pUltimoRegistro) + "  ORDER BY cab_det.NUM_VOUCHER;";
        }

        //PARA BASE VACIA
        public string ObjQueryConsultaDetalleCabeceraSql2()
        {
            // Whole-month counterpart of ObjQueryConsultaDetalleCabeceraSql, with no lower bound
            // on NUM_VOUCHER.
            DateTime fecha = DateTime.Now;
            String año = Convert.ToString(fecha.Year);
            String mes = Convert.ToString(fecha.ToString("MM"));
            return "select cab_det.NUM_ITEM, 'NIU' as CODIGO_UNIDAD, cab_det.CANTIDAD, cab_det.PREC_VENTA, '10' as CODIGO_AFECTACION, cab_det.PREC_VENTA, '1.00' AS MONTO_DESCUENTO_ITEM, cab_det.CANTIDAD * cab_det.PREC_VENTA *0.18 AS MONTO_IGV_TOTAL_ITEM, prod.DES_PRODUCTO_CORTA, cab_det.COD_PRODUCTO,cab_det.PREC_VENTA, cab_det.NUM_VOUCHER, cab_det.ANNO_PROCESO, cab_det.MES_PROCESO from VOUCHER_ITEM as cab_det " +
                          "inner join MAE_PRODUCTO as prod on prod.COD_PRODUCTO = cab_det.COD_PRODUCTO " +
                          "inner join VOUCHER as cab on cab.NUM_VOUCHER=cab_det.NUM_VOUCHER and cab.ANNO_PROCESO=cab_det.ANNO_PROCESO and cab.MES_PROCESO=cab_det.MES_PROCESO where cab_det.ANNO_PROCESO = " + año + " and cab_det.MES_PROCESO= " + mes + " ORDER BY cab_det.NUM_VOUCHER;";
        }
    }
}

/*
 * Reads lookup and parameter tables from MySQL. Each method builds a fresh ClsConexionMysql, takes
 * SQL text from ClsQuerysTablasSecundarias and hands the resulting DataTable back through a ref
 * parameter. The plain lookup methods have no try block, so a failed query reaches the caller as
 * an exception. The route methods catch failures and report them through their bool result, and
 * the first two of them also copy TXT_VALOR_PARAMETRO from the first row into a ref string.
 */
using System;
using System.Data;

namespace VELVIRIO
{
    public class ClsTablasSecundarias_DA
    {
        public bool ObjMonedaDA(ref DataTable oData)
        {
            bool oResultado = false;
            ClsConexionMysql ConMYSQL = new ClsConexionMysql(); ClsQuerysTablasSecundarias objQuerys = new ClsQuerysTablasSecundarias();
            // The returned table replaces whatever oData held; the table passed in is never read.
            oData = ConMYSQL.EjecutarConsulta(objQuerys.QueryMoneda());

            return oResultado;
        }
        public bool ObjCorrelativoDA(ref DataTable oData)
        {
            bool oResultado = false;
            ClsConexionMysql ConMYSQL = new ClsConexionMysql(); ClsQuerysTablasSecundarias objQuerys = new ClsQuerysTablasSecundarias();
            oData = ConMYSQL.EjecutarConsulta(objQuerys.QueryCorrelativo());

            return oResultado;
        }
        public bool ObTipoDocumentoDA(ref DataTable oData)
        {
            bool oResultado = false;
            ClsConexionMysql ConMYSQL = new ClsConexionMysql(); ClsQuerysTablasSecundarias objQuerys = new ClsQuerysTablasSecundarias();
            oData = ConMYSQL.EjecutarConsulta(objQuerys.QueryTipoDocumento());

            return oResultado;
        }
        public bool ObjEstadoSunatDA(ref DataTable oData)
        {
            bool oResultado = false;
            ClsConexionMysql ConMYSQL = new ClsConexionMysql(); ClsQuerysTablasSecundarias objQuerys = new ClsQuerysTablasSecundarias();
            oData = ConMYSQL.EjecutarConsulta(objQuerys.QueryEstadoSunat());

            return oResultado;
        }

        //Para obtener Estado del documento 
        public bool ObjEstadoDocDA(ref DataTable oData)
        {
            bool oResultado = false;
            ClsConexionMysql ConMYSQL = new ClsConexionMysql(); ClsQuerysTablasSecundarias objQuerys = new ClsQuerysTablasSecundarias();
            oData = ConMYSQL.EjecutarConsulta(objQuerys.QueryEstadoDoc());

            return oResultado;
        }

        //Para Obtener detalles del Menu

        public bool ObtenerMenuPrincipal(ref DataTable oData)
        {
            bool oResultado = false;
            ClsConexionMysql ConMYSQL = new ClsConexionMysql(); ClsQuerysTablasSecundarias objQuerys = new ClsQuerysTablasSecundarias();
            oData = ConMYSQL.EjecutarConsulta(objQuerys.QueryMenuPrincipal());

            return oResultado;
        }


        //obtener ruta de pdf y xml
        public bool ObtenerRutaXML_PDF_DA(ref DataTable oData, ref String RutaDocumento, string cod_parametro)
        {
            // Returns true once the query runs, even if it finds no row. In that case
            // RutaDocumento keeps the value the caller passed in. On an exception the result is
            // false and RutaDocumento is left unchanged.
            bool oResultado = false;
            try
            {
                ClsConexionMysql ConMYSQL = new ClsConexionMysql();
                oData = ConMYSQL.EjecutarConsulta(ClsQuerysTablasSecundarias.queryObtenerRutaXML_PDF(cod_parametro));
                //obtengo Ruta
                if (oData.Rows.Count > 0) { RutaDocumento = oData.Rows[0]["TXT_VALOR_PARAMETRO"].ToString(); };

                oResultado = true;
            }
            catch (Exception) { oResultado = false; }

            return oResultado;
        }

        /// <summary>
        /// Runs the same parameter query and first-row read as ObtenerRutaXML_PDF_DA, writing the
        /// value into Ruta instead.
        /// </summary>
        public bool ObtenerRuta(ref DataTable oData, ref String Ruta, string codParametro)
        {
            bool oResultado = false;
            try
            {
                ClsConexionMysql ConMYSQL = new ClsConexionMysql();
                oData = ConMYSQL.EjecutarConsulta(ClsQuerysTablasSecundarias.queryObtenerRutaXML_PDF(codParametro));
                //obtengo Ruta
                if (oData.Rows.Count > 0) { Ruta = oData.Rows[0]["TXT_VALOR_PARAMETRO"].ToString(); };
                oResultado = true;
            }
            catch (Exception) { oResultado = false; }

            return oResultado;
        }

        /// <summary>
        /// Type, series and issuer code are passed through to the query builder as given, and no
        /// exception is caught here.
        /// </summary>
        public bool ObetenerUltimoCorrelativoDA(ref DataTable oData, string ptipocpe, string pserie, string codEmis)
        {
            bool oResultado = false;
            ClsConexionMysql ConMYSQL = new ClsConexionMysql(); ClsQuerysTablasSecundarias objQuerys = new ClsQuerysTablasSecundarias();
            oData = ConMYSQL.EjecutarConsulta(objQuerys.queryObtenerUltimoCorrelativo(ptipocpe, pserie, codEmis));

            return oResultado;
        }

        public bool ObtenerRutaJson_DA(ref DataTable oData, string cod_parametro)
        {
            // Returns true whenever the query completes, whatever the row count. Unlike the two
            // route methods above, it leaves reading the route out of oData to the caller.
            bool resultado = false;
            try
            {
                ClsConexionMysql ConMYSQL = new ClsConexionMysql();
                ClsQuerysTablasSecundarias QUERY = new ClsQuerysTablasSecundarias();
                oData = ConMYSQL.EjecutarConsulta(QUERY.queryObtenerRutaJSON(cod_parametro));
                resultado = true;
            }
            catch (Exception e)
            {
                
                e.ToString();
                resultado = false;
            }
            return resultado;
         }

    }
}

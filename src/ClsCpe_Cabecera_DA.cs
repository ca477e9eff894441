/*
 * Data-access layer that reads and updates header records in tbl_cpe_cabecera,
 * tbl_cpe_cabecera_retencion, tbl_cpe_cabecera_guia_remision and tbl_cpe_cabecera_resumen_diario,
 * along with detail, instalment, advance, retention, summary and cancellation data tied to them.
 * Every method creates its own ClsConexionMysql and, where it needs SQL text, a ClsQuerys instance
 * or one of its static builders, so no connection or state is shared between calls. Reads run
 * builder SQL or a stored procedure and return the DataTable through a ref parameter. Writes
 * either send an inline UPDATE with parallel name and value arrays, turning null fields into
 * DBNull, or run builder SQL and count a positive result as success. Most methods catch exceptions
 * and report them as false, but a few have no try block and let errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SEE_PRISATRO_BE;

namespace VELVIRIO
{
    /// <summary>
    /// The class has no fields, so an instance carries no state between calls and one instance can
    /// serve any sequence of calls. Exactly two methods are static and need no instance at all.
    /// </summary>
    public class ClsCpe_Cabecera_DA
    {

        #region obtenerCabecera
        /// <summary>
        /// Loads the header of one document into dMaestro, using SQL text that querysCabecera
        /// builds from the type and number. On any exception it returns false and leaves dMaestro
        /// exactly as the caller passed it. The PDF variant below clears it to null instead, so
        /// callers should test the return value before reading the table.
        /// </summary>
        public Boolean ObtenerCabeceraDA(ref DataTable dMaestro, string Tipocpe, string pnumcpe)
        {
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();
            try
            {
                dMaestro = con.EjecutarConsulta(querys.querysCabecera(Tipocpe, pnumcpe));
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Loads header data for PDF output. dMaestro is first replaced with an empty table, so a
        /// stale table from an earlier call never survives. It ends as null when an exception
        /// occurs. A true result only means nothing threw; a query that matches no rows still
        /// returns true.
        /// </summary>
        public Boolean ObtenerCabeceraPDF_DA(ref DataTable dMaestro, string pRuc, string pTipodoc, string pSerie, string pCorrelativo, string pCliente)
        {
            Boolean retorna = false;
            dMaestro = new DataTable();
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();

            try
            {
                // pRuc goes only into the SQL text, while the other four filters are also bound as
                // named parameters. The name array and the value array are written in matching
                // order, so each name lines up with the value at the same index.
                dMaestro = con.EjecutarConsulta(
                    querys.querysCabecera_PDF(pRuc, pTipodoc, pSerie, pCorrelativo, pCliente),
                    new object[] { "@pTipodoc", "@pSerie", "@pCorrelativo", "@pCliente" }, new object[] { pTipodoc, pSerie, pCorrelativo, pCliente });
                retorna = true;
            }
            catch (Exception ex)
            {
                // Null here, rather than the empty table set above, tells the caller that the
                // lookup failed and did not simply find nothing.
                dMaestro = null;
                retorna = false;
            }

            return retorna;
        }
        #endregion

        #region obtenerDetCabecera
        /// <summary>
        /// Fetches the detail lines for one document number. It has the same contract as
        /// ObtenerCabeceraDA: true when the query runs, and false on exception with dMaestro left
        /// untouched.
        /// </summary>
        public Boolean ObtenerDetCabeceraDA(ref DataTable dMaestro, string pnumcpe)
        {
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();
            try
            {
                dMaestro = con.EjecutarConsulta(querys.querysDetCabecera(pnumcpe));
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region obtenerCreditoCuotas
        /// <summary>
        /// Fetches the rows that querysCreditoCuota selects for one document number. An empty table
        /// still counts as success. On failure dMaestro keeps the caller's original table.
        /// </summary>
        public Boolean ObtenerCreditoCuotaDA(ref DataTable dMaestro, string pnumcpe)
        {
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();
            try
            {
                dMaestro = con.EjecutarConsulta(querys.querysCreditoCuota(pnumcpe));
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region anticipos
        /// <summary>
        /// Fetches the advance rows built by querysAnticipos for one document number. It returns
        /// true whenever no exception occurs, whatever the row count.
        /// </summary>
        public Boolean ObtenerAnticiposDA(ref DataTable dMaestro, string pnumcpe)
        {
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();
            try
            {
                dMaestro = con.EjecutarConsulta(querys.querysAnticipos(pnumcpe));
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region retencion
        /// <summary>
        /// Fetches the rows built by querysRetencion for one document number, under the same
        /// true-on-no-exception rule. dMaestro is not reset on failure.
        /// </summary>
        public Boolean ObtenerRetencionDA(ref DataTable dMaestro, string pnumcpe)
        {
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();
            try
            {
                dMaestro = con.EjecutarConsulta(querys.querysRetencion(pnumcpe));
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region Obtener DetCabecera Integracion
        /// <summary>
        /// Integration variant of the detail lookup that also filters by document type and client
        /// code. It resets dMaestro to an empty table first. A false result leaves dMaestro null,
        /// so callers can tell failure from an empty answer.
        /// </summary>
        public Boolean ObtenerDetCabecera_INTERMEDIA_DA(ref DataTable dMaestro, string Tipocpe, string pnumcpe, string codCli)
        {
            Boolean retorna = false;
            dMaestro = new DataTable();
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();

            try
            {
                dMaestro = con.EjecutarConsulta(
                    querys.querysDetCabecera_Intermedia(Tipocpe, pnumcpe, codCli));
                retorna = true;
            }
            catch (Exception ex)
            {
                dMaestro = null;
                retorna = false;
            }
            return retorna;
        }
        #endregion

        #region INTEGRACION Obtener Id Cabecera
        /// <summary>
        /// Finds a header's identifier from type, series, correlative and client. querysIdCabecera
        /// takes no arguments, so the SQL text is fixed and only the four bound values change
        /// between calls. The two arrays are kept in the same order.
        /// </summary>
        public Boolean ObtenerIdCabecera(ref DataTable dMaestro, string Tipocpe, string serie, string correlativo, string cliente)
        {
            Boolean retorna = false;
            dMaestro = new DataTable();
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();

            try
            {
                dMaestro = con.EjecutarConsulta(
                    querys.querysIdCabecera(), new object[] { "@tipocpe", "@serie", "@correlativo", "@cliente" }, new object[] { Tipocpe, serie, correlativo, cliente });
                retorna = true;
            }
            catch (Exception ex)
            {
                dMaestro = null;
                retorna = false;
            }
            return retorna;
        }
        #endregion

        #region ACTUALIZAR RESPUESTA SUNAT FACTURA Y BOLETA
        /// <summary>
        /// Writes the SUNAT reply for a sale document into tbl_cpe_cabecera, matching on NUM_CPE
        /// alone, so every row with that number is updated whatever its issuer. The result is
        /// whatever EjecutaComandoConParametros reports. Any exception, including one from a null
        /// ocabecera, becomes false.
        /// </summary>
        public bool UpdateCabeceraRptaSunat_DA(ref FAC_CABECERA ocabecera, string pnumcpe)
        {
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                // A response code of 20 characters or more is cut to its first 20 before the
                // prefix is stripped further down. Because ocabecera is passed by ref, the caller
                // sees the shortened value too. Example: the 24-character
                // "soap-env:Server.01234567" becomes "soap-env:Server.0123" and is stored as
                // "0123".
                if (ocabecera.COD_RPTA_ENV_SUNAT != null && ocabecera.COD_RPTA_ENV_SUNAT.Length >= 20)
                {
                    ocabecera.COD_RPTA_ENV_SUNAT = ocabecera.COD_RPTA_ENV_SUNAT.Substring(0, 20);
                }

                String sql = "UPDATE tbl_cpe_cabecera SET TICKET_ID_RECEP_SUNAT = @TICKET_ID_RECEP_SUNAT, FECHA_RECP_SUNAT = @FECHA_RECP_SUNAT, FEC_GENE_DOC_SUNAT = @FEC_GENE_DOC_SUNAT, COD_RPTA_ENVIO_SUNAT = @COD_RPTA_ENVIO_SUNAT, COD_ESTADO_SUNAT = @COD_ESTADO_SUNAT, COD_ESTADO_DOC = @COD_ESTADO_DOC, TXT_RESP = @TXT_RESP WHERE NUM_CPE = @NUM_CPE ";

                // Each placeholder starts as a plain object and is always overwritten below. It
                // takes either the field value or DBNull.Value when the field is null, so the
                // database receives SQL NULL rather than a .NET null.
                object objTICKET_ID_RECEP_SUNAT = new object();
                object objFECHA_RECP_SUNAT = new object();
                object objFEC_GENE_DOC_SUNAT = new object();
                object objCOD_RPTA_ENVIO_SUNAT = new object();
                object objCOD_ESTADO_SUNAT = new object();
                object objCOD_ESTADO_DOC = new object();
                object objTXT_RESP = new object();
                object objNUM_CPE = new object();


                if (ocabecera.TICKET_ID_RECEP_SUNAT == null) { objTICKET_ID_RECEP_SUNAT = DBNull.Value; }
                else { objTICKET_ID_RECEP_SUNAT = ocabecera.TICKET_ID_RECEP_SUNAT; }

                if (ocabecera.FEC_RECEP_DOC_SUNAT == null) { objFECHA_RECP_SUNAT = DBNull.Value; }
                else { objFECHA_RECP_SUNAT = ocabecera.FEC_RECEP_DOC_SUNAT; }

                if (ocabecera.FEC_GENE_DOC_SUNAT == null) { objFEC_GENE_DOC_SUNAT = DBNull.Value; }
                else { objFEC_GENE_DOC_SUNAT = ocabecera.FEC_GENE_DOC_SUNAT; }

                // Replace removes every occurrence of the SOAP fault prefix "soap-env:Server.",
                // leaving only the code that followed it. A code without the prefix is stored
                // unchanged.
                if (ocabecera.COD_RPTA_ENV_SUNAT == null) { objCOD_RPTA_ENVIO_SUNAT = DBNull.Value; }
                else { objCOD_RPTA_ENVIO_SUNAT = ocabecera.COD_RPTA_ENV_SUNAT.ToString().Replace("soap-env:Server.", ""); }

                if (ocabecera.COD_ESTD_SUNAT == null) { objCOD_ESTADO_SUNAT = DBNull.Value; }
                else { objCOD_ESTADO_SUNAT = ocabecera.COD_ESTD_SUNAT; }

                if (ocabecera.EST_PROCESO == null) { objCOD_ESTADO_DOC = DBNull.Value; }
                else { objCOD_ESTADO_DOC = ocabecera.EST_PROCESO; }

                if (ocabecera.TXT_RESP == null) { objTXT_RESP = DBNull.Value; }
                else { objTXT_RESP = ocabecera.TXT_RESP; }

                // pnumcpe is bound as given, with no null check. It serves only as the WHERE key.
                objNUM_CPE = pnumcpe;

                // Names and values are listed in the same order. Adding a column means inserting
                // it at the same position in both arrays, or every later value would bind to the
                // wrong name.
                object[] parametros ={ "@TICKET_ID_RECEP_SUNAT", "@FECHA_RECP_SUNAT", "@FEC_GENE_DOC_SUNAT",
                                                "@COD_RPTA_ENVIO_SUNAT","@COD_ESTADO_SUNAT","@COD_ESTADO_DOC",
                                                "@TXT_RESP","@NUM_CPE"};

                object[] valores ={ objTICKET_ID_RECEP_SUNAT, objFECHA_RECP_SUNAT, objFEC_GENE_DOC_SUNAT,
                                                objCOD_RPTA_ENVIO_SUNAT, objCOD_ESTADO_SUNAT, objCOD_ESTADO_DOC,
                                                objTXT_RESP, objNUM_CPE};

                return con.EjecutaComandoConParametros(sql, parametros, valores);
            }
            catch (Exception Ex)
            {
                Ex.ToString();
                return false;
            }
        }
        #endregion

        #region ACTUALIZAR RESPUESTA SUNAT RETENCION
        /// <summary>
        /// Retention counterpart of the sale-document write-back, aimed at
        /// tbl_cpe_cabecera_retencion. It updates eleven named columns, among them
        /// TXT_XML_RESPUESTA_SUNAT, TXT_XML_ENVIO_SUNAT and TXT_PDF_CPE. The 20-character cut and
        /// the prefix stripping work as in UpdateCabeceraRptaSunat_DA.
        /// </summary>
        public bool UpdateCabeceraRptaSunat_RET_DA(ref FAC_CABECERA_RET_BE ocabecera, String pnumcpe)
        {
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                if (ocabecera.COD_RPTA_ENV_SUNAT != null && ocabecera.COD_RPTA_ENV_SUNAT.Length >= 20)
                {
                    ocabecera.COD_RPTA_ENV_SUNAT = ocabecera.COD_RPTA_ENV_SUNAT.Substring(0, 20);
                }

                String sql = "UPDATE tbl_cpe_cabecera_retencion SET TICKET_ID_RECEP_SUNAT = @TICKET_ID_RECEP_SUNAT, TXT_XML_RESPUESTA_SUNAT = @TXT_XML_RESPUESTA_SUNAT, TXT_XML_ENVIO_SUNAT = @TXT_XML_ENVIO_SUNAT, FECHA_RECP_SUNAT = @FECHA_RECP_SUNAT, FEC_GENE_DOC_SUNAT = @FEC_GENE_DOC_SUNAT, COD_RPTA_ENVIO_SUNAT = @COD_RPTA_ENVIO_SUNAT, COD_ESTADO_SUNAT = @COD_ESTADO_SUNAT, COD_ESTADO_DOC = @COD_ESTADO_DOC, TXT_PDF_CPE = @TXT_PDF_CPE, TXT_RESP = @TXT_RESP WHERE NUM_CPE = @NUM_CPE ";

                object objTICKET_ID_RECEP_SUNAT = new object();
                object objTXT_XML_RESPUESTA_SUNAT = new object();
                object objTXT_XML_ENVIO_SUNAT = new object();
                object objFECHA_RECP_SUNAT = new object();
                object objFEC_GENE_DOC_SUNAT = new object();
                object objCOD_RPTA_ENVIO_SUNAT = new object();
                object objCOD_ESTADO_SUNAT = new object();
                object objCOD_ESTADO_DOC = new object();
                object objTXT_PDF_CPE = new object();
                object objTXT_RESP = new object();
                object objNUM_CPE = new object();


                if (ocabecera.TICKET_ID_RECEP_SUNAT == null) { objTICKET_ID_RECEP_SUNAT = DBNull.Value; }
                else { objTICKET_ID_RECEP_SUNAT = ocabecera.TICKET_ID_RECEP_SUNAT; }

                if (ocabecera.DOC_TRIB_XML_RPTA_RET == null) { objTXT_XML_RESPUESTA_SUNAT = DBNull.Value; }
                else { objTXT_XML_RESPUESTA_SUNAT = System.DBNull.Value; }

                if (ocabecera.DOC_TRIB_XML_ENVIO_RET == null) { objTXT_XML_ENVIO_SUNAT = DBNull.Value; }
                else { objTXT_XML_ENVIO_SUNAT = System.DBNull.Value; }

                if (ocabecera.FEC_RECEP_DOC_SUNAT == null) { objFECHA_RECP_SUNAT = DBNull.Value; }
                else { objFECHA_RECP_SUNAT = ocabecera.FEC_RECEP_DOC_SUNAT; }

                if (ocabecera.FEC_GENE_DOC_SUNAT == null) { objFEC_GENE_DOC_SUNAT = DBNull.Value; }
                else { objFEC_GENE_DOC_SUNAT = ocabecera.FEC_GENE_DOC_SUNAT; }

                if (ocabecera.COD_RPTA_ENV_SUNAT == null) { objCOD_RPTA_ENVIO_SUNAT = DBNull.Value; }
                else { objCOD_RPTA_ENVIO_SUNAT = ocabecera.COD_RPTA_ENV_SUNAT.ToString().Replace("soap-env:Server.", ""); }

                if (ocabecera.COD_ESTD_SUNAT == null) { objCOD_ESTADO_SUNAT = DBNull.Value; }
                else { objCOD_ESTADO_SUNAT = ocabecera.COD_ESTD_SUNAT; }

                if (ocabecera.EST_PROCESO == null) { objCOD_ESTADO_DOC = DBNull.Value; }
                else { objCOD_ESTADO_DOC = ocabecera.EST_PROCESO; }

                if (ocabecera.VDOC_TRIB_PDF_RET == null) { objTXT_PDF_CPE = DBNull.Value; }
                else { objTXT_PDF_CPE = System.DBNull.Value; }


                if (ocabecera.TXT_RESP == null) { objTXT_RESP = DBNull.Value; }
                else { objTXT_RESP = ocabecera.TXT_RESP; }

                // The number is the only filter, so retention rows are not narrowed by issuer.
                objNUM_CPE = pnumcpe;

                // The eleven names and the eleven values are aligned by position. The two arrays
                // must grow or shrink together.
                object[] parametros ={  "@TICKET_ID_RECEP_SUNAT", "@TXT_XML_RESPUESTA_SUNAT", "@TXT_XML_ENVIO_SUNAT", "@FECHA_RECP_SUNAT", "@FEC_GENE_DOC_SUNAT",
                                        "@COD_RPTA_ENVIO_SUNAT","@COD_ESTADO_SUNAT", "@COD_ESTADO_DOC", "@TXT_PDF_CPE",
                                        "@TXT_RESP", "@NUM_CPE" };

                object[] valores ={  objTICKET_ID_RECEP_SUNAT, objTXT_XML_RESPUESTA_SUNAT, objTXT_XML_ENVIO_SUNAT, objFECHA_RECP_SUNAT, objFEC_GENE_DOC_SUNAT, 
                                        objCOD_RPTA_ENVIO_SUNAT, objCOD_ESTADO_SUNAT, objCOD_ESTADO_DOC, objTXT_PDF_CPE,
                                        objTXT_RESP, objNUM_CPE };

                return con.EjecutaComandoConParametros(sql, parametros, valores);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region ACTUALIZAR RESPUESTA SUNAT GUIA DE REMISION
        /// <summary>
        /// Guide counterpart that writes the same seven reply columns as the sale-document update
        /// into tbl_cpe_cabecera_guia_remision, keyed by NUM_CPE alone. Exceptions become false.
        /// </summary>
        public bool UpdateCabeceraRptaSunat_GUIAREMISION_DA(ref FAC_CABECERA_GUIA_REMISION ocabecera, String pnumcpe)
        {
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                // The same cut to 20 characters happens here before the prefix is stripped, and
                // the caller's ocabecera keeps the shortened code.
                if (ocabecera.COD_RPTA_ENV_SUNAT != null && ocabecera.COD_RPTA_ENV_SUNAT.Length >= 20)
                {
                    ocabecera.COD_RPTA_ENV_SUNAT = ocabecera.COD_RPTA_ENV_SUNAT.Substring(0, 20);
                }

                String sql = "UPDATE tbl_cpe_cabecera_guia_remision SET TICKET_ID_RECEP_SUNAT = @TICKET_ID_RECEP_SUNAT, FECHA_RECP_SUNAT = @FECHA_RECP_SUNAT, FEC_GENE_DOC_SUNAT = @FEC_GENE_DOC_SUNAT, COD_RPTA_ENVIO_SUNAT = @COD_RPTA_ENVIO_SUNAT, COD_ESTADO_SUNAT = @COD_ESTADO_SUNAT, COD_ESTADO_DOC = @COD_ESTADO_DOC, TXT_RESP = @TXT_RESP WHERE NUM_CPE = @NUM_CPE ";

                object objTICKET_ID_RECEP_SUNAT = new object();
                object objFECHA_RECP_SUNAT = new object();
                object objFEC_GENE_DOC_SUNAT = new object();
                object objCOD_RPTA_ENVIO_SUNAT = new object();
                object objCOD_ESTADO_SUNAT = new object();
                object objCOD_ESTADO_DOC = new object();
                object objTXT_RESP = new object();
                object objNUM_CPE = new object();


                if (ocabecera.TICKET_ID_RECEP_SUNAT == null) { objTICKET_ID_RECEP_SUNAT = DBNull.Value; }
                else { objTICKET_ID_RECEP_SUNAT = ocabecera.TICKET_ID_RECEP_SUNAT; }

                if (ocabecera.FEC_RECEP_DOC_SUNAT == null) { objFECHA_RECP_SUNAT = DBNull.Value; }
                else { objFECHA_RECP_SUNAT = ocabecera.FEC_RECEP_DOC_SUNAT; }

                if (ocabecera.FEC_GENE_DOC_SUNAT == null) { objFEC_GENE_DOC_SUNAT = DBNull.Value; }
                else { objFEC_GENE_DOC_SUNAT = ocabecera.FEC_GENE_DOC_SUNAT; }

                if (ocabecera.COD_RPTA_ENV_SUNAT == null) { objCOD_RPTA_ENVIO_SUNAT = DBNull.Value; }
                else { objCOD_RPTA_ENVIO_SUNAT = ocabecera.COD_RPTA_ENV_SUNAT.ToString().Replace("soap-env:Server.", ""); }

                if (ocabecera.COD_ESTD_SUNAT == null) { objCOD_ESTADO_SUNAT = DBNull.Value; }
                else { objCOD_ESTADO_SUNAT = ocabecera.COD_ESTD_SUNAT; }

                if (ocabecera.EST_PROCESO == null) { objCOD_ESTADO_DOC = DBNull.Value; }
                else { objCOD_ESTADO_DOC = ocabecera.EST_PROCESO; }


                if (ocabecera.TXT_RESP == null) { objTXT_RESP = DBNull.Value; }
                else { objTXT_RESP = ocabecera.TXT_RESP; }

                
                objNUM_CPE = pnumcpe;

                object[] parametros ={  "@TICKET_ID_RECEP_SUNAT", "@FECHA_RECP_SUNAT", "@FEC_GENE_DOC_SUNAT",
                                        "@COD_RPTA_ENVIO_SUNAT","@COD_ESTADO_SUNAT", "@COD_ESTADO_DOC",
                                        "@TXT_RESP", "@NUM_CPE" };

                object[] valores ={  objTICKET_ID_RECEP_SUNAT, objFECHA_RECP_SUNAT, objFEC_GENE_DOC_SUNAT, 
                                        objCOD_RPTA_ENVIO_SUNAT, objCOD_ESTADO_SUNAT, objCOD_ESTADO_DOC,
                                        objTXT_RESP, objNUM_CPE };

                return con.EjecutaComandoConParametros(sql, parametros, valores);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region ACTUALIZAR CPE GUIA REMISION DE BAJA
        /// <summary>
        /// Runs the update SQL that ObjUpdateGR_Baja builds from a client code, series and
        /// correlative. It returns true only when EjecutaComando returns a count above zero, so a
        /// statement that matches nothing reports false, the same as an exception does.
        /// </summary>
        public bool UpdateCabeceraRptaSunat_GUIAREMISION_BAJA_DA(string codCliente, string serieBaja, string correlativoBaja)
        {
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                ClsQuerys querys = new ClsQuerys();

                if (con.EjecutaComando(querys.ObjUpdateGR_Baja(codCliente,  serieBaja, correlativoBaja)) > 0)
                {
                    return true;
                }
                else { return false; }

            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region ACTUALIZAR RESPUESTA SUNAT BAJA BOLETA
        /// <summary>
        /// Stores the ticket, send time and two status codes of a daily summary in
        /// tbl_cpe_cabecera_resumen_diario, keyed by NUM_CPE_RESUMEN. The bare catch turns any
        /// failure into false.
        /// </summary>
        public Boolean UpdateticketSunatResumen_DA(ref FAC_CABECERA ocabecera, String pnumcpe)
        {
            String sql = String.Empty;

            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                sql = "UPDATE tbl_cpe_cabecera_resumen_diario " +
                      "SET TICKET_ID_RECEP_SUNAT = @TICKET_ID_RECEP_SUNAT, " +
                      "FECHA_ENVIO_SUNAT = @FECHA_ENVIO_SUNAT, COD_ESTADO_SUNAT = @COD_ESTADO_SUNAT, COD_ESTADO_DOC = @COD_ESTADO_DOC " +
                      "WHERE NUM_CPE_RESUMEN = @NUM_CPE_RESUMEN;";

                object objTICKET_ID_RECEP_SUNAT = new object();
                object objFECHA_ENVIO_SUNAT = new object();
                object objCOD_ESTADO_SUNAT = new object();
                object objCOD_ESTADO_DOC = new object();
                object objNUM_CPE = new object();

                if (ocabecera.TICKET_ID_RECEP_SUNAT == null) { objTICKET_ID_RECEP_SUNAT = DBNull.Value; }
                else { objTICKET_ID_RECEP_SUNAT = ocabecera.TICKET_ID_RECEP_SUNAT; }


                if (ocabecera.COD_ESTD_SUNAT == null) { objCOD_ESTADO_SUNAT = DBNull.Value; }
                else { objCOD_ESTADO_SUNAT = ocabecera.COD_ESTD_SUNAT; }

                // The send time is bound as text in the custom pattern yyyy-MM-dd HH:mm:ss, with a
                // four-digit year and a 24-hour clock. The colons in that pattern follow the
                // current culture's time separator.
                if (ocabecera.FEC_ENV_RESUM == null) { objFECHA_ENVIO_SUNAT = DBNull.Value; }
                else { objFECHA_ENVIO_SUNAT = ocabecera.FEC_ENV_RESUM.ToString("yyyy-MM-dd HH:mm:ss"); }


                if (ocabecera.EST_PROCESO == null) { objCOD_ESTADO_DOC = DBNull.Value; }
                else { objCOD_ESTADO_DOC = ocabecera.EST_PROCESO; }

                // Here pnumcpe is a summary number, matched against NUM_CPE_RESUMEN rather than
                // NUM_CPE.
                objNUM_CPE = pnumcpe;

                object[] parametros ={ "@TICKET_ID_RECEP_SUNAT","@FECHA_ENVIO_SUNAT","@COD_ESTADO_SUNAT","@COD_ESTADO_DOC","@NUM_CPE_RESUMEN"};

                object[] valores ={objTICKET_ID_RECEP_SUNAT,objFECHA_ENVIO_SUNAT,objCOD_ESTADO_SUNAT,objCOD_ESTADO_DOC,objNUM_CPE};

                return con.EjecutaComandoConParametros(sql, parametros, valores);

            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region ACTUALIZAR RESPUESTA SUNAT BAJA DOCUMENTOS
        /// <summary>
        /// Records the outcome of a cancellation in tbl_cpe_cabecera, matching both NUM_CPE and
        /// COD_CLIENTE_EMIS, so the same number under another issuer is left alone. Dates, response
        /// code and response XML come from the oCDR object. Ticket, sent XML and status codes come
        /// from ocabecera.
        /// </summary>
        public Boolean UpdateticketSunatBaja_DA(ref FAC_CABECERA ocabecera, String pnumcpe, String TipoCpe, ref FAC_CDR oCDR, string codCli)
        {
            String sql = "";

            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                sql = "UPDATE tbl_cpe_cabecera SET TICKET_ID_RECEP_SUNAT = @TICKET_ID_RECEP_SUNAT, " +
                        "TXT_XML_RESPUESTA_SUNAT = @TXT_XML_RESPUESTA_SUNAT, TXT_XML_ENVIO_SUNAT = @TXT_XML_ENVIO_SUNAT, FECHA_RECP_SUNAT = @FECHA_RECP_SUNAT, " +
                        "FEC_GENE_DOC_SUNAT = @FEC_GENE_DOC_SUNAT, COD_RPTA_ENVIO_SUNAT = @COD_RPTA_ENVIO_SUNAT, COD_ESTADO_SUNAT = @COD_ESTADO_SUNAT, COD_ESTADO_DOC = @COD_ESTADO_DOC, TXT_RESP = @TXT_RESP " +
                        "WHERE NUM_CPE = @NUM_CPE AND COD_CLIENTE_EMIS = @COD_CLIENTE_EMIS ";

                object objTICKET_ID_RECEP_SUNAT = new object();
                object objTXT_XML_RESPUESTA_SUNAT = new object();
                object objTXT_XML_ENVIO_SUNAT = new object();
                object objFECHA_RECP_SUNAT = new object();
                object objFEC_GENE_DOC_SUNAT = new object();
                object objCOD_RPTA_ENVIO_SUNAT = new object();
                object objCOD_ESTADO_SUNAT = new object();
                object objCOD_ESTADO_DOC = new object();
                object objTXT_RESP = new object();
                object objNUM_CPE = new object();
                object objCOD_CLIENTE_EMIS = new object();

                if (ocabecera.TICKET_ID_RECEP_SUNAT == null) { objTICKET_ID_RECEP_SUNAT = DBNull.Value; }
                else { objTICKET_ID_RECEP_SUNAT = ocabecera.TICKET_ID_RECEP_SUNAT; }

                if (oCDR.XMLCDR == null) { objTXT_XML_RESPUESTA_SUNAT = DBNull.Value; }
                else { objTXT_XML_RESPUESTA_SUNAT = oCDR.XMLCDR; }

                if (ocabecera.DOC_TRIB_XML_ENVIO == null) { objTXT_XML_ENVIO_SUNAT = DBNull.Value; }
                else { objTXT_XML_ENVIO_SUNAT = ocabecera.DOC_TRIB_XML_ENVIO; }

                if (oCDR.IssueDate == null) { objFECHA_RECP_SUNAT = DBNull.Value; }
                else { objFECHA_RECP_SUNAT = oCDR.IssueDate; }

                if (oCDR.ResponseDate == null) { objFEC_GENE_DOC_SUNAT = DBNull.Value; }
                else { objFEC_GENE_DOC_SUNAT = oCDR.ResponseDate; }

                // The CDR's response code loses the SOAP fault prefix just as in the other
                // updates. Unlike those updates, no 20-character cut is applied here.
                if (oCDR.ResponseCode == null) { objCOD_RPTA_ENVIO_SUNAT = DBNull.Value; }
                else { objCOD_RPTA_ENVIO_SUNAT = oCDR.ResponseCode.ToString().Replace("soap-env:Server.", ""); }

                if (ocabecera.COD_ESTD_SUNAT == null) { objCOD_ESTADO_SUNAT = DBNull.Value; }
                else { objCOD_ESTADO_SUNAT = ocabecera.COD_ESTD_SUNAT; }

                if (ocabecera.EST_PROCESO == null) { objCOD_ESTADO_DOC = DBNull.Value; }
                else { objCOD_ESTADO_DOC = ocabecera.EST_PROCESO; }

                // TXT_RESP is always written as the fixed value "2", whatever ocabecera.TXT_RESP
                // holds.
                objTXT_RESP = "2";

                objNUM_CPE = pnumcpe;

                // The issuer code joins the key, so a null codCli is bound as a .NET null, not
                // DBNull.
                objCOD_CLIENTE_EMIS = codCli;

                object[] parametros ={ "@TICKET_ID_RECEP_SUNAT", "@TXT_XML_RESPUESTA_SUNAT", "@TXT_XML_ENVIO_SUNAT","@FECHA_RECP_SUNAT","@FEC_GENE_DOC_SUNAT","@COD_RPTA_ENVIO_SUNAT","@COD_ESTADO_SUNAT","@COD_ESTADO_DOC","@TXT_RESP",
                                        "@NUM_CPE","@COD_CLIENTE_EMIS"};

                object[] valores ={objTICKET_ID_RECEP_SUNAT,objTXT_XML_RESPUESTA_SUNAT,objTXT_XML_ENVIO_SUNAT,objFECHA_RECP_SUNAT,objFEC_GENE_DOC_SUNAT,objCOD_RPTA_ENVIO_SUNAT,
                                        objCOD_ESTADO_SUNAT,objCOD_ESTADO_DOC,objTXT_RESP,objNUM_CPE,objCOD_CLIENTE_EMIS};

                return con.EjecutaComandoConParametros(sql, parametros, valores);
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
        }
        #endregion

        #region OBTENER CABECERA INTERMEDIA BAJA BOLETA
        /// <summary>
        /// Runs the stored procedure SP_FILTRO_RESUMENES_Y_BAJAS for an issuer and an issue date.
        /// dMaestro is handed to EjecutarSpConParametros as the caller's existing table instead of
        /// being reassigned. CabCliente is loaded with the issuer's header data only when that call
        /// returns true; otherwise it keeps the caller's value. An exception sets dMaestro to null
        /// and returns false.
        /// </summary>
        public Boolean ObtenerCabeceraResumenBolDA(ref DataTable dMaestro, ref DataTable CabCliente, string FechaEmision, string codCli)
        {

            Boolean cumpleValidaciones = false;
            ClsConexionMysql con = new ClsConexionMysql();
            string StoreProcedure = "SP_FILTRO_RESUMENES_Y_BAJAS";

            try
            {
                // Stored-procedure parameter names carry a p prefix and no @, unlike the inline
                // SQL commands in this class. Their order must match valoresSp.
                object[] parametrosSp = { "pCOD_CLIENTE_EMIS", "pFEC_EMIS" };
                object[] valoresSp = { codCli, FechaEmision };

                cumpleValidaciones = con.EjecutarSpConParametros(StoreProcedure, parametrosSp, valoresSp, dMaestro);

                if (cumpleValidaciones)
                {
                    CabCliente = con.EjecutarConsulta(ClsQuerys.ConsultaDatosCabCliente(codCli));
                }

            }
            catch (Exception ex)
            {
                dMaestro = null;
                cumpleValidaciones = false;
            }
            return cumpleValidaciones;
        }

        #endregion

        #region Obtener Conteo Registros
        /// <summary>
        /// Calls SP_OBTENER_REGISTROS_EN_PROCESO_ENVIO with a single minimum-date argument and
        /// returns what EjecutarSpConParametros reports. dMaestro is passed as the caller's table
        /// and is set to null only when an exception occurs.
        /// </summary>
        public Boolean ObtenerConteoRegistrosProcesoDA(string fecha, ref DataTable dMaestro)
        {

            Boolean cumpleValidaciones = false;

            ClsConexionMysql con = new ClsConexionMysql();
            string StoreProcedure = "SP_OBTENER_REGISTROS_EN_PROCESO_ENVIO";

            try
            {
                object[] parametrosSp = { "pFECHA_MINIMA" };
                object[] valoresSp = { fecha };

                cumpleValidaciones = con.EjecutarSpConParametros(StoreProcedure, parametrosSp, valoresSp, dMaestro);

            }
            catch (Exception ex)
            {
                dMaestro = null;
                cumpleValidaciones = false;
            }
            return cumpleValidaciones;
        }
        #endregion

        #region grabarCabeceraResumenDA
        /// <summary>
        /// Runs the summary-header insert that ClsQuerys.queryInserCabeceraResumen builds, through
        /// EjecutarConsulta, so any rows the statement yields come back in otbl. There is no try
        /// block, so database errors reach the caller.
        /// </summary>
        public Boolean InsertarCabeceraResumenDA(ref DataTable otbl, string FEC_EMIS, string cliente, string correlativoresumen, string fechaemisionbolafectadas)
        {
            Boolean esCorrecto = false;

            ClsConexionMysql con = new ClsConexionMysql();
            otbl = con.EjecutarConsulta(ClsQuerys.queryInserCabeceraResumen(FEC_EMIS, cliente, correlativoresumen, fechaemisionbolafectadas));

            return esCorrecto;
        }
        #endregion

        #region Obtener ultimo Correlativo Resumen
        /// <summary>
        /// Static lookup of the last summary correlative for a generation date and a client. The
        /// data travels back in otbl. Exceptions are not caught.
        /// </summary>
        public static Boolean ObternerCorrelativoResuemnDA(ref DataTable otbl, string fechaconvertGener, string cliente)
        {
            Boolean esCorrecto = false;

            ClsConexionMysql con = new ClsConexionMysql();
            otbl = con.EjecutarConsulta(ClsQuerys.queryObternerCorrelativoCabeceraResumen(fechaconvertGener, cliente));

            return esCorrecto;
        }
        #endregion


        #region Obtener ultimo Correlativo del Resumen y el numero de Intentos
        /// <summary>
        /// Static lookup, by document number and client, of the row that
        /// queryObternerNumIntentosCabecera selects, returned in otbl. With no try block, errors
        /// propagate to the caller.
        /// </summary>
        public static Boolean ObternerNumIntentosCabeceraDA(ref DataTable otbl, string numCpe, string cliente)
        {
            Boolean esCorrecto = false;

            ClsConexionMysql con = new ClsConexionMysql();
            otbl = con.EjecutarConsulta(ClsQuerys.queryObternerNumIntentosCabecera(numCpe, cliente));

            return esCorrecto;
        }
        #endregion

        #region Obtener ultimo Correlativo Baja
        /// <summary>
        /// Instance method that reads the last cancellation correlative for a type, generation date
        /// and client into otbl. It has no try block either.
        /// </summary>
        public Boolean ObternerCorrelativoComBaja_DA(ref DataTable otbl, string Tipocpe, string fec_gener_baja, string codCli)
        {
            Boolean esCorrecto = false;

            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();
            otbl = con.EjecutarConsulta(querys.queryObtenerCorrelativoComBaja(Tipocpe, fec_gener_baja, codCli));

            return esCorrecto;
        }
        #endregion

        #region Actualizar Ticket Resumen de Baja
        /// <summary>
        /// Stamps the ticket, send time and status of a cancellation batch onto tbl_cpe_cabecera
        /// rows whose COD_IDEN_CB is 'C', limited by type, number and issuer. TXT_RESP is forced to
        /// "2". The IN list holds one bound parameter, so numCpe is compared as one whole value and
        /// a comma-separated string is not split into several numbers.
        /// </summary>
        public Boolean Updateticket_SunatBaja_DA(ref FAC_CABECERA ocabecera, String TipoCpe, string codCli, string numCpe)
        {
            String sql = "";

            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                sql = "UPDATE tbl_cpe_cabecera SET TICKET_ID_RECEP_SUNAT = @TICKET_ID_RECEP_SUNAT, " +
                        "FECHA_ENVIO_SUNAT = @FECHA_ENVIO_SUNAT, COD_ESTADO_SUNAT = @COD_ESTADO_SUNAT, COD_ESTADO_DOC = @COD_ESTADO_DOC, TXT_RESP = @TXT_RESP " +
                        "WHERE COD_IDEN_CB = 'C' AND COD_TIP_CPE = @COD_TIP_CPE AND NUM_CPE IN (@NUM_CPE) AND COD_CLIENTE_EMIS = @COD_CLIENTE_EMIS ";

                object objTICKET_ID_RECEP_SUNAT = new object();
                object objFECHA_ENVIO_SUNAT = new object();
                object objCOD_ESTADO_SUNAT = new object();
                object objCOD_ESTADO_DOC = new object();
                object objTXT_RESP = new object();
                object objNUM_CPE = new object();
                object objCOD_CLIENTE_EMIS = new object();
                object objTipoCpe = new object();

                if (ocabecera.TICKET_ID_RECEP_SUNAT == null) { objTICKET_ID_RECEP_SUNAT = DBNull.Value; }
                else { objTICKET_ID_RECEP_SUNAT = ocabecera.TICKET_ID_RECEP_SUNAT; }

                // The send time uses the same culture-sensitive yyyy-MM-dd HH:mm:ss text form as
                // the daily-summary update.
                if (ocabecera.FEC_ENV_RESUM == null) { objFECHA_ENVIO_SUNAT = DBNull.Value; }
                else { objFECHA_ENVIO_SUNAT = ocabecera.FEC_ENV_RESUM.ToString("yyyy-MM-dd HH:mm:ss"); }

                if (ocabecera.COD_ESTD_SUNAT == null) { objCOD_ESTADO_SUNAT = DBNull.Value; }
                else { objCOD_ESTADO_SUNAT = ocabecera.COD_ESTD_SUNAT; }

                if (ocabecera.EST_PROCESO == null) { objCOD_ESTADO_DOC = DBNull.Value; }
                else { objCOD_ESTADO_DOC = ocabecera.EST_PROCESO; }

                objTXT_RESP = "2";

                objTipoCpe = TipoCpe;

                objNUM_CPE = numCpe;

                objCOD_CLIENTE_EMIS = codCli;

                object[] parametros ={ "@TICKET_ID_RECEP_SUNAT","@FECHA_ENVIO_SUNAT","@COD_ESTADO_SUNAT","@COD_ESTADO_DOC","@TXT_RESP",
                                        "@COD_TIP_CPE","@NUM_CPE","@COD_CLIENTE_EMIS"};

                object[] valores ={objTICKET_ID_RECEP_SUNAT,objFECHA_ENVIO_SUNAT,objCOD_ESTADO_SUNAT,objCOD_ESTADO_DOC,objTXT_RESP,
                                        objTipoCpe,objNUM_CPE,objCOD_CLIENTE_EMIS};

                return con.EjecutaComandoConParametros(sql, parametros, valores);
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
        }
        #endregion

        #region Actualiza la cabecera de las notas de Crédito y Debito de los resumenes
        /// <summary>
        /// Resets the SUNAT tracking columns on the tbl_cpe_cabecera row numbered
        /// ocabecera.NUM_CPE. The status codes and TXT_RESP come from ocabecera. FLAG_NUM_INT goes
        /// back to "0". Both SUNAT dates and FECHA_ENVIO_SUNAT become NULL, while the response code
        /// and the ticket become empty strings.
        /// </summary>
        public Boolean UpdateCabeceraSunatBol_ND_NC_DA(ref FAC_CABECERA ocabecera)
        {

            String sql = "";

            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                sql = "UPDATE tbl_cpe_cabecera SET COD_ESTADO_SUNAT = @COD_ESTADO_SUNAT, COD_ESTADO_DOC = @COD_ESTADO_DOC, TXT_RESP = @TXT_RESP, " +
                                                 "FLAG_NUM_INT = @FLAG_NUM_INT, FECHA_RECP_SUNAT = @FECHA_RECP_SUNAT, FEC_GENE_DOC_SUNAT = @FEC_GENE_DOC_SUNAT, COD_RPTA_ENVIO_SUNAT = @COD_RPTA_ENVIO_SUNAT, " +
                                                 "TICKET_ID_RECEP_SUNAT = @TICKET_ID_RECEP_SUNAT, FECHA_ENVIO_SUNAT = @FECHA_ENVIO_SUNAT " +
                                                 "WHERE NUM_CPE = @NUM_CPE ";

                object objCOD_ESTADO_SUNAT = new object();
                object objCOD_ESTADO_DOC = new object();
                object objTXT_RESP = new object();
                object objNUM_CPE = new object();
                object objFlagNumIntentos = new object();
                object objFecRecSunat = new object();
                object objFecGeneDoc = new object();
                object objCodRptaEnvSunat = new object();
                object objTicketIdRecepSunat = new object();
                object objFecEnvSunat = new object();

                if (ocabecera.COD_ESTD_SUNAT == null) { objCOD_ESTADO_SUNAT = DBNull.Value; }
                else { objCOD_ESTADO_SUNAT = ocabecera.COD_ESTD_SUNAT; }

                if (ocabecera.EST_PROCESO == null) { objCOD_ESTADO_DOC = DBNull.Value; }
                else { objCOD_ESTADO_DOC = ocabecera.EST_PROCESO; }

                if (ocabecera.TXT_RESP == null) { objTXT_RESP = DBNull.Value; }
                else { objTXT_RESP = ocabecera.TXT_RESP; }

                // The key is read from the object itself, because this method takes no separate
                // number parameter.
                objNUM_CPE = ocabecera.NUM_CPE;

                objFlagNumIntentos = "0";

                objFecRecSunat = System.DBNull.Value;

                objFecGeneDoc = System.DBNull.Value;

                // Response code and ticket are cleared to empty strings rather than NULL, so a
                // query that tests IS NULL will not see them as cleared.
                objCodRptaEnvSunat = "";

                objTicketIdRecepSunat = "";

                objFecEnvSunat = System.DBNull.Value;

                object[] parametros ={ "@COD_ESTADO_SUNAT", "@COD_ESTADO_DOC", "@TXT_RESP", "@NUM_CPE", "@FLAG_NUM_INT",
                                        "@FECHA_RECP_SUNAT","@FEC_GENE_DOC_SUNAT","@COD_RPTA_ENVIO_SUNAT",
                                        "@TICKET_ID_RECEP_SUNAT","@FECHA_ENVIO_SUNAT" };

                object[] valores ={objCOD_ESTADO_SUNAT,objCOD_ESTADO_DOC,objTXT_RESP,objNUM_CPE, objFlagNumIntentos,
                                        objFecRecSunat,objFecGeneDoc,objCodRptaEnvSunat,objTicketIdRecepSunat,objFecEnvSunat };

                return con.EjecutaComandoConParametros(sql, parametros, valores);
            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
        }
        #endregion

        #region Actualizar número de correlativo de baja en la cabecera
        /// <summary>
        /// Saves the cancellation correlative onto one header chosen by type, issuer and number. A
        /// null correlative, type or client is sent as an empty string, so a missing type matches
        /// only rows whose type is empty. numCpe is bound unchanged. An exception yields false.
        /// </summary>
        public Boolean UpdateCorrelativo_SunatBaja_DA(ref FAC_CABECERA ocabecera, String TipoCpe, string codCli, string numCpe)
        {
            Boolean resultado = false;

            string sql = string.Empty;

            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                sql = "UPDATE tbl_cpe_cabecera SET TXT_CORRELATIVO_BAJA  = @TXT_CORRELATIVO_BAJA WHERE COD_TIP_CPE = @COD_TIP_CPE and COD_CLIENTE_EMIS = @COD_CLIENTE_EMIS AND NUM_CPE = @NUM_CPE;";

                object[] parametros = { "@TXT_CORRELATIVO_BAJA", "@COD_TIP_CPE", "@COD_CLIENTE_EMIS", "@NUM_CPE" };

                object[] valores = { ocabecera.TXT_CORRELATIVO_BAJA ?? "", TipoCpe ?? "", codCli ?? "", numCpe };

                if (con.EjecutaComandoConParametros(sql, parametros, valores)) { resultado = true; }
            }
            catch (Exception Ex)
            {
                resultado = false;
            }

            return resultado;
        }
        #endregion

        #region ACTUALIZAR CPE DE BOLETA DE BAJA
        /// <summary>
        /// Runs the SQL that ActualizarDeclaracionBoletas_NC_ND builds from a number, reception
        /// date, generation date and response code. It returns true when the count is above zero,
        /// and false for zero, a negative count or an exception.
        /// </summary>
        public bool ActualizarBoletasNC_ND_Resumen_DA(string numcpe, string fecha_recp, string fecha_gen_doc, string cod_rpta)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                ClsQuerys querys = new ClsQuerys();

                if (con.EjecutaComando(querys.ActualizarDeclaracionBoletas_NC_ND(numcpe, fecha_recp, fecha_gen_doc, cod_rpta)) > 0) { esCorrecto = true; }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region ACTUALIZAR CPE DE BOLETA DE BAJA CUANDO ES RECHAZADO
        /// <summary>
        /// Calls the static ActualizarRegistroBajaBolNotasRechazado builder.
        /// UpdateDataSunatRegistroRechazado further down calls it with the same four arguments, so
        /// both methods issue identical SQL.
        /// </summary>
        public bool ActualizarBoletasNC_ND_Resumen_DA_Rechazado(string numcpe, string fecha_recp, string fecha_gen_doc, string cod_rpta)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();


                if (con.EjecutaComando(ClsQuerys.ActualizarRegistroBajaBolNotasRechazado(numcpe, fecha_recp, fecha_gen_doc, cod_rpta)) > 0) { esCorrecto = true; }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region ACTUALIZAR RESPUESTA SUNAT BAJA BOLETA
        /// <summary>
        /// Copies a summary ticket onto one tbl_cpe_cabecera row matched by number and issuer. A
        /// null ticket or client is sent as an empty string, while pnumcpe is bound as passed.
        /// </summary>
        public Boolean Updateticket_SunatResumen_DA(ref FAC_CABECERA ocabecera, String pnumcpe, string cliente)
        {
            String sql = "";

            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                sql = "UPDATE tbl_cpe_cabecera SET TICKET_ID_RECEP_SUNAT  = @TICKET_ID_RECEP_SUNAT " +
                        "WHERE NUM_CPE = @NUM_CPE AND COD_CLIENTE_EMIS = @COD_CLIENTE_EMIS;";

                object[] parametros = { "@TICKET_ID_RECEP_SUNAT", "@NUM_CPE", "@COD_CLIENTE_EMIS" };

                object[] valores = { ocabecera.TICKET_ID_RECEP_SUNAT ?? "", pnumcpe, cliente ?? "" };

                con.EjecutaComandoConParametros(sql, parametros, valores);

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region Consultar Resumenes con ticket pendiente Para Alerta Notificacion
        /// <summary>
        /// Loads the summary rows that obj_querys_ConusltaTicketResum selects for one client. It
        /// appends one FAC_CABECERA per row to oCabList without clearing the list first, so
        /// repeated calls accumulate entries. An empty result still returns true. A missing column,
        /// a null table or a null list throws inside the try and yields false, possibly after some
        /// rows were already added.
        /// </summary>
        public Boolean ConsultarResumenesConTicketPendientes(ref ICollection<FAC_CABECERA> oCabList, String codcliente)
        {
            Boolean esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                ClsQuerys querys = new ClsQuerys();

                DataTable dt = con.EjecutarConsulta(querys.obj_querys_ConusltaTicketResum(codcliente));

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        FAC_CABECERA obj = new FAC_CABECERA();
                        obj.TICKET_ID_RECEP_SUNAT = row["TICKET_ID_RECEP_SUNAT"].ToString();
                        obj.NUM_RUC_EMIS = row["NUM_RUC_EMIS"].ToString();
                        obj.TXT_CORRELATIVO_RESUMEN = row["TXT_CORRELATIVO_RESUMEN"].ToString();
                        obj.FEC_EMIS = row["FEC_EMIS"].ToString();
                        // Columns are remapped as they are copied: NUM_CPE_RESUMEN goes into
                        // NUM_CPE, COD_ESTADO_DOC into EST_PROCESO and COD_ESTADO_SUNAT into
                        // COD_ESTD_SUNAT. Calling ToString on DBNull gives an empty string, so
                        // null columns arrive as "".
                        obj.NUM_CPE = row["NUM_CPE_RESUMEN"].ToString();
                        obj.EST_PROCESO = row["COD_ESTADO_DOC"].ToString();
                        obj.COD_ESTD_SUNAT = row["COD_ESTADO_SUNAT"].ToString();
                        obj.COD_CLIENTE_EMIS = row["COD_CLIENTE_EMIS"].ToString();
                        oCabList.Add(obj);
                    }
                }
                esCorrecto = true;
            }
            catch
            {
                esCorrecto = false;
            }
            return esCorrecto;
        }
        #endregion

        #region Consultar Bolestas asociadas al resumen
        /// <summary>
        /// Lists the documents tied to one summary number as FAC_DET_RESUMEN items, appended to
        /// oCabList without clearing it. Every column is read through ToString, so database nulls
        /// become empty strings, and a missing column throws and yields false.
        /// </summary>
        public Boolean ObtenerCpsDelResumen(ref ICollection<FAC_DET_RESUMEN> oCabList, String numcpe)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                ClsQuerys querys = new ClsQuerys();

                DataTable dtDatosDelResumen = con.EjecutarConsulta(querys.obj_querys_ConsultaBoletasAfec_Resum(numcpe));

                var listDatosDelResumen = dtDatosDelResumen.AsEnumerable();

                foreach (var datosDelResumen in listDatosDelResumen)
                {
                    FAC_DET_RESUMEN det = new FAC_DET_RESUMEN
                    {
                        NUM_RUC_EMIS = datosDelResumen["NUM_RUC_EMIS"].ToString(),
                        FEC_EMIS = datosDelResumen["FEC_EMIS"].ToString(),
                        MNT_TOT = datosDelResumen["MNT_TOT"].ToString(),
                        NUM_CPE = datosDelResumen["NUM_CPE"].ToString(),
                        COD_TIP_CPE = datosDelResumen["COD_TIP_CPE"].ToString(),
                        TXT_SERIE = datosDelResumen["TXT_SERIE"].ToString(),
                        TXT_CORRELATIVO = datosDelResumen["TXT_CORRELATIVO"].ToString(),
                        ESTAD_ITEM = datosDelResumen["ESTAD_ITEM"].ToString(),
                        COD_IDEN_CB = datosDelResumen["COD_IDEN_CB"].ToString()
                    };

                    // A row flagged COD_IDEN_CB "C" is rewritten: its number moves to
                    // NUMCPE_REGISTROBAJA, ESTAD_ITEM is forced to "3" and NUM_CPE becomes null.
                    // For example, a row with NUM_CPE X and ESTAD_ITEM "1" ends up as
                    // NUMCPE_REGISTROBAJA X, ESTAD_ITEM "3", NUM_CPE null. Any other flag value,
                    // including a lowercase "c", passes through unchanged.
                    if (det.COD_IDEN_CB == "C")
                    {
                        det.NUMCPE_REGISTROBAJA = det.NUM_CPE;
                        det.ESTAD_ITEM = "3";
                        det.NUM_CPE = null;
                    }

                    oCabList.Add(det);
                }
                esCorrecto = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
                esCorrecto = false;
            }
            return esCorrecto;
        }
        #endregion

        #region ACTUALIZAR RESPUESTA SUNAT BAJA BOLETA
        /// <summary>
        /// Saves a summary's CDR result into tbl_cpe_cabecera_resumen_diario, for the row whose
        /// NUM_CPE_RESUMEN equals ocabecera.NUM_CPE. Both arguments are plain parameters here
        /// rather than ref. Dates and response code come from oCdr; ticket and status codes come
        /// from ocabecera.
        /// </summary>
        public Boolean UpdateticketSunatResumen2_DA(FAC_CABECERA ocabecera, FAC_CDR oCdr)
        {
            String sql = "";
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                sql = "UPDATE tbl_cpe_cabecera_resumen_diario SET TICKET_ID_RECEP_SUNAT = @TICKET_ID_RECEP_SUNAT, " +
                      "FECHA_RECP_SUNAT = @FECHA_RECP_SUNAT, FEC_GENE_DOC_SUNAT = @FEC_GENE_DOC_SUNAT, COD_RPTA_ENVIO_SUNAT = @COD_RPTA_ENVIO_SUNAT, COD_ESTADO_SUNAT = @COD_ESTADO_SUNAT, COD_ESTADO_DOC = @COD_ESTADO_DOC " +
                      "WHERE NUM_CPE_RESUMEN = @NUM_CPE_RESUMEN";

                object objTICKET_ID_RECEP_SUNAT = new object();
                object objFECHA_RECP_SUNAT = new object();
                object objFEC_GENE_DOC_SUNAT = new object();
                object objCOD_RPTA_ENVIO_SUNAT = new object();
                object objCOD_ESTADO_SUNAT = new object();
                object objCOD_ESTADO_DOC = new object();
                object objNUM_CPE = new object();

                if (ocabecera.TICKET_ID_RECEP_SUNAT == null) { objTICKET_ID_RECEP_SUNAT = DBNull.Value; }
                else { objTICKET_ID_RECEP_SUNAT = ocabecera.TICKET_ID_RECEP_SUNAT; }

                if (oCdr.IssueDate == null) { objFECHA_RECP_SUNAT = DBNull.Value; }
                else { objFECHA_RECP_SUNAT = oCdr.IssueDate; }

                if (oCdr.ResponseDate == null) { objFEC_GENE_DOC_SUNAT = DBNull.Value; }
                else { objFEC_GENE_DOC_SUNAT = oCdr.ResponseDate; }

                // ResponseCode is used directly as a string, with no ToString call, before the
                // prefix is removed.
                if (oCdr.ResponseCode == null) { objCOD_RPTA_ENVIO_SUNAT = DBNull.Value; }
                else { objCOD_RPTA_ENVIO_SUNAT = oCdr.ResponseCode.Replace("soap-env:Server.", ""); }

                if (ocabecera.COD_ESTD_SUNAT == null) { objCOD_ESTADO_SUNAT = DBNull.Value; }
                else { objCOD_ESTADO_SUNAT = ocabecera.COD_ESTD_SUNAT; }

                if (ocabecera.EST_PROCESO == null) { objCOD_ESTADO_DOC = DBNull.Value; }
                else { objCOD_ESTADO_DOC = ocabecera.EST_PROCESO; }

                objNUM_CPE = ocabecera.NUM_CPE;

                object[] parametros ={  "@TICKET_ID_RECEP_SUNAT","@FECHA_RECP_SUNAT","@FEC_GENE_DOC_SUNAT",
                                        "@COD_RPTA_ENVIO_SUNAT","@COD_ESTADO_SUNAT","@COD_ESTADO_DOC","@NUM_CPE_RESUMEN"};

                object[] valores ={     objTICKET_ID_RECEP_SUNAT,objFECHA_RECP_SUNAT,objFEC_GENE_DOC_SUNAT,
                                        objCOD_RPTA_ENVIO_SUNAT,objCOD_ESTADO_SUNAT,objCOD_ESTADO_DOC,objNUM_CPE};

                return con.EjecutaComandoConParametros(sql, parametros, valores);

            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Cambiar FLAG 2 de resumenes cauntod SUNAT lo rechaza por información incompleta
        /// <summary>
        /// Passes contenido straight into ActualizarResumenReintentable and returns true only for a
        /// positive count. The format of contenido is whatever that builder expects.
        /// </summary>
        public bool UpdateticketSunatReintentable_DA(string contenido)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                if (con.EjecutaComando(ClsQuerys.ActualizarResumenReintentable(contenido)) > 0) { esCorrecto = true; }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region Consulta cabeceras de las bajas
        /// <summary>
        /// Collects the headers of a cancellation batch for a client, a number range and a ticket
        /// into Listacab, appending without clearing. oCab is replaced by a new object for each
        /// row, so afterwards it refers to the same instance as the last list entry. When no row
        /// matches, oCab stays as passed and the method still returns true.
        /// </summary>
        public Boolean ConsultaTicket_Baja_DA(ref List<FAC_CABECERA> Listacab, ref FAC_CABECERA oCab, string codcliente, string num_cpe_min, string num_cpe_max, string ticket)
        {
            Boolean esCorrecto = false;
            DataTable tbl = new DataTable();
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                ClsQuerys querys = new ClsQuerys();

                tbl = con.EjecutarConsulta(querys.obj_querys_ConsultaTicketBaja(codcliente, num_cpe_min, num_cpe_max, ticket));

                if (tbl.Rows.Count > 0)
                {
                    foreach (DataRow item in tbl.Rows)
                    {
                        oCab = new FAC_CABECERA();

                        oCab.NUM_CPE = item["NUM_CPE"].ToString();
                        oCab.TICKET_ID_RECEP_SUNAT = item["TICKET_ID_RECEP_SUNAT"].ToString();
                        oCab.TXT_SERIE = item["TXT_SERIE"].ToString();
                        oCab.TXT_CORRELATIVO = item["TXT_CORRELATIVO"].ToString();
                        oCab.NUM_RUC_EMIS = item["NUM_RUC_EMIS"].ToString();
                        oCab.COD_IDEN_CB = item["COD_IDEN_CB"].ToString();
                        oCab.TXT_CORRELATIVO_BAJA = item["TXT_CORRELATIVO_BAJA"].ToString();
                        oCab.FEC_EMIS = item["FEC_EMIS"].ToString();
                        oCab.COD_TIP_CPE = item["COD_TIP_CPE"].ToString();
                        oCab.COD_CLIENTE_EMIS = item["COD_CLIENTE_EMIS"].ToString();
                        oCab.EST_PROCESO = item["COD_ESTADO_DOC"].ToString();
                        oCab.COD_ESTD_SUNAT = item["COD_ESTADO_SUNAT"].ToString();
                        // FEC_GENER_BAJA is read from the first row for every entry, so all items
                        // in the list share that one value.
                        oCab.FEC_GENER_BAJA = tbl.Rows[0]["FEC_GENER_BAJA"].ToString();

                        Listacab.Add(oCab);
                    }
                    esCorrecto = true;
                }
                else { esCorrecto = true; }
            }
            catch (Exception ex)
            {
                ex.ToString();
                esCorrecto = false;
            }
            return esCorrecto;
        }

        /// <summary>
        /// Runs the builder update from ActualizarDatosBajaParaReenvio for one number. It has no
        /// try block, so a database error propagates, and a count of zero returns false.
        /// </summary>
        public bool ActualizarDatosBajaParaReenvio(string numcpe)
        {
            bool esCorrecto = false;
            ClsConexionMysql con = new ClsConexionMysql();
            if (con.EjecutaComando(ClsQuerys.ActualizarDatosBajaParaReenvio(numcpe)) > 0) { esCorrecto = true; }

            return esCorrecto;
        }

        /// <summary>
        /// Same shape, using the ActualizarDatosBajaRechazado builder. Exceptions are not caught
        /// here either.
        /// </summary>
        public bool ActualizarDatosBajaRechazado(string numcpe)
        {
            bool esCorrecto = false;
            ClsConexionMysql con = new ClsConexionMysql();
            if (con.EjecutaComando(ClsQuerys.ActualizarDatosBajaRechazado(numcpe)) > 0) { esCorrecto = true; }

            return esCorrecto;
        }
        #endregion

        #region ACTUALIZAR RESPUESTA SUNAT BAJA BOLETA
        /// <summary>
        /// Writes the CDR dates, response code, status codes and TXT_RESP into tbl_cpe_cabecera for
        /// one number and issuer. TICKET_ID_RECEP_SUNAT is not in the SET list, so the stored
        /// ticket stays as it was.
        /// </summary>
        public Boolean UpdateticketSunatBaja2_DA(ref FAC_CABECERA ocabecera, string codCli, String pnumcpe, ref FAC_CDR oCDR)
        {
            String sql = "";

            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                sql = "UPDATE tbl_cpe_cabecera SET FECHA_RECP_SUNAT = @FECHA_RECP_SUNAT, " +
                                "FEC_GENE_DOC_SUNAT = @FEC_GENE_DOC_SUNAT, COD_RPTA_ENVIO_SUNAT = @COD_RPTA_ENVIO_SUNAT, COD_ESTADO_SUNAT = @COD_ESTADO_SUNAT, COD_ESTADO_DOC = @COD_ESTADO_DOC, TXT_RESP = @TXT_RESP " +
                                "WHERE NUM_CPE = @NUM_CPE AND COD_CLIENTE_EMIS = @COD_CLIENTE_EMIS";

                object objFECHA_RECP_SUNAT = new object();
                object objFEC_GENE_DOC_SUNAT = new object();
                object objCOD_RPTA_ENVIO_SUNAT = new object();
                object objCOD_ESTADO_SUNAT = new object();
                object objCOD_ESTADO_DOC = new object();
                object objTXT_RESP = new object();
                object objNUM_CPE = new object();
                object objCOD_CLIENTE_EMIS = new object();

                // Among the updates in this class, only this one treats an empty IssueDate like
                // null and stores NULL. An empty ResponseDate just below is still stored as an
                // empty string.
                if (oCDR.IssueDate == null || oCDR.IssueDate == "") { objFECHA_RECP_SUNAT = DBNull.Value; }
                else { objFECHA_RECP_SUNAT = oCDR.IssueDate; }

                if (oCDR.ResponseDate == null) { objFEC_GENE_DOC_SUNAT = DBNull.Value; }
                else { objFEC_GENE_DOC_SUNAT = oCDR.ResponseDate; }

                if (oCDR.ResponseCode == null) { objCOD_RPTA_ENVIO_SUNAT = DBNull.Value; }
                else { objCOD_RPTA_ENVIO_SUNAT = oCDR.ResponseCode.ToString().Replace("soap-env:Server.", ""); }

                if (ocabecera.COD_ESTD_SUNAT == null) { objCOD_ESTADO_SUNAT = DBNull.Value; }
                else { objCOD_ESTADO_SUNAT = ocabecera.COD_ESTD_SUNAT; }

                if (ocabecera.EST_PROCESO == null) { objCOD_ESTADO_DOC = DBNull.Value; }
                else { objCOD_ESTADO_DOC = ocabecera.EST_PROCESO; }

                objTXT_RESP = ocabecera.TXT_RESP;

                objNUM_CPE = pnumcpe;

                objCOD_CLIENTE_EMIS = codCli;

                object[] parametros ={  "@FECHA_RECP_SUNAT","@FEC_GENE_DOC_SUNAT","@COD_RPTA_ENVIO_SUNAT",
                                        "@COD_ESTADO_SUNAT","@COD_ESTADO_DOC","@TXT_RESP","@NUM_CPE","@COD_CLIENTE_EMIS"};

                object[] valores ={     objFECHA_RECP_SUNAT,objFEC_GENE_DOC_SUNAT,objCOD_RPTA_ENVIO_SUNAT,
                                        objCOD_ESTADO_SUNAT,objCOD_ESTADO_DOC,objTXT_RESP,objNUM_CPE,objCOD_CLIENTE_EMIS};

                return con.EjecutaComandoConParametros(sql, parametros, valores);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region  Consulta documentos afectados que están en la baja
        /// <summary>
        /// Fetches the documents that a cancellation refers to, identified by type, series,
        /// correlative and client. otbl starts as a new empty table, so an exception during the
        /// query leaves it empty rather than null, unlike most lookups here.
        /// </summary>
        public Boolean Consulta_DocumentosAfect_Bajas_DA(ref DataTable otbl, string tipoCpe, string serie, string correlativo, string codcliente)
        {
            bool esCorrecto = false;
            otbl = new DataTable();

            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                ClsQuerys querys = new ClsQuerys();

                otbl = con.EjecutarConsulta(querys.objConsulta_DocumentosAfect_Bajas(tipoCpe, serie, correlativo, codcliente));

                esCorrecto = true;

            }
            catch (Exception ex)
            {
                ex.ToString();
                esCorrecto = false;
            }
            return esCorrecto;
        }
        #endregion

        #region Actualizar estado de documentos afectados que están en la baja
        /// <summary>
        /// Sets document status, SUNAT status and response text on the referenced documents through
        /// objActualizarEstadoDocumentoAfec_Bajas. It is true only for a positive count; an
        /// exception gives false.
        /// </summary>
        public bool ActualizarEstadoDocumentoAfect_Baja_DA(string numCpe, string tipocpe, string txtserie, string txtcorrelativo, string codigocliente, string codigoEstadodoc, string codSunat, string txtx_resp)
        {
            bool esCorrecto = false;
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();
            try
            {
                if (con.EjecutaComando(querys.objActualizarEstadoDocumentoAfec_Bajas(numCpe, tipocpe, txtserie, txtcorrelativo, codigocliente, codigoEstadodoc, codSunat, txtx_resp)) > 0) { esCorrecto = true; }

            }
            catch (Exception ex)
            {
                esCorrecto = false;
            }
            return esCorrecto;
        }
        #endregion

        #region Actualizar el flag en false para que esas bolestas puedan entrar en los resumenes
        /// <summary>
        /// Sends contenido and a flag value to ActualizarFlagResumenBoletas. Success means the
        /// statement reported more than zero.
        /// </summary>
        public bool ActualizarFlagBoletas_DA(string contenido, string flag)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();


                if (con.EjecutaComando(ClsQuerys.ActualizarFlagResumenBoletas(contenido, flag)) > 0) { esCorrecto = true; }

            }
            catch
            {
                return false;
            }

            return esCorrecto;
        }
        #endregion

        #region Actualizar el flag y numero de Intentos en false para que esas bolestas puedan entrar en los resumenes
        /// <summary>
        /// Like ActualizarFlagBoletas_DA, but uses the ActualizarFlagNumIntentosResumenBoletas
        /// builder. Zero affected and an exception both report false.
        /// </summary>
        public bool ActualizarFlagBoletasNumIntentos_DA(string contenido, string flag)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                if (con.EjecutaComando(ClsQuerys.ActualizarFlagNumIntentosResumenBoletas(contenido, flag)) > 0) { esCorrecto = true; }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region ActualizarEstado SUNAT Boletas con sumaria consultada
        /// <summary>
        /// Applies the document status, SUNAT status, error code and flag to the records named in
        /// contenido through ActualizarEstadoDocSunatRsptSunat. It returns true only when the count
        /// is positive.
        /// </summary>
        public bool ActualizarEstadoDocSunatRsptSunat_DA(string contenido, string codEstadoDoc, string codEstadoSunat, string codError, string flag)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                if (con.EjecutaComando(ClsQuerys.ActualizarEstadoDocSunatRsptSunat(contenido, codEstadoDoc, codEstadoSunat, codError, flag)) > 0) { esCorrecto = true; }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region Actualizar el flag y el numero de intentos a 0 en false para que esas bolestas puedan entrar en los resumenes
        /// <summary>
        /// Uses the ActualizarFlagResumenBoletasYNumIntentos builder with contenido and flag, under
        /// the same positive-count rule.
        /// </summary>
        public bool ActualizarFlagBoletasYNumeroIntentos_DA(string contenido, string flag)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                if (con.EjecutaComando(ClsQuerys.ActualizarFlagResumenBoletasYNumIntentos(contenido, flag)) > 0) { esCorrecto = true; }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region despues de crear el resumen se actualiza todas las bolestas
        /// <summary>
        /// Runs ActualizarCbResumenBoletas for a client and contenido. Note that the client comes
        /// first here, while the builder call keeps that same order.
        /// </summary>
        public bool ActualizarBoletasParaResumen(string cliente, string contenido)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();


                if (con.EjecutaComando(ClsQuerys.ActualizarCbResumenBoletas(cliente, contenido)) > 0) { esCorrecto = true; }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region Actualizar resumen con cabeceras ya leidas
        /// <summary>
        /// Links the records listed in contenido to the summary numCpeResumen through
        /// ActualizarResumenConCpes. It returns true when the count is positive.
        /// </summary>
        public bool ActualizarResumenConCpes_DA(string contenido, string numCpeResumen)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                if (con.EjecutaComando(ClsQuerys.ActualizarResumenConCpes(contenido, numCpeResumen)) > 0) { esCorrecto = true; }

            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region Consultar el NUM_CPE antes de actualizar la tabla property y le pasa como referencia
        /// <summary>
        /// Finds a document by type, series, correlative and client, and returns the NUM_CPE of the
        /// first row through numCpeToAnular. Zero rows give false and leave the ref string as
        /// passed. When several rows match, only the first is used.
        /// </summary>
        public Boolean consultaNumcpesBoletasDA(ref string numCpeToAnular, FAC_DET_RESUMEN detResu, string ptipocpe, string pserie, string correlativo, string cliente)
        {
            Boolean esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                ClsQuerys querys = new ClsQuerys();
                DataTable dtConsultarNumCpe = con.EjecutarConsulta(
                   querys.ConsultaNumcpesBoletasNC_ND(ptipocpe, pserie, correlativo, cliente));
                if (dtConsultarNumCpe.Rows.Count > 0)
                {
                    numCpeToAnular = dtConsultarNumCpe.Rows[0]["NUM_CPE"].ToString();
                    esCorrecto = true;
                }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }

        /// <summary>
        /// Integration variant that returns the whole table instead of a flag, still setting
        /// numCpeToAnular from the first row when one exists. It returns null if the query throws
        /// before assignment and an empty table when nothing matches, so callers must check for
        /// both.
        /// </summary>
        public DataTable consultaNumcpesBoletasDAIntegracion(ref string numCpeToAnular, string ptipocpe, string pserie, string correlativo, string cliente)
        {
            DataTable dtConsultarNumCpe = null;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                ClsQuerys querys = new ClsQuerys();
                dtConsultarNumCpe = con.EjecutarConsulta(
                   querys.ConsultaNumcpesBoletasNC_ND_For_Integracion(ptipocpe, pserie, correlativo, cliente));
                if (dtConsultarNumCpe.Rows.Count > 0)
                {
                    numCpeToAnular = dtConsultarNumCpe.Rows[0]["NUM_CPE"].ToString();
                }
            }
            catch
            {
                return dtConsultarNumCpe;
            }
            return dtConsultarNumCpe;
        }

        //Consulta para aceptacion de anulacion
        public Boolean consultaNumcpesOrdenDeAnulacionDA(ref string numCpeToAceptar, string ptipocpe, string pserie, string correlativo, string cliente)
        {
            // Runs ConsultaNumcpesOrdenAnulacionBl_NC_ND and returns the first NUM_CPE through
            // numCpeToAceptar. Exceptions are swallowed, so false covers both "no match" and
            // "failure".
            Boolean esCorrecto = false;
            DataTable dtConsultarNumCpe = null;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                ClsQuerys querys = new ClsQuerys();
                dtConsultarNumCpe = con.EjecutarConsulta(
                   querys.ConsultaNumcpesOrdenAnulacionBl_NC_ND(ptipocpe, pserie, correlativo, cliente));
                if (dtConsultarNumCpe.Rows.Count > 0)
                {
                    numCpeToAceptar = dtConsultarNumCpe.Rows[0]["NUM_CPE"].ToString();
                    esCorrecto = true;
                }
            }
            catch(Exception ex)
            {
            }
            return esCorrecto;
        }
        #endregion  

        #region  consulta Para Sunat Body
        /// <summary>
        /// Reuses the integration query to copy NUM_RUC_EMIS, FEC_EMIS, TXT_SERIE, TXT_CORRELATIVO
        /// and MNT_TOT from the first matching row onto the supplied object. When no row matches,
        /// nothing is written and false is returned.
        /// </summary>
        public Boolean consultaNumcpesBoletasRef_For_CI_DA(FAC_CABECERA numCpeToAnular, string ptipocpe, string pserie, string correlativo, string cliente)
        {
            Boolean esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                ClsQuerys querys = new ClsQuerys();
                DataTable dtBoletaRef = con.EjecutarConsulta(
                   querys.ConsultaNumcpesBoletasNC_ND_For_Integracion(ptipocpe, pserie, correlativo, cliente));
                if (dtBoletaRef.Rows.Count > 0)
                {
                    numCpeToAnular.NUM_RUC_EMIS = dtBoletaRef.Rows[0]["NUM_RUC_EMIS"].ToString();
                    numCpeToAnular.FEC_EMIS = dtBoletaRef.Rows[0]["FEC_EMIS"].ToString();
                    numCpeToAnular.FEC_EMIS = dtBoletaRef.Rows[0]["FEC_EMIS"].ToString();
                    numCpeToAnular.TXT_SERIE = dtBoletaRef.Rows[0]["TXT_SERIE"].ToString();
                    numCpeToAnular.TXT_CORRELATIVO = dtBoletaRef.Rows[0]["TXT_CORRELATIVO"].ToString();
                    numCpeToAnular.MNT_TOT = dtBoletaRef.Rows[0]["MNT_TOT"].ToString();
                    esCorrecto = true;
                }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region ObtenerCabecera RETENCION
        /// <summary>
        /// Loads a retention header by type, number and client. dMaestro is reset to empty first
        /// and set to null if an exception occurs.
        /// </summary>
        public Boolean ObtenerCabeceraRETDA(ref DataTable dMaestro, String Tipocpe, String pnumcpe, String codCli)
        {
            Boolean retorna = false;
            dMaestro = new DataTable();
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();

            try
            {
                dMaestro = con.EjecutarConsulta(
                    querys.querysCabeceraRET(Tipocpe, pnumcpe, codCli));
                retorna = true;
            }
            catch (Exception ex)
            {
                dMaestro = null;
                retorna = false;
            }

            return retorna;
        }
        #endregion

        #region ObtenerDetCabecera RET
        /// <summary>
        /// Loads the retention detail rows for the same three keys, under the same empty-then-null
        /// rule for dMaestro.
        /// </summary>
        public Boolean ObtenerDetCabecera_RETDA(ref DataTable dMaestro, String Tipocpe, String pnumcpe, String codCli)
        {
            Boolean retorna = false;
            dMaestro = new DataTable();
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();

            try
            {
                dMaestro = con.EjecutarConsulta(
                    querys.querysDetCabecera_RET(Tipocpe, pnumcpe, codCli));
                retorna = true;
            }
            catch (Exception ex)
            {
                dMaestro = null;
                retorna = false;
            }
            return retorna;
        }
        #endregion

        #region ObtenerCabecera GUIA REMISION
        /// <summary>
        /// Loads a remittance-guide header by number alone. The bare catch sets dMaestro to null
        /// and returns false.
        /// </summary>
        public Boolean ObtenerCabecera_GUIAREMISION_DA(ref DataTable dMaestro, String pnumcpe)
        {
            Boolean retorna = false;
            dMaestro = new DataTable();
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();

            try
            {
                dMaestro = con.EjecutarConsulta(
                    querys.querysCabecera_GUIAREMISION(pnumcpe));
                retorna = true;
            }
            catch
            {
                dMaestro = null;
                retorna = false;
            }

            return retorna;
        }
        #endregion

        #region ObtenerDetCabecera GUIA REMISION
        /// <summary>
        /// Loads the guide's detail rows by number, with the same null-on-failure behaviour.
        /// </summary>
        public Boolean ObtenerDetCabecera_GUIAREMISION_DA(ref DataTable dMaestro, String pnumcpe)
        {
            Boolean retorna = false;
            dMaestro = new DataTable();
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();

            try
            {
                dMaestro = con.EjecutarConsulta(
                    querys.querysDetCabecera_GUIAREMISION(pnumcpe));
                retorna = true;
            }
            catch
            {
                dMaestro = null;
                retorna = false;
            }
            return retorna;
        }
        #endregion

        #region Actualiza campo TXT_FECHA_HORA_ENVIO_SUNAT
        /// <summary>
        /// Runs queryActualizar_FechaEnvio_Sunat for one number. The empty catch swallows errors
        /// silently, so false means either that nothing matched or that something threw.
        /// </summary>
        public Boolean Actualizar_FechaEnvio_Sunat_DA(string numCpe)
        {

            Boolean retorna = false;

            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();

            try
            {
                int actualizo = con.EjecutaComando(querys.queryActualizar_FechaEnvio_Sunat(numCpe));

                if (actualizo > 0) { retorna = true; }
            }
            catch
            {
            }
            return retorna;
        }
        #endregion

        #region Actualiza campo TXT_FECHA_HORA_ENVIO_SUNAT GUIA REMISION
        /// <summary>
        /// Guide version of the send-time update. It has the same silent catch and the same
        /// positive-count rule.
        /// </summary>
        public Boolean Actualizar_FechaEnvio_Sunat_GuiaRemision_DA(string numCpe)
        {

            Boolean retorna = false;

            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();

            try
            {
                int actualizo = con.EjecutaComando(querys.queryActualizar_FechaEnvio_Sunat_GuiaRemision(numCpe));

                if (actualizo > 0) { retorna = true; }
            }
            catch
            {
            }
            return retorna;
        }
        #endregion

        #region Actualiza campo TXT_FECHA_HORA_ENVIO_SUNAT RETENCION
        /// <summary>
        /// Retention version of the send-time update, which also filters by client code. Exceptions
        /// are caught and reported only as false.
        /// </summary>
        public Boolean Actualizar_FechaEnvio_SunatRetencion_DA(string numCpe, string codCli)
        {

            Boolean retorna = false;

            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();

            try
            {
                int actualizo = con.EjecutaComando(querys.queryActualizar_FechaEnvio_Sunat_Retencion(numCpe, codCli));

                if (actualizo > 0) { retorna = true; }
            }
            catch (Exception Ex)
            {
                Ex.ToString();
            }
            return retorna;
        }
        #endregion

        #region ObtenerCabecera Comunicacion de baja
        /// <summary>
        /// Loads the headers eligible for a cancellation communication, using type, minimum issue
        /// date, generation date and client. dMaestro is empty at the start and null after a
        /// failure.
        /// </summary>
        public Boolean ObtenerCabecera_ComunicacionBajaDA(ref DataTable dMaestro, String Tipocpe, String fechaemis_min, String fechagen_baja, String cod_cli)
        {
            Boolean retorna = false;
            dMaestro = new DataTable();
            ClsConexionMysql con = new ClsConexionMysql();
            ClsQuerys querys = new ClsQuerys();

            try
            {
                dMaestro = con.EjecutarConsulta(
                    querys.querysObtenerCabeceraBaja(Tipocpe, fechaemis_min, fechagen_baja, cod_cli));
                retorna = true;
            }
            catch (Exception ex)
            {
                dMaestro = null;
                retorna = false;
            }

            return retorna;
        }
        #endregion

        #region ACTUALIZAR RESPUESTA SUNAT FACTURA Y BOLETA
        /// <summary>
        /// Narrower form of UpdateCabeceraRptaSunat_DA. It leaves TICKET_ID_RECEP_SUNAT and
        /// FECHA_RECP_SUNAT untouched and does not cut the response code to 20 characters; it only
        /// strips the prefix.
        /// </summary>
        public bool UpdateCabeceraRptaSunat2_DA(ref FAC_CABECERA ocabecera, String pnumcpe)
        {
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                String sql = "UPDATE tbl_cpe_cabecera SET FEC_GENE_DOC_SUNAT = @FEC_GENE_DOC_SUNAT, COD_RPTA_ENVIO_SUNAT = @COD_RPTA_ENVIO_SUNAT, COD_ESTADO_SUNAT = @COD_ESTADO_SUNAT, COD_ESTADO_DOC = @COD_ESTADO_DOC, TXT_RESP = @TXT_RESP WHERE NUM_CPE = @NUM_CPE ";

                object objFEC_GENE_DOC_SUNAT = new object();
                object objCOD_RPTA_ENVIO_SUNAT = new object();
                object objCOD_ESTADO_SUNAT = new object();
                object objCOD_ESTADO_DOC = new object();
                object objTXT_RESP = new object();
                object objNUM_CPE = new object();

                if (ocabecera.FEC_GENE_DOC_SUNAT == null) { objFEC_GENE_DOC_SUNAT = DBNull.Value; }
                else { objFEC_GENE_DOC_SUNAT = ocabecera.FEC_GENE_DOC_SUNAT; }

                if (ocabecera.COD_RPTA_ENV_SUNAT == null) { objCOD_RPTA_ENVIO_SUNAT = DBNull.Value; }
                else { objCOD_RPTA_ENVIO_SUNAT = ocabecera.COD_RPTA_ENV_SUNAT.ToString().Replace("soap-env:Server.", ""); }

                if (ocabecera.COD_ESTD_SUNAT == null) { objCOD_ESTADO_SUNAT = DBNull.Value; }
                else { objCOD_ESTADO_SUNAT = ocabecera.COD_ESTD_SUNAT; }

                if (ocabecera.EST_PROCESO == null) { objCOD_ESTADO_DOC = DBNull.Value; }
                else { objCOD_ESTADO_DOC = ocabecera.EST_PROCESO; }

                if (ocabecera.TXT_RESP == null) { objTXT_RESP = DBNull.Value; }
                else { objTXT_RESP = ocabecera.TXT_RESP; }

                objNUM_CPE = pnumcpe;


                object[] parametros ={  "@FEC_GENE_DOC_SUNAT", "@COD_RPTA_ENVIO_SUNAT",
                                        "@COD_ESTADO_SUNAT","@COD_ESTADO_DOC",
                                        "@TXT_RESP","@NUM_CPE"};

                object[] valores ={objFEC_GENE_DOC_SUNAT, objCOD_RPTA_ENVIO_SUNAT,
                                objCOD_ESTADO_SUNAT, objCOD_ESTADO_DOC,
                                objTXT_RESP, objNUM_CPE};

                return con.EjecutaComandoConParametros(sql, parametros, valores);

            }
            catch (Exception ex)
            {
                ex.ToString();
                return false;
            }
        }
        #endregion

        #region Actualizar Boletas a recibidas de baja en resumen
        /// <summary>
        /// Runs ActualizarBoletaNotasToAnulados for one number and returns true when the count is
        /// positive.
        /// </summary>
        public bool ActualizarBolNotasToAnulacion(string numcpe)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();

                if (con.EjecutaComando(ClsQuerys.ActualizarBoletaNotasToAnulados(numcpe)) > 0) { esCorrecto = true; }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region Actualizar Registro de Baja de NC o ND
        /// <summary>
        /// Stores the reception date, generation date and response code for a cancellation record
        /// through ActualizarRegistroBajaBolNotas. It returns false for zero rows or an exception.
        /// </summary>
        public bool UpdateDataSunatRegistroBaja(string numcpe, string fecha_recp, string fecha_gen_doc, string cod_rpta)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                if (con.EjecutaComando(ClsQuerys.ActualizarRegistroBajaBolNotas(numcpe, fecha_recp, fecha_gen_doc, cod_rpta)) > 0)
                {
                    esCorrecto = true;
                }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region Actualizar Registro de Baja de NC o ND rechazadas por sunat cuandom el reovlar no lo ingreso como pendiente
        /// <summary>
        /// Issues the same builder SQL as ActualizarBoletasNC_ND_Resumen_DA_Rechazado above, with
        /// the same four arguments in the same order.
        /// </summary>
        public bool UpdateDataSunatRegistroRechazado(string numcpe, string fecha_recp, string fecha_gen_doc, string cod_rpta)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();


                if (con.EjecutaComando(ClsQuerys.ActualizarRegistroBajaBolNotasRechazado(numcpe, fecha_recp, fecha_gen_doc, cod_rpta)) > 0) { esCorrecto = true; }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }
        #endregion

        #region Rechazar resumen
        /// <summary>
        /// Runs the RechazarResumen builder for one summary number. Success needs a positive count.
        /// </summary>
        public bool RechazarResumen(string numcpe)
        {
            bool esCorrecto = false;
            try
            {
                ClsConexionMysql con = new ClsConexionMysql();
                if (con.EjecutaComando(ClsQuerys.RechazarResumen(numcpe)) > 0) { esCorrecto = true; }
            }
            catch
            {
                return false;
            }
            return esCorrecto;
        }

        #endregion

        #region Obtener correlativoy numCpe-Baja/Resumen
        /// <summary>
        /// Reads a correlative for a cancellation or a summary. The choice between them rests on
        /// esAnulacion and esBoleta, which go unchanged into ObtenerCorrelativoBajaResumen. tb is
        /// set to null and false is returned on exception.
        /// </summary>
        public Boolean ObtenerCorrelativoDA(ref DataTable tb, string codtipcpe, string serie, string correla, string cliente, Boolean esAnulacion, Boolean esBoleta)
        {

            Boolean exito = false;
            try
            {
                ClsQuerys querys = new ClsQuerys();
                ClsConexionMysql con = new ClsConexionMysql();
                tb = con.EjecutarConsulta(querys.ObtenerCorrelativoBajaResumen(codtipcpe, serie, correla, cliente, esAnulacion, esBoleta));

                exito = true;
            }
            catch (Exception ex)
            {
                exito = false;
                tb = null;
                ex.ToString();
            }
            return exito;
        }
        #endregion

    }
}

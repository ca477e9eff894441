/*
 * Reads and updates SUNAT error codes in MySQL. ErroresDA loads the whole tbl_errores_sunat table.
 * The other methods run one update statement built by Cls_QuerysErroresSunat through
 * EjecutaComando, and each returns true only when at least one row was affected. A statement that
 * matches no row and one that throws therefore both yield false. Every method creates its own
 * connection and catches exceptions raised while running its statement.
 */
using System;
using System.Data;
using System.Linq;

namespace VELVIRIO
{
    public class ClstblErrores_DA
    {
        public bool ErroresDA(ref DataTable dMaestro)
        {
            // dMaestro starts as an empty table but is set to null when the query fails. A caller
            // that ignores the false result and reads dMaestro will get a null reference.
            bool resultado = false;
            dMaestro = new DataTable();
            ClsConexionMysql con = new ClsConexionMysql();
            try
            {
                dMaestro = con.EjecutarConsulta("select * from tbl_errores_sunat");
                resultado = true;
            }
            catch (Exception) { dMaestro = null; resultado = false; }
            return resultado;
        }

        public bool UpdateErrorSunatDA(string coderror, string numcpe)
        {
            // An affected-row count of zero returns false, exactly as an exception does, so the
            // caller cannot tell a missing document from a failed statement.
            bool resultado = false;
            ClsConexionMysql con = new ClsConexionMysql();
            Cls_QuerysErroresSunat datos_Querys = new Cls_QuerysErroresSunat();
            try
            {
                int filasAfectadas = con.EjecutaComando(datos_Querys.objUpdateTablaErrores(coderror, numcpe));
                if (filasAfectadas > 0) { resultado = true; }
            }
            catch (Exception) { resultado = false; }

            return resultado;
        }


        // update tbl_cpe_cabecera codigo_error
        public bool UpdateErrorSunatRETDA(string coderror, string numcpe)
        {
            // Same update-and-count pattern as UpdateErrorSunatDA, using the statement from
            // objUpdateTablaErroresRET.
            bool resultado = false;
            ClsConexionMysql con = new ClsConexionMysql();
            Cls_QuerysErroresSunat datos_Querys = new Cls_QuerysErroresSunat();
            try
            {
                int filasAfectadas = con.EjecutaComando(datos_Querys.objUpdateTablaErroresRET(coderror, numcpe));
                if (filasAfectadas > 0) { resultado = true; }
            }
            catch (Exception e) { e.ToString(); resultado = false; }

            return resultado;
        }


        // update tbl_cpe_cabecera codigo_error y estado de guia de remision
        public bool UpdateErrorSunatGuiaRemisionDA(string coderror, string numcpe)
        {
            // Same pattern again, using the statement from objUpdateTablaErroresGuiaRemision.
            bool resultado = false;
            ClsConexionMysql con = new ClsConexionMysql();
            Cls_QuerysErroresSunat datos_Querys = new Cls_QuerysErroresSunat();
            try
            {
                int filasAfectadas = con.EjecutaComando(datos_Querys.objUpdateTablaErroresGuiaRemision(coderror, numcpe));
                if (filasAfectadas > 0) { resultado = true; }
            }
            catch (Exception e) { e.ToString(); resultado = false; }

            return resultado;
        }

        //**METODOS PARA ACTUALIZAR CODIGOS DE RESPUESTA SUNAT PARA BAJA////

        public bool UpdateErrorSunatDA_Baja(string tipocpe, string codigocliente, string coderror, string pnumcpe) // SE AGREGO EL CODIGO DE CPE PARA ACTUALIZAR ESTE POR ID
        {
            // All four values go to objUpdateTablaErrores_Baja together, including the document
            // number pnumcpe. The result is true only if that update changed at least one row.
            bool resultado = false;
            ClsConexionMysql con = new ClsConexionMysql();
            Cls_QuerysErroresSunat datos_Querys = new Cls_QuerysErroresSunat();
            try
            {
                int filasAfectadas = con.EjecutaComando(datos_Querys.objUpdateTablaErrores_Baja(tipocpe, codigocliente, coderror, pnumcpe));
                if (filasAfectadas > 0) { resultado = true; }
            }
            catch (Exception e) { e.ToString(); resultado = false; }

            return resultado;
        }

        public bool UpdateErrorSunatDA_Resumen(string tipocpe, string codigocliente, string coderror, string num_id)
        // SE AGREGO EL CODIGO DE CPE PARA ACTUALIZAR ESTE POR ID
        {
            // Same four-value pattern as UpdateErrorSunatDA_Baja, identifying the row by num_id.
            // The bare catch also maps any failure to false.
            bool resultado = false;
            ClsConexionMysql con = new ClsConexionMysql();
            Cls_QuerysErroresSunat datos_Querys = new Cls_QuerysErroresSunat();
            try
            {
                int filasAfectadas = con.EjecutaComando(datos_Querys.objUpdateTablaErrores_Resumen(tipocpe, codigocliente, coderror, num_id));
                if (filasAfectadas > 0) { resultado = true; }
            }
            catch { resultado = false; }

            return resultado;
        }

        public bool ActualizarCodigoErrorResumenDiario(string codigoError, string numCpeResumen)
        {
            // Writes codigoError for the summary identified by numCpeResumen. As with the other
            // updates, zero affected rows and a failure both return false.
            bool resultado = false;
            ClsConexionMysql con = new ClsConexionMysql();
            Cls_QuerysErroresSunat datos_Querys = new Cls_QuerysErroresSunat();
            try
            {
                int filasAfectadas = con.EjecutaComando(datos_Querys.ActualizarCodigoErrorResumenDiario(codigoError, numCpeResumen));
                if (filasAfectadas > 0) { resultado = true; }
            }
            catch { resultado = false; }

            return resultado;
        }


    }
}

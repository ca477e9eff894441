/*
 * Builds SQL UPDATE text that stores a SUNAT error code on the header of a document, retention,
 * remission guide, void communication or daily summary. Callers run the returned string. Every
 * value placed inside a quoted literal goes through Escapar first.
 */
using System;

namespace VELVIRIO
{
    public class Cls_QuerysErroresSunat
    {
        /// <summary>
        /// Doubles backslashes and single quotes, so O'Neil becomes O''Neil. Null stays null, and
        /// concatenating null yields an empty literal ''.
        /// </summary>
        private static string Escapar(string valor)
        {
            return valor == null ? null : valor.Replace("\\", "\\\\").Replace("'", "''");
        }

        public string objUpdateTablaErrores(string coderror, string numcpe)
        {
            return "UPDATE tbl_cpe_cabecera SET COD_ERROR_SUNAT= '" + Escapar(coderror) + "' WHERE NUM_CPE='" + Escapar(numcpe) + "';";
        }

        public string objUpdateTablaErroresRET(string coderror, string numcpe)
        {
            // The SOAP fault prefix is stripped before escaping, so "soap-env:Client.2033" is
            // stored as "2033". coderror is dereferenced here, so null throws instead of passing
            // through Escapar.
            return "UPDATE tbl_cpe_cabecera_retencion SET COD_ERROR_SUNAT= '" +
                Escapar(coderror.Replace("soap-env:Client.", "")) + "' WHERE NUM_CPE='" + Escapar(numcpe) + "';";
        }

        public string objUpdateTablaErroresGuiaRemision(string coderror, string numcpe)
        {
            return "UPDATE tbl_cpe_cabecera_guia_remision SET COD_ERROR_SUNAT= '" + Escapar(coderror.Replace("soap-env:Client.", "")) + "' WHERE NUM_CPE='" + Escapar(numcpe) + "';";
        }

        public string objUpdateTablaErrores_Baja(string tipocpe, string codigocliente, string coderror, string pnumcpe)
        {
            string resultado;
            // Default statement: stores the code as given, matching type, client and number
            // together.
            resultado = "UPDATE tbl_cpe_cabecera SET COD_ERROR_SUNAT= '" + Escapar(coderror) + "' WHERE COD_TIP_CPE = '" + Escapar(tipocpe) + "' AND COD_CLIENTE_EMIS='" + Escapar(codigocliente) + "' AND NUM_CPE = '" + Escapar(pnumcpe) + "' ;";
            // Code "0098" replaces the default statement. It stores 98 and also sets
            // COD_ESTADO_DOC '01' and COD_ESTADO_SUNAT '104'; the integer concatenates as the text
            // 98, without leading zeros.
            if (coderror == "0098")
            {
                resultado = "UPDATE tbl_cpe_cabecera SET COD_ERROR_SUNAT= '"+98+ "', COD_ESTADO_DOC = '01', COD_ESTADO_SUNAT='104'" +
                    "WHERE COD_TIP_CPE = '" + Escapar(tipocpe) + "' AND COD_CLIENTE_EMIS='" + Escapar(codigocliente) + "' AND NUM_CPE = '" + Escapar(pnumcpe) + "' ;";
            }

            // "soap:Server" replaces the default statement the same way, storing 666 with the same
            // two status values. Both checks are exact, case-sensitive comparisons.
            if (coderror == "soap:Server")
            {
                resultado = "UPDATE tbl_cpe_cabecera SET COD_ERROR_SUNAT= '" + 666 + "', COD_ESTADO_DOC = '01', COD_ESTADO_SUNAT='104'" +
                    "WHERE COD_TIP_CPE = '" + Escapar(tipocpe) + "' AND COD_CLIENTE_EMIS='" + Escapar(codigocliente) + "' AND NUM_CPE = '" + Escapar(pnumcpe) + "' ;";
            }
            return resultado;
        }

        public string objUpdateTablaErrores_Resumen(string tipocpe, string codigocliente, string coderror, string num_id)
        {
            string resultado;
            resultado = "UPDATE tbl_cpe_cabecera_resumen_diario SET COD_ERROR_SUNAT= '" + Escapar(coderror) + "' WHERE COD_CLIENTE_EMIS = '" + Escapar(codigocliente) + "' AND NUM_CPE_RESUMEN = '" + Escapar(num_id) + "';";
            return resultado;
        }

        /// <summary>
        /// Same table as objUpdateTablaErrores_Resumen, but filtered only by NUM_CPE_RESUMEN, so
        /// every row with that summary number is updated whatever its client.
        /// </summary>
        internal string ActualizarCodigoErrorResumenDiario(string codigoError, string numCpeResumen)
        {
            return string.Format(
@"UPDATE tbl_cpe_cabecera_resumen_diario SET COD_ERROR_SUNAT= '{0}' WHERE NUM_CPE_RESUMEN = '{1}';"
, Escapar(codigoError)
, Escapar(numCpeResumen));
        }



    }
}

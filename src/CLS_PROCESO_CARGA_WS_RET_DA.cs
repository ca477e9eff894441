/*
 * Stores withholding (retención) documents in the database through two stored procedures on
 * ClsConexionMysql: one for the header and one for each detail line. Each method builds a fresh
 * connection object and passes its arguments through unchanged, together with a fixed procedure
 * name. It then returns the connection's boolean result. Any exception is written to the class
 * logger and returned as false, so callers see a thrown error and an unsuccessful insert the same
 * way.
 */
using System;
using log4net;
using VELVIRIO;

namespace VELVIRIO
{
    public class CLS_PROCESO_CARGA_WS_RET_DA
    {
        /// <summary>
        /// One logger shared by all instances; it is the only place where the two insert methods
        /// record exceptions.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CLS_PROCESO_CARGA_WS_RET_DA));

        /// <summary>
        /// Inserts one withholding header. pnumpeout is passed by reference down to the connection,
        /// so any number the procedure hands back reaches the caller through it. On an exception it
        /// keeps whatever value it held when the throw happened.
        /// </summary>
        public bool ObjInsertarRetencionCabecera_DA(string pNUM_CPE_RETENCION,
        string pCOD_TIP_CPE,
        string pCOD_MND,
        string pCOD_ESTADO_DOC,
        string pCOD_ESTADO_SUNAT,
        string pCOD_CLIENTE_EMIS,
        string pNUM_RUC_EMIS,
        string pNOM_RZN_SOC_EMIS,
        string pCOD_TIP_NIF_EMIS,
        string pCOD_UBI_EMIS,
        string pTXT_DMCL_FISC_EMIS,
        string pTXT_URB_EMIS,
        string pTXT_PROV_EMIS,
        string pTXT_DPTO_EMIS,
        string pTXT_DISTR_EMIS,
        string pCOD_PAIS_EMIS,
        string pSERIE,
        string pCORRELATIVO,
        string pCOD_TIP_ESCENARIO,
        string pNUM_IDEN_PROV,
        string pCOD_TIP_NIF_PROV,
        string pNOM_RZN_SOC_PROV,
        string pCOD_UBI_PROV,
        string pTXT_DMCL_FISC_PROV,
        string pTXT_URB_PROV,
        string pTXT_PROV_PROV,
        string pTXT_DPTO_PROV,
        string pTXT_DISTR_PROV,
        string pCOD_PAIS_PROV,
        string pTXT_TASA_RETENCION,
        decimal pTXT_PERCENT_TASA,
        string pTXT_OBSERVACIONES,
        string pFLAG_ENVIO_AUTOMATICO,
        decimal pMNT_TOT_RETENIDO,
        decimal pMNT_TOT_PAGADO,
        string pFEC_EMISION,
        string pFEC_RECP_DOC1,
        string pTXT_CORREO_PROVEEDOR,
        ref int pnumpeout)
        {
            bool resultado = false;
            ClsConexionMysql ocnn = new ClsConexionMysql();
            string p_nomSP = "SP_INSERTAR_RETENCION_CABECERA_FACTURADOR";
            try
            {
                // The procedure name is the last argument, after the ref output. Argument order
                // must match the connection method's signature exactly, because most arguments are
                // strings and a swap would still compile.
                resultado = ocnn.EjecutarConsulta_SP_INSERTARCABECERA_RETENCION(pNUM_CPE_RETENCION, pCOD_TIP_CPE, pCOD_MND, pCOD_ESTADO_DOC, pCOD_ESTADO_SUNAT, pCOD_CLIENTE_EMIS, pNUM_RUC_EMIS,
                    pNOM_RZN_SOC_EMIS, pCOD_TIP_NIF_EMIS, pCOD_UBI_EMIS, pTXT_DMCL_FISC_EMIS, pTXT_URB_EMIS, pTXT_PROV_EMIS, pTXT_DPTO_EMIS, pTXT_DISTR_EMIS,
                    pCOD_PAIS_EMIS, pSERIE, pCORRELATIVO, pCOD_TIP_ESCENARIO, pNUM_IDEN_PROV, pCOD_TIP_NIF_PROV, pNOM_RZN_SOC_PROV, pCOD_UBI_PROV,
                    pTXT_DMCL_FISC_PROV, pTXT_URB_PROV, pTXT_PROV_PROV, pTXT_DPTO_PROV, pTXT_DISTR_PROV, pCOD_PAIS_PROV, pTXT_TASA_RETENCION, pTXT_PERCENT_TASA,
                    pTXT_OBSERVACIONES, pFLAG_ENVIO_AUTOMATICO, pMNT_TOT_RETENIDO, pMNT_TOT_PAGADO, pFEC_EMISION, pFEC_RECP_DOC1, pTXT_CORREO_PROVEEDOR, ref pnumpeout, p_nomSP);

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and the method returns false as it would
                // for an ordinary unsuccessful insert.
                _log.Error(ex);
                resultado = false;
            }
            return resultado;
        }


        /// <summary>
        /// Inserts one detail line of a withholding. The caller supplies pNUM_CPE and
        /// pFK_CPE_INTERMEDIA as plain ints, and nothing here looks them up or checks them.
        /// </summary>
        public bool ObjInsertarDetRetencion_DA(int pNUM_LIN_ITEM,
        string pCOD_TIP_CPE,
        string pSERIE_REL,
        string pCORRELATIVO_REL,
        string pFEC_EMIS_REL,
        string pCOD_MND,
        decimal pMNT_TOTAL_REL,
        decimal pTIPO_CAMBIO,
        string pFEC_TIPO_CAMBIO,
        decimal pMNT_SIN_RETENCION,
        string pNUM_PAGO,
        string pFECHA_PAGO,
        decimal pMNT_RETENIDO,
        decimal pMNT_TOT_NETO_PAGADO,
          string pFEC_RETENCION,
        int pNUM_CPE,
            int pFK_CPE_INTERMEDIA,
            string pCOD_CLIENTE_EMIS)
        {
            bool resultado = false;
            ClsConexionMysql ocnn = new ClsConexionMysql();
            string p_nomSP = "SP_INSERTAR_DET_RETENCION_FACTURADOR";
            try
            {
                // Same shape as the header call: arguments in signature order, procedure name
                // last. Decimals such as pTIPO_CAMBIO and pMNT_RETENIDO are forwarded without
                // rounding or range checks.
                resultado = ocnn.EjecutarConsulta_SP_INSERTAR_DET_RETENCION(pNUM_LIN_ITEM, pCOD_TIP_CPE, pSERIE_REL, pCORRELATIVO_REL,  pFEC_EMIS_REL,pCOD_MND,pMNT_TOTAL_REL,pTIPO_CAMBIO, 
                    pFEC_TIPO_CAMBIO,pMNT_SIN_RETENCION,pNUM_PAGO,pFECHA_PAGO, pMNT_RETENIDO, pMNT_TOT_NETO_PAGADO, pFEC_RETENCION,
                    pNUM_CPE, pFK_CPE_INTERMEDIA, pCOD_CLIENTE_EMIS, p_nomSP);

            }
            catch (Exception ex)
            {
                // Logged and turned into false, the same as the header insert.
                _log.Error(ex);
                resultado = false;
            }
            return resultado;
        }
    }
}

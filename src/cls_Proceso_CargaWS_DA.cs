/*
 * Forwards invoice header and line data to MySQL stored procedures through ClsConexionMysql and
 * reduces every outcome to a bool. Four methods take each column as its own argument and pass it
 * on by position, together with a fixed procedure name, to a matching ClsConexionMysql method.
 * Three others hand whole lists of header, line, CREDITO_CUOTA and ANTICIPO records to a single
 * ClsConexionMysql call. Each call builds its own ClsConexionMysql, so the static logger is the
 * only thing shared between calls. The two header methods hand back a number through a ref int,
 * while the line methods take their own integer keys; nothing in this class links one to the
 * other.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using SEE_PRISATRO_BE;


namespace VELVIRIO
{
    /// <summary>
    /// Holds no instance fields, so any number of instances behave alike, and one instance can
    /// serve several calls without carrying anything from one to the next.
    /// </summary>
    public class cls_Proceso_CargaWS_DA
    {
        /// <summary>
        /// Static and readonly, so every instance writes to the same log4net logger. Only the catch
        /// block in ObjInsertarCabeceraMysql_DA writes to it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(cls_Proceso_CargaWS_DA));

        /// <summary>
        /// Inserts one header row. Every argument is passed on strictly by position, so adding or
        /// reordering a column means changing this signature, the forwarding call and the
        /// ClsConexionMysql method at the same position. A mismatch between two parameters of the
        /// same type would still compile and would put the value in the wrong column. pnumpeout is
        /// passed by ref, so after the call the caller sees whatever the connection method last
        /// wrote to it.
        /// </summary>
        public bool ObjInsertarCabeceraMysql_DA(string pNUM_CPE_INTERMEDIA, string pCOD_TIP_CPE
            , string pCOD_MND, string pCOD_ESTADO_DOC, string pCOD_ESTADO_SUNAT, string pCOD_CLIENTE_EMIS
            , string pNUM_RUC_EMIS, string pNOM_RZN_SOC_EMIS, string pCOD_TIP_NIF_EMIS, string pCOD_UBI_EMIS
            , string pTXT_DMCL_FISC_EMIS, string pTXT_URB_EMIS, string pTXT_PROV_EMIS, string pTXT_DPTO_EMIS
            , string pTXT_DISTR_EMIS, string pTXT_SERIE, string pTXT_CORRELATIVO, string pCOD_TIP_ESCENARIO
            , string pTXT_PLACA, string pNUM_IDEN_RECP, string pCOD_TIP_NIF_RECP, string pNOM_RZN_SOC_RECP
            , string pTXT_DMCL_FISC_RECEP, decimal pMNT_TOT_GRAVADAS, decimal pMNT_TOT_INAFECTAS
            , decimal pMNT_TOT_EXONERADAS, decimal pMNT_TOT_GRATUITAS, decimal pMNT_TOT_DESC_GLOBAL
            , decimal pMNT_TOT_IGV, decimal pMNT_TOT_IGV_ISC, decimal pMNT_TOT_BASE_IMPONIBLE, decimal pMNT_TOT_PERCEPCION
            , decimal pMNT_TOT_A_PERCIBIR, decimal pMNT_TOT, string pTXT_DESCR_MOTIVO_BAJA, string pCOD_TIP_NC_ND_REF
            , string pTXT_CORRELATIVO_CPE_REF, string pTXT_SERIE_REF, string pCOD_CPE_REF, string pTXT_SUSTENTO
            , string pFEC_EMIS, string pFEC_RECP_DOC1, string pFlagNum_Int, string pFLAG_ENVIO_BOLETAS
            , string pCOD_IDEN_CB, string pCOD_IDEN_RD, string pCOD_IDEN_COM_BAJA, string pFEC_GENER_BAJA
            , string pTXT_CORREO, string pFLAG_CORREO, string pTXT_RESP, string pCOD_OPERACION
            , string pPORCENTAJE_DSCTO, decimal pMNT_ANTICIPO, decimal pMNT_OTROS_CARGOS
            , string pTIPO_PERCEPCION, string pPORCENTAJE_PERCEPCION, decimal pTIPO_CAMBIO
            , string pTXT_CONDICION_PAGO, string pFLAG_PAGADO, string pOBSERVACIONES
            , string pFLAG_ENVIO_AUTOMATICO, string pGUIA_TXT_COD_UBIG, string pGUIA_TXT_DMCL_FISC
            , string pGUIA_TXT_URB, string pGUIA_TXT_PROV, string pGUIA_TXT_DPTO
            , string pGUIA_TXT_DISTR, string pGUIA_TXT_PAIS, string pGUIA_COD_UBIG_LLEGDA
            , string pGUIA_TXT_DMCL_FISC_LLEGDA, string pGUIA_TXT_URB_LLEGDA, string pGUIA_TXT_PROV_LLEGDA
            , string pGUIA_TXT_DPTO_LLEGDA, string pGUIA_TXT_DISTR_LLEGDA, string pGUIA_TXT_PAIS_LLEGDA
            , string pGUIA_TXT_PLACA_AUTO_TRNSP, string pGUIA_TXT_CERT_AUTO_TRNSP, string pGUIA_TXT_MARCA_AUTO_TRNSP
            , string pGUIA_TXT_LIC_COND_TRNSP, string pGUIA_TXT_RUC_TRNSP, string pGUIA_TXT_COD_OTR_TRNSP
            , string pGUIA_TXT_RZN_SCL_TRNSP, string pGUIA_TXT_COD_MOD_TRNSP, decimal pGUIA_MNT_TOTAL_BRUTO
            , string pGUIA_COD_UNID_MED, string pORDEN_COMPRA, string pGUIA_REMISION
            , string pDATO_EXTRA_1, string pDATO_EXTRA_2, string pDATO_EXTRA_3
            , string pDATO_EXTRA_4, string pESTAD_ITEM,
             
            ref int pnumpeout)
        {

            // Starts as false so that any path that fails to assign it, including an exception,
            // reports failure.
            bool result = false;
            // A new connection object is created on each call, so calls made in a row do not share
            // a connection and cannot share a transaction through this class.
            ClsConexionMysql ObjConexion = new ClsConexionMysql();
            // The procedure name is passed on as the last argument, which lets the same style of
            // connection method be aimed at a different procedure by changing only this string.
            string nomSP = "SP_INSERTAR_CABECERA_PORTAL";
            try
            {
                // The literal "1" is sent in the position that lines up with pTXT_RESP in this
                // method's signature, so the caller's pTXT_RESP value never reaches the procedure.
                // If the call throws, pnumpeout keeps its original value or the last value the
                // callee wrote before throwing.
                result = ObjConexion.EjecutarConsulta_SP_INSERTARCABECERA(pNUM_CPE_INTERMEDIA
                    , pCOD_TIP_CPE , pCOD_MND, pCOD_ESTADO_DOC, pCOD_ESTADO_SUNAT
                    , pCOD_CLIENTE_EMIS, pNUM_RUC_EMIS, pNOM_RZN_SOC_EMIS, pCOD_TIP_NIF_EMIS
                    , pCOD_UBI_EMIS, pTXT_DMCL_FISC_EMIS, pTXT_URB_EMIS, pTXT_PROV_EMIS, pTXT_DPTO_EMIS
                    , pTXT_DISTR_EMIS, pTXT_SERIE, pTXT_CORRELATIVO, pCOD_TIP_ESCENARIO, pTXT_PLACA
                    , pNUM_IDEN_RECP, pCOD_TIP_NIF_RECP, pNOM_RZN_SOC_RECP, pTXT_DMCL_FISC_RECEP
                    , pMNT_TOT_GRAVADAS, pMNT_TOT_INAFECTAS, pMNT_TOT_EXONERADAS, pMNT_TOT_GRATUITAS
                    , pMNT_TOT_DESC_GLOBAL, pMNT_TOT_IGV, pMNT_TOT_IGV_ISC, pMNT_TOT_BASE_IMPONIBLE
                    , pMNT_TOT_PERCEPCION, pMNT_TOT_A_PERCIBIR, pMNT_TOT, pTXT_DESCR_MOTIVO_BAJA
                    , pCOD_TIP_NC_ND_REF, pTXT_CORRELATIVO_CPE_REF, pTXT_SERIE_REF, pCOD_CPE_REF
                    , pTXT_SUSTENTO, pFEC_EMIS , pFEC_RECP_DOC1, pFlagNum_Int, pFLAG_ENVIO_BOLETAS
                    , pCOD_IDEN_CB, pCOD_IDEN_RD, pCOD_IDEN_COM_BAJA, pFEC_GENER_BAJA, pTXT_CORREO
                    , pFLAG_CORREO, "1", pCOD_OPERACION, pPORCENTAJE_DSCTO, pMNT_ANTICIPO
                    , pMNT_OTROS_CARGOS, pTIPO_PERCEPCION, pPORCENTAJE_PERCEPCION, pTIPO_CAMBIO
                    , pTXT_CONDICION_PAGO, pFLAG_PAGADO, pOBSERVACIONES, pFLAG_ENVIO_AUTOMATICO
                    , pGUIA_TXT_COD_UBIG, pGUIA_TXT_DMCL_FISC, pGUIA_TXT_URB, pGUIA_TXT_PROV
                    , pGUIA_TXT_DPTO, pGUIA_TXT_DISTR, pGUIA_TXT_PAIS, pGUIA_COD_UBIG_LLEGDA
                    , pGUIA_TXT_DMCL_FISC_LLEGDA, pGUIA_TXT_URB_LLEGDA, pGUIA_TXT_PROV_LLEGDA, pGUIA_TXT_DPTO_LLEGDA
                    , pGUIA_TXT_DISTR_LLEGDA, pGUIA_TXT_PAIS_LLEGDA, pGUIA_TXT_PLACA_AUTO_TRNSP, pGUIA_TXT_CERT_AUTO_TRNSP
                    , pGUIA_TXT_MARCA_AUTO_TRNSP, pGUIA_TXT_LIC_COND_TRNSP, pGUIA_TXT_RUC_TRNSP, pGUIA_TXT_COD_OTR_TRNSP
                    , pGUIA_TXT_RZN_SCL_TRNSP, pGUIA_TXT_COD_MOD_TRNSP, pGUIA_MNT_TOTAL_BRUTO, pGUIA_COD_UNID_MED
                    , pORDEN_COMPRA, pGUIA_REMISION, pDATO_EXTRA_1, pDATO_EXTRA_2, pDATO_EXTRA_3
                    , pDATO_EXTRA_4, pESTAD_ITEM, ref pnumpeout, nomSP);



            }
            catch (Exception ex)
            {
                // The exception is logged. Failure shows up only as a false return.
                _log.Error(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Inserts one line item row. It takes pNUM_CPE and pFK_CPE_INTERMEDIA as plain ints, so a
        /// caller that wants the line tied to a header it just inserted must pass those values
        /// itself, for example the value read back from pnumpeout.
        /// </summary>
        public bool ObjInsertarDetCabeceraMysql_DA(int pNUM_LIN_ITEM, string pCOD_UNID_ITEM
            , decimal pCANT_UNID_ITEM, decimal pVAL_VTA_ITEM, string pCOD_TIP_AFECT_IGV_ITEM, decimal pPRC_VTA_UNIT_ITEM
            , decimal pMNT_DSCTO_ITEM, decimal pMNT_IGV_ITEM, string pTXT_DESCR_ITEM, string pCOD_ITEM
            , decimal pVAL_UNIT_ITEM, string pCOD_TIP_SIST_ISC, decimal pMNT_ISC_ITEM, int pNUM_CPE
            , int pFK_CPE_INTERMEDIA, string pCOD_CLIENTE_EMIS, string pPORCENTAJE_ISC, string pDATO_EXTRA_1
            , string pDATO_EXTRA_2, decimal pIMPORTE_TOTAL_ITEM)
        {

            bool result = false;
            ClsConexionMysql ObjConexion = new ClsConexionMysql();
            // This name differs from the one in ObjInsertar_DetCabecera_Facturador_Portal_DA.
            // Apart from that name and the connection method they call, the two line methods have
            // the same shape.
            string nomSP = "SP_INSERTAR_DET_CABECERA_PORTAL";
            try
            {
                // The twenty item values are forwarded in declaration order, with nomSP added
                // last. Decimal amounts are passed as they are, with no rounding or range check
                // here.
                result = ObjConexion.EjecutarConsulta_SP_INSERTARDETCABECERA(pNUM_LIN_ITEM
                    , pCOD_UNID_ITEM, pCANT_UNID_ITEM, pVAL_VTA_ITEM, pCOD_TIP_AFECT_IGV_ITEM
                    , pPRC_VTA_UNIT_ITEM, pMNT_DSCTO_ITEM, pMNT_IGV_ITEM, pTXT_DESCR_ITEM, pCOD_ITEM
                    , pVAL_UNIT_ITEM, pCOD_TIP_SIST_ISC, pMNT_ISC_ITEM, pNUM_CPE, pFK_CPE_INTERMEDIA
                    , pCOD_CLIENTE_EMIS, pPORCENTAJE_ISC, pDATO_EXTRA_1, pDATO_EXTRA_2, pIMPORTE_TOTAL_ITEM, nomSP);




            }
            catch (Exception ex)
            {
                // The exception text is built and then dropped, so unlike the first header method
                // this failure leaves no log entry, and the caller sees only false.
                ex.ToString();
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Inserts a header row through the facturador procedure. It has the same leading
        /// parameters as ObjInsertarCabeceraMysql_DA, but the DATO_EXTRA_1 to DATO_EXTRA_4 slots
        /// are replaced by the nine *_EXPOR fields, and pFLAG_DETRACCION follows pESTAD_ITEM.
        /// Because the two signatures look so alike, calling the wrong one still compiles but sends
        /// the values to a different procedure.
        /// </summary>
        public bool ObjInsertar_Cabecera_Facturador_Portal_DA(string pNUM_CPE_INTERMEDIA, string pCOD_TIP_CPE
                                  , string pCOD_MND, string pCOD_ESTADO_DOC, string pCOD_ESTADO_SUNAT, string pCOD_CLIENTE_EMIS
                                  , string pNUM_RUC_EMIS, string pNOM_RZN_SOC_EMIS, string pCOD_TIP_NIF_EMIS, string pCOD_UBI_EMIS
                                  , string pTXT_DMCL_FISC_EMIS, string pTXT_URB_EMIS, string pTXT_PROV_EMIS, string pTXT_DPTO_EMIS
                                  , string pTXT_DISTR_EMIS, string pTXT_SERIE, string pTXT_CORRELATIVO, string pCOD_TIP_ESCENARIO
                                  , string pTXT_PLACA, string pNUM_IDEN_RECP, string pCOD_TIP_NIF_RECP, string pNOM_RZN_SOC_RECP
                                  , string pTXT_DMCL_FISC_RECEP, decimal pMNT_TOT_GRAVADAS, decimal pMNT_TOT_INAFECTAS
                                  , decimal pMNT_TOT_EXONERADAS, decimal pMNT_TOT_GRATUITAS, decimal pMNT_TOT_DESC_GLOBAL
                                  , decimal pMNT_TOT_IGV, decimal pMNT_TOT_IGV_ISC, decimal pMNT_TOT_BASE_IMPONIBLE, decimal pMNT_TOT_PERCEPCION
                                  , decimal pMNT_TOT_A_PERCIBIR, decimal pMNT_TOT, string pTXT_DESCR_MOTIVO_BAJA, string pCOD_TIP_NC_ND_REF
                                  , string pTXT_CORRELATIVO_CPE_REF, string pTXT_SERIE_REF, string pCOD_CPE_REF, string pTXT_SUSTENTO
                                  , string pFEC_EMIS, string pFEC_RECP_DOC1, string pFlagNum_Int, string pFLAG_ENVIO_BOLETAS
                                  , string pCOD_IDEN_CB, string pCOD_IDEN_RD, string pCOD_IDEN_COM_BAJA, string pFEC_GENER_BAJA
                                  , string pTXT_CORREO, string pFLAG_CORREO, string pTXT_RESP, string pCOD_OPERACION
                                  , string pPORCENTAJE_DSCTO, decimal pMNT_ANTICIPO, decimal pMNT_OTROS_CARGOS
                                  , string pTIPO_PERCEPCION, string pPORCENTAJE_PERCEPCION, decimal pTIPO_CAMBIO
                                  , string pTXT_CONDICION_PAGO, string pFLAG_PAGADO, string pOBSERVACIONES
                                  , string pFLAG_ENVIO_AUTOMATICO, string pGUIA_TXT_COD_UBIG, string pGUIA_TXT_DMCL_FISC
                                  , string pGUIA_TXT_URB, string pGUIA_TXT_PROV, string pGUIA_TXT_DPTO
                                  , string pGUIA_TXT_DISTR, string pGUIA_TXT_PAIS, string pGUIA_COD_UBIG_LLEGDA
                                  , string pGUIA_TXT_DMCL_FISC_LLEGDA, string pGUIA_TXT_URB_LLEGDA, string pGUIA_TXT_PROV_LLEGDA
                                  , string pGUIA_TXT_DPTO_LLEGDA, string pGUIA_TXT_DISTR_LLEGDA, string pGUIA_TXT_PAIS_LLEGDA
                                  , string pGUIA_TXT_PLACA_AUTO_TRNSP, string pGUIA_TXT_CERT_AUTO_TRNSP, string pGUIA_TXT_MARCA_AUTO_TRNSP
                                  , string pGUIA_TXT_LIC_COND_TRNSP, string pGUIA_TXT_RUC_TRNSP, string pGUIA_TXT_COD_OTR_TRNSP
                                  , string pGUIA_TXT_RZN_SCL_TRNSP, string pGUIA_TXT_COD_MOD_TRNSP, decimal pGUIA_MNT_TOTAL_BRUTO
                                  , string pGUIA_COD_UNID_MED, string pORDEN_COMPRA, string pGUIA_REMISION
                                  , string pMARCA_EXPOR, string pORIGEN_EXPOR, string pDESPACHO_EXPOR
                                  , string pSOLDTO_EXPOR, string pSHIITO_EXPOR, string pNUMEROCAJAS_EXPOR
                                  , decimal pPESOBRUTO_EXPOR, decimal pPESONETO_EXPOR, decimal pVOLUMEN_EXPOR
                                  , string pESTAD_ITEM, string pFLAG_DETRACCION,
                                         ref int pnumpeout)
        {

            bool result = false;
            ClsConexionMysql ObjConexion = new ClsConexionMysql();
            // The procedure name is fixed for this method.
            string nomSP = "SP_INSERTAR_CABECERA_PORTAL_FACTURADOR";
            try
            {
                // As in the other header method, "1" is sent where pTXT_RESP sits, so pTXT_RESP is
                // not forwarded. The export weights and volume are forwarded as decimals, and
                // pnumpeout is again filled by reference through the connection method.
                result = ObjConexion.EjecutarConsulta_SP_INSERTAR_CABECERA_FACTURADOR_PORTAL(pNUM_CPE_INTERMEDIA
                    , pCOD_TIP_CPE
            , pCOD_MND, pCOD_ESTADO_DOC, pCOD_ESTADO_SUNAT
            , pCOD_CLIENTE_EMIS, pNUM_RUC_EMIS, pNOM_RZN_SOC_EMIS, pCOD_TIP_NIF_EMIS
            , pCOD_UBI_EMIS, pTXT_DMCL_FISC_EMIS, pTXT_URB_EMIS, pTXT_PROV_EMIS, pTXT_DPTO_EMIS
            , pTXT_DISTR_EMIS, pTXT_SERIE, pTXT_CORRELATIVO, pCOD_TIP_ESCENARIO, pTXT_PLACA
            , pNUM_IDEN_RECP, pCOD_TIP_NIF_RECP, pNOM_RZN_SOC_RECP, pTXT_DMCL_FISC_RECEP
            , pMNT_TOT_GRAVADAS, pMNT_TOT_INAFECTAS, pMNT_TOT_EXONERADAS, pMNT_TOT_GRATUITAS
            , pMNT_TOT_DESC_GLOBAL, pMNT_TOT_IGV, pMNT_TOT_IGV_ISC, pMNT_TOT_BASE_IMPONIBLE
            , pMNT_TOT_PERCEPCION, pMNT_TOT_A_PERCIBIR, pMNT_TOT, pTXT_DESCR_MOTIVO_BAJA
            , pCOD_TIP_NC_ND_REF, pTXT_CORRELATIVO_CPE_REF, pTXT_SERIE_REF, pCOD_CPE_REF
            , pTXT_SUSTENTO, pFEC_EMIS, pFEC_RECP_DOC1, pFlagNum_Int, pFLAG_ENVIO_BOLETAS
            , pCOD_IDEN_CB, pCOD_IDEN_RD, pCOD_IDEN_COM_BAJA, pFEC_GENER_BAJA, pTXT_CORREO
            , pFLAG_CORREO, "1", pCOD_OPERACION, pPORCENTAJE_DSCTO, pMNT_ANTICIPO
            , pMNT_OTROS_CARGOS, pTIPO_PERCEPCION, pPORCENTAJE_PERCEPCION, pTIPO_CAMBIO
            , pTXT_CONDICION_PAGO, pFLAG_PAGADO, pOBSERVACIONES, pFLAG_ENVIO_AUTOMATICO
            , pGUIA_TXT_COD_UBIG, pGUIA_TXT_DMCL_FISC, pGUIA_TXT_URB, pGUIA_TXT_PROV
            , pGUIA_TXT_DPTO, pGUIA_TXT_DISTR, pGUIA_TXT_PAIS, pGUIA_COD_UBIG_LLEGDA
            , pGUIA_TXT_DMCL_FISC_LLEGDA, pGUIA_TXT_URB_LLEGDA, pGUIA_TXT_PROV_LLEGDA, pGUIA_TXT_DPTO_LLEGDA
            , pGUIA_TXT_DISTR_LLEGDA, pGUIA_TXT_PAIS_LLEGDA, pGUIA_TXT_PLACA_AUTO_TRNSP, pGUIA_TXT_CERT_AUTO_TRNSP
            , pGUIA_TXT_MARCA_AUTO_TRNSP, pGUIA_TXT_LIC_COND_TRNSP, pGUIA_TXT_RUC_TRNSP, pGUIA_TXT_COD_OTR_TRNSP
            , pGUIA_TXT_RZN_SCL_TRNSP, pGUIA_TXT_COD_MOD_TRNSP, pGUIA_MNT_TOTAL_BRUTO, pGUIA_COD_UNID_MED
            , pORDEN_COMPRA, pGUIA_REMISION
            , pMARCA_EXPOR, pORIGEN_EXPOR, pDESPACHO_EXPOR
            , pSOLDTO_EXPOR, pSHIITO_EXPOR, pNUMEROCAJAS_EXPOR
            , pPESOBRUTO_EXPOR, pPESONETO_EXPOR, pVOLUMEN_EXPOR
            , pESTAD_ITEM, pFLAG_DETRACCION, ref pnumpeout, nomSP);



            }
            catch (Exception ex)
            {
                // The exception is turned into a string and dropped, so nothing is logged, and
                // failure shows up only as false.
                ex.ToString();
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same parameter list as ObjInsertarDetCabeceraMysql_DA. Only the procedure name and the
        /// ClsConexionMysql method differ, so choosing between the two line methods decides which
        /// procedure stores the line.
        /// </summary>
        public bool ObjInsertar_DetCabecera_Facturador_Portal_DA(int pNUM_LIN_ITEM, string pCOD_UNID_ITEM
            , decimal pCANT_UNID_ITEM, decimal pVAL_VTA_ITEM, string pCOD_TIP_AFECT_IGV_ITEM, decimal pPRC_VTA_UNIT_ITEM
            , decimal pMNT_DSCTO_ITEM, decimal pMNT_IGV_ITEM, string pTXT_DESCR_ITEM, string pCOD_ITEM
            , decimal pVAL_UNIT_ITEM, string pCOD_TIP_SIST_ISC, decimal pMNT_ISC_ITEM, int pNUM_CPE
            , int pFK_CPE_INTERMEDIA, string pCOD_CLIENTE_EMIS, string pPORCENTAJE_ISC, string pDATO_EXTRA_1
            , string pDATO_EXTRA_2, decimal pIMPORTE_TOTAL_ITEM)
        {

            bool result = false;
            ClsConexionMysql ObjConexion = new ClsConexionMysql();
            string nomSP = "SP_INSERTAR_DET_CABECERA_PORTAL_FACTURADOR";
            try
            {
                // Forwards the item values in the same order as the other line method, followed by
                // the facturador procedure name.
                result = ObjConexion.EjecutarConsulta_SP_INSERTAR_DETCABECERA_FACTURADOR_PORTAL(pNUM_LIN_ITEM
                    , pCOD_UNID_ITEM, pCANT_UNID_ITEM, pVAL_VTA_ITEM, pCOD_TIP_AFECT_IGV_ITEM
                    , pPRC_VTA_UNIT_ITEM, pMNT_DSCTO_ITEM, pMNT_IGV_ITEM, pTXT_DESCR_ITEM, pCOD_ITEM
                    , pVAL_UNIT_ITEM, pCOD_TIP_SIST_ISC, pMNT_ISC_ITEM, pNUM_CPE, pFK_CPE_INTERMEDIA
                    , pCOD_CLIENTE_EMIS, pPORCENTAJE_ISC, pDATO_EXTRA_1, pDATO_EXTRA_2, pIMPORTE_TOTAL_ITEM, nomSP);




            }
            catch (Exception ex)
            {
                // The exception text is built and dropped, so this failure is not logged either,
                // and the caller sees only false.
                ex.ToString();
                result = false;
            }
            return result;
        }




        /// <summary>
        /// Batch insert: the cabecera, detalle and CREDITO_CUOTA lists are passed whole to one
        /// connection call, with no checks here for null, empty or mismatched counts. Whether the
        /// lists are stored together or one at a time depends entirely on
        /// SP_INSERTARCABECERA_PORTAL_INTERMEDIA, and this method only reports its bool.
        /// </summary>
        public bool ObjInsertarCabecera_Intermedia_Portal_DA(List<WS_FAC_CABECERA_INTER_BE> lcabeceraWS, List<WS_FAC_DET_CABECERA_INTER_BE> ldetallesWS, List<WS_FAC_CREDITO_CUOTA_INTER_BE> lcreditoWS)
        {
            bool result = false;
            ClsConexionMysql ObjConexion = new ClsConexionMysql();
            try
            {
                // There is no procedure name to pass here; the connection method named on this
                // line decides which procedure runs.
                result = ObjConexion.SP_INSERTARCABECERA_PORTAL_INTERMEDIA(lcabeceraWS, ldetallesWS, lcreditoWS);
            }
            catch (Exception ex)
            {
                result = false;
                // The exception text is kept only in a local variable, so no log entry is written
                // and the caller learns of the failure only through false.
                string err = ex.ToString();
            }
            return result;
        }
        /// <summary>
        /// Batch insert for the facturador tables. It takes a fourth list, FAC_ANTICIPO_INTER,
        /// alongside the header, line and CREDITO_CUOTA lists, and it uses the FAC_* entity types
        /// rather than the WS_*_BE types used by the other two batch methods.
        /// </summary>
        public bool ObjInsertarCabeceraDetalle_Facturador_Portal_DA(List<FAC_CABECERA_INTER> lcabeceraWS, List<FAC_DET_CABECERA_INTER> ldetallesWS
            , List<FAC_CREDITO_CUOTA_INTER> lcreditoWS, List<FAC_ANTICIPO_INTER> lanticipoWS)
        {
            bool result = false;
            ClsConexionMysql ObjConexion = new ClsConexionMysql();
            try
            {
                // All four lists are forwarded in this order, and the result is returned as it is
                // unless an exception occurs.
                result = ObjConexion.SP_INSERTARCABECERADETALLE_PORTAL_FACTURADOR(lcabeceraWS, ldetallesWS, lcreditoWS, lanticipoWS);
            }
            catch (Exception ex)
            {
                result = false;
                // As above, the error text stays in a local variable, and false is the only signal
                // that reaches the caller.
                string err = ex.ToString();
            }
            return result;
        }
        /// <summary>
        /// Same shape as ObjInsertarCabecera_Intermedia_Portal_DA, plus a WS_FAC_ANTICIPO_INTER_BE
        /// list, and it routes through the UBL_2_1 connection method. Callers choose between the
        /// two intermedia batch methods according to whether they need to send ANTICIPO records.
        /// </summary>
        public bool ObjInsertarCabecera_Intermedia_Portal_UBL_2_1_DA(List<WS_FAC_CABECERA_INTER_BE> lcabeceraWS, List<WS_FAC_DET_CABECERA_INTER_BE> ldetallesWS
            , List<WS_FAC_CREDITO_CUOTA_INTER_BE> lcreditocuotaWS, List<WS_FAC_ANTICIPO_INTER_BE> lAnticipoWS)
        {
            bool result = false;
            ClsConexionMysql ObjConexion = new ClsConexionMysql();
            try
            {
                // The four lists are forwarded in the order header, lines, CREDITO_CUOTA,
                // ANTICIPO.
                result = ObjConexion.SP_INSERTARCABECERA_PORTAL_INTERMEDIA_UBL_2_1(lcabeceraWS, ldetallesWS, lcreditocuotaWS,lAnticipoWS);
            }
            catch (Exception ex)
            {
                // The caught exception is not inspected or logged at all, so a failure here can be
                // told apart from a plain false result only by looking elsewhere.
                result = false;
            }
            return result;
        }

    }
}

/*
 * Copies a batch of electronic-invoice headers and their line items from the intermediate load
 * into the payment portal's MySQL tables, inside one transaction. Each header goes through one
 * stored procedure, which returns a generated document number. That number is written back onto
 * the header and then passed to a second procedure for every detail whose foreign key matches the
 * header's intermediate key. Either all headers and details are committed and the method returns
 * true, or any exception rolls back the whole batch, logs it through Debug and returns false.
 * Headers must be inserted before their details, because the details need the number generated for
 * their header.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Data;
using System.Configuration;
using SEE_PRISATRO_BE;
using MySql.Data.MySqlClient;

namespace VELVIRIO
{
    public partial class ClsConexionMysql
    {


        //--------------------------------------portal de pago

        public Boolean SP_INSERTARCABECERA_PORTAL_INTERMEDIA(List<WS_FAC_CABECERA_INTER_BE> lcabeceraWS, List<WS_FAC_DET_CABECERA_INTER_BE> ldetallesWS, List<WS_FAC_CREDITO_CUOTA_INTER_BE> lcreditoWS)
        {

            // Starts false and becomes true only after the commit succeeds, so every path through
            // the catch block reports failure.
            bool respuesta = false;
            // The connection string comes from the "ConexionMysql" app setting. This line runs
            // before the try block, so a missing key throws a NullReferenceException from ToString
            // to the caller instead of returning false.
            MySqlConnection cn = new MySqlConnection(ConfigurationManager.AppSettings["ConexionMysql"].ToString());
            MySqlCommand cmd = new MySqlCommand();
            MySqlCommand cmddet = new MySqlCommand();
            // CommandTimeout is in seconds, so each ExecuteNonQuery call, whether for a header or
            // a detail, may run up to 300 seconds before it throws and triggers the rollback.
            cmd.CommandTimeout = 300;
            cmddet.CommandTimeout = 300;
            // Stays null until BeginTransaction succeeds, so the catch block can tell whether
            // there is anything to roll back. For example, when cn.Open fails there is nothing to
            // roll back.
            MySqlTransaction myTrans = null;
            try
            {
                cn.Open();
                // Both commands join this single transaction, so a failure on any detail also
                // undoes every header inserted earlier in the batch.
                myTrans = cn.BeginTransaction();
                cmd.Transaction = myTrans;
                cmd.CommandText = "SP_INSERTAR_CABECERA_PORTAL_INTERMEDIA";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Connection = cn;
                cmddet.Transaction = myTrans;
                cmddet.CommandText = "SP_INSERTAR_DET_CABECERA_PORTAL_INTERMEDIA";
                cmddet.CommandType = CommandType.StoredProcedure;
                cmddet.Connection = cn;
                // Processes one header per pass. With an empty header list no procedure runs, an
                // empty transaction is committed and the method returns true.
                for (int i = 0; i < lcabeceraWS.Count; i++)
                {
                    // Parameter names must match the stored procedure's parameter names exactly.
                    // FK_NUM_CPE is the intermediate key that the detail loop below uses to find
                    // this header's items.
                    cmd.Parameters.AddWithValue("pNUM_CPE_INTERMEDIA", lcabeceraWS[i].FK_NUM_CPE);
                    cmd.Parameters.AddWithValue("pCOD_TIP_CPE", lcabeceraWS[i].COD_TIP_CPE);
                    cmd.Parameters.AddWithValue("pCOD_MND", lcabeceraWS[i].COD_MND);
                    cmd.Parameters.AddWithValue("pCOD_ESTADO_DOC", lcabeceraWS[i].EST_PROCESO);
                    cmd.Parameters.AddWithValue("pCOD_ESTADO_SUNAT", lcabeceraWS[i].COD_ESTD_SUNAT);
                    cmd.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", lcabeceraWS[i].COD_CLIENTE_EMIS);
                    cmd.Parameters.AddWithValue("pNUM_RUC_EMIS", lcabeceraWS[i].NUM_RUC_EMIS);
                    cmd.Parameters.AddWithValue("pNOM_RZN_SOC_EMIS", lcabeceraWS[i].NOM_RZN_SOC_EMIS);
                    cmd.Parameters.AddWithValue("pCOD_TIP_NIF_EMIS", lcabeceraWS[i].COD_TIP_NIF_EMIS);
                    cmd.Parameters.AddWithValue("pCOD_LOC_EMIS", lcabeceraWS[i].COD_LOC_EMIS);
                    cmd.Parameters.AddWithValue("pCOD_UBI_EMIS", lcabeceraWS[i].COD_UBI_EMIS);
                    cmd.Parameters.AddWithValue("pTXT_DMCL_FISC_EMIS", lcabeceraWS[i].TXT_DMCL_FISC_EMIS);
                    cmd.Parameters.AddWithValue("pTXT_URB_EMIS", lcabeceraWS[i].TXT_URB_EMIS);
                    cmd.Parameters.AddWithValue("pTXT_PROV_EMIS", lcabeceraWS[i].TXT_PROV_EMIS);
                    cmd.Parameters.AddWithValue("pTXT_DPTO_EMIS", lcabeceraWS[i].TXT_DPTO_EMIS);
                    cmd.Parameters.AddWithValue("pTXT_DISTR_EMIS", lcabeceraWS[i].TXT_DISTR_EMIS);
                    cmd.Parameters.AddWithValue("pTXT_SERIE", lcabeceraWS[i].TXT_SERIE);
                    cmd.Parameters.AddWithValue("pTXT_CORRELATIVO", lcabeceraWS[i].TXT_CORRELATIVO);
                    cmd.Parameters.AddWithValue("pCOD_TIP_ESCENARIO", lcabeceraWS[i].COD_TIP_ESCENARIO);
                    cmd.Parameters.AddWithValue("pTXT_PLACA", lcabeceraWS[i].TXT_PLACA);
                    cmd.Parameters.AddWithValue("pNUM_IDEN_RECP", lcabeceraWS[i].NUM_IDEN_RECP);
                    cmd.Parameters.AddWithValue("pCOD_TIP_NIF_RECP", lcabeceraWS[i].COD_TIP_NIF_RECP);
                    cmd.Parameters.AddWithValue("pNOM_RZN_SOC_RECP", lcabeceraWS[i].NOM_RZN_SOC_RECP);
                    cmd.Parameters.AddWithValue("pTXT_DMCL_FISC_RECEP", lcabeceraWS[i].TXT_DMCL_FISC_RECEP);
                    cmd.Parameters.AddWithValue("pMNT_TOT_GRAVADAS", lcabeceraWS[i].MNT_TOT_GRAVADAS);
                    cmd.Parameters.AddWithValue("pMNT_TOT_INAFECTAS", lcabeceraWS[i].MNT_TOT_INAFECTAS);
                    cmd.Parameters.AddWithValue("pMNT_TOT_EXONERADAS", lcabeceraWS[i].MNT_TOT_EXONERADAS);
                    cmd.Parameters.AddWithValue("pMNT_TOT_GRATUITAS", lcabeceraWS[i].MNT_TOT_GRATUITAS);
                    cmd.Parameters.AddWithValue("pMNT_TOT_DESC_GLOBAL", lcabeceraWS[i].MNT_TOT_DESC_GLOBAL);
                    cmd.Parameters.AddWithValue("pMNT_TOT_IGV", lcabeceraWS[i].MNT_TOT_TRIB_IGV);
                    cmd.Parameters.AddWithValue("pMNT_TOT_IGV_ISC", lcabeceraWS[i].MNT_TOT_TRIB_ISC);
                    // The base-imponible parameter is filled from MNT_TOT_IMP_PERCEPCION, and the
                    // next two perception parameters are also filled from differently named
                    // fields. Keep these pairings if the entity is renamed.
                    cmd.Parameters.AddWithValue("pMNT_TOT_BASE_IMPONIBLE", lcabeceraWS[i].MNT_TOT_IMP_PERCEPCION);
                    cmd.Parameters.AddWithValue("pMNT_TOT_PERCEPCION", lcabeceraWS[i].MNT_TOT_PERCEPCION);
                    cmd.Parameters.AddWithValue("pMNT_TOT_A_PERCIBIR", lcabeceraWS[i].MNT_TOT_MAS_PERCEPCION);
                    cmd.Parameters.AddWithValue("pMNT_TOT", lcabeceraWS[i].MNT_TOT);
                    cmd.Parameters.AddWithValue("pTXT_DESCR_MOTIVO_BAJA", lcabeceraWS[i].TXT_DESCR_MOTIVO_BAJA);
                    cmd.Parameters.AddWithValue("pCOD_TIP_NC_ND_REF", lcabeceraWS[i].COD_TIP_NC_ND_REF);
                    cmd.Parameters.AddWithValue("pTXT_CORRELATIVO_CPE_REF", lcabeceraWS[i].TXT_CORRELATIVO_CPE_REF);
                    cmd.Parameters.AddWithValue("pTXT_SERIE_REF", lcabeceraWS[i].TXT_SERIE_REF);
                    cmd.Parameters.AddWithValue("pCOD_CPE_REF", lcabeceraWS[i].COD_CPE_REF);
                    cmd.Parameters.AddWithValue("pFEC_EMIS_REF", lcabeceraWS[i].FEC_EMIS_REF);
                    cmd.Parameters.AddWithValue("pTXT_SUSTENTO", lcabeceraWS[i].TXT_SUSTENTO);
                    cmd.Parameters.AddWithValue("pFEC_EMIS", lcabeceraWS[i].FEC_EMIS);
                    cmd.Parameters.AddWithValue("pFEC_RECP_DOC1", lcabeceraWS[i].FEC_RECP_DOC1);
                    cmd.Parameters.AddWithValue("pFLAG_NUM_INT", lcabeceraWS[i].FLAG_NUM_INT);
                    cmd.Parameters.AddWithValue("pFLAG_ENVIO_BOLETAS", lcabeceraWS[i].FLAG_ENVIO_BOLETAS);
                    cmd.Parameters.AddWithValue("pCOD_IDEN_CB", lcabeceraWS[i].COD_IDEN_CB);
                    cmd.Parameters.AddWithValue("pCOD_IDEN_RD", lcabeceraWS[i].COD_IDEN_RD);
                    cmd.Parameters.AddWithValue("pCOD_IDEN_COM_BAJA", lcabeceraWS[i].COD_IDEN_COM_BAJA);
                    cmd.Parameters.AddWithValue("pFEC_GENER_BAJA", lcabeceraWS[i].FEC_GENER_BAJA);
                    cmd.Parameters.AddWithValue("pTXT_CORREO_ADQUIRIENTE", lcabeceraWS[i].TXT_CORREO_ADQUIRIENTE);
                    cmd.Parameters.AddWithValue("pFLAG_CORREO", lcabeceraWS[i].FLAG_CORREO);
                    cmd.Parameters.AddWithValue("pTXT_RESP", lcabeceraWS[i].TXT_RESP);
                    cmd.Parameters.AddWithValue("pCOD_OPERACION", lcabeceraWS[i].COD_OPERACION);
                    cmd.Parameters.AddWithValue("pPORCENTAJE_DSCTO", lcabeceraWS[i].PORCENTAJE_DSCTO);
                    cmd.Parameters.AddWithValue("pMNT_ANTICIPO", lcabeceraWS[i].MNT_ANTICIPO);
                    cmd.Parameters.AddWithValue("pMNT_OTROS_CARGOS", lcabeceraWS[i].MNT_OTROS_CARGOS);
                    cmd.Parameters.AddWithValue("pTIPO_PERCEPCION", lcabeceraWS[i].TIPO_PERCEPCION);
                    cmd.Parameters.AddWithValue("pPORCENTAJE_PERCEPCION", lcabeceraWS[i].PORCENTAJE_PERCEPCION);
                    cmd.Parameters.AddWithValue("pTIPO_CAMBIO", lcabeceraWS[i].TIPO_CAMBIO);
                    cmd.Parameters.AddWithValue("pTXT_CONDICION_PAGO", lcabeceraWS[i].TXT_CONDICION_PAGO);
                    cmd.Parameters.AddWithValue("pFLAG_PAGADO", lcabeceraWS[i].FLAG_PAGADO);
                    // OBSERVACIONES feeds pTXT_OBSERV, and TXT_ENVIO_SUNAT feeds the
                    // automatic-send flag, so the field names differ from the procedure's
                    // parameter names here.
                    cmd.Parameters.AddWithValue("pTXT_OBSERV", lcabeceraWS[i].OBSERVACIONES);
                    cmd.Parameters.AddWithValue("pFLAG_ENVIO_AUTOMATICO", lcabeceraWS[i].TXT_ENVIO_SUNAT);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_COD_UBIG", lcabeceraWS[i].GUIA_TXT_COD_UBIG);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_DMCL_FISC", lcabeceraWS[i].GUIA_TXT_DMCL_FISC);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_URB", lcabeceraWS[i].GUIA_TXT_URB);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_PROV", lcabeceraWS[i].GUIA_TXT_PROV);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_DPTO", lcabeceraWS[i].GUIA_TXT_DPTO);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_DISTR", lcabeceraWS[i].GUIA_TXT_DISTR);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_PAIS", lcabeceraWS[i].GUIA_TXT_PAIS);
                    cmd.Parameters.AddWithValue("pGUIA_COD_UBIG_LLEGDA", lcabeceraWS[i].GUIA_COD_UBIG_LLEGDA);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_DMCL_FISC_LLEGDA", lcabeceraWS[i].GUIA_TXT_DMCL_FISC_LLEGDA);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_URB_LLEGDA", lcabeceraWS[i].GUIA_TXT_URB_LLEGDA);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_PROV_LLEGDA", lcabeceraWS[i].GUIA_TXT_PROV_LLEGDA);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_DPTO_LLEGDA", lcabeceraWS[i].GUIA_TXT_DPTO_LLEGDA);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_DISTR_LLEGDA", lcabeceraWS[i].GUIA_TXT_DISTR_LLEGDA);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_PAIS_LLEGDA", lcabeceraWS[i].GUIA_TXT_PAIS_LLEGDA);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_PLACA_AUTO_TRNSP", lcabeceraWS[i].GUIA_TXT_PLACA_AUTO_TRNSP);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_CERT_AUTO_TRNSP", lcabeceraWS[i].GUIA_TXT_CERT_AUTO_TRNSP);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_MARCA_AUTO_TRNSP", lcabeceraWS[i].GUIA_TXT_MARCA_AUTO_TRNSP);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_LIC_COND_TRNSP", lcabeceraWS[i].GUIA_TXT_LIC_COND_TRNSP);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_RUC_TRNSP", lcabeceraWS[i].GUIA_TXT_RUC_TRNSP);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_COD_OTR_TRNSP", lcabeceraWS[i].GUIA_TXT_COD_OTR_TRNSP);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_RZN_SCL_TRNSP", lcabeceraWS[i].GUIA_TXT_RZN_SCL_TRNSP);
                    cmd.Parameters.AddWithValue("pGUIA_TXT_COD_MOD_TRNSP", lcabeceraWS[i].GUIA_TXT_COD_MOD_TRNSP);
                    cmd.Parameters.AddWithValue("pGUIA_MNT_TOTAL_BRUTO", lcabeceraWS[i].GUIA_MNT_TOTAL_BRUTO);
                    cmd.Parameters.AddWithValue("pGUIA_COD_UNID_MED", lcabeceraWS[i].GUIA_COD_UNID_MED);
                    cmd.Parameters.AddWithValue("pORDEN_COMPRA", lcabeceraWS[i].ORDEN_COMPRA);
                    cmd.Parameters.AddWithValue("pGUIA_REMISION", lcabeceraWS[i].GUIA_REMISION);
                    cmd.Parameters.AddWithValue("pDATO_EXTRA_1", lcabeceraWS[i].DATO_EXTRA_1);
                    cmd.Parameters.AddWithValue("pDATO_EXTRA_2", lcabeceraWS[i].DATO_EXTRA_2);
                    cmd.Parameters.AddWithValue("pDATO_EXTRA_3", lcabeceraWS[i].DATO_EXTRA_3);
                    cmd.Parameters.AddWithValue("pDATO_EXTRA_4", lcabeceraWS[i].DATO_EXTRA_4);
                    cmd.Parameters.AddWithValue("pMARCA_EXPOR", lcabeceraWS[i].MARCA_EXPOR);
                    cmd.Parameters.AddWithValue("pORIGEN_EXPOR", lcabeceraWS[i].ORIGEN_EXPOR);
                    cmd.Parameters.AddWithValue("pDESPACHO_EXPOR", lcabeceraWS[i].DESPACHO_EXPOR);
                    cmd.Parameters.AddWithValue("pSOLDTO_EXPOR", lcabeceraWS[i].SOLDTO_EXPOR);
                    cmd.Parameters.AddWithValue("pSHIITO_EXPOR", lcabeceraWS[i].SHIITO_EXPOR);
                    cmd.Parameters.AddWithValue("pNUMEROCAJAS_EXPOR", lcabeceraWS[i].NUMEROCAJAS_EXPOR);
                    cmd.Parameters.AddWithValue("pPESOBRUTO_EXPOR", lcabeceraWS[i].PESOBRUTO_EXPOR);
                    cmd.Parameters.AddWithValue("pPESONETO_EXPOR", lcabeceraWS[i].PESONETO_EXPOR);
                    cmd.Parameters.AddWithValue("pVOLUMEN_EXPOR", lcabeceraWS[i].VOLUMEN_EXPOR);
                    cmd.Parameters.AddWithValue("pFEC_VENCI", lcabeceraWS[i].FEC_VENCI);
                    cmd.Parameters.AddWithValue("pTXT_SERIE_ANTICIPO", lcabeceraWS[i].TXT_SERIE_ANTICIPO);
                    cmd.Parameters.AddWithValue("pTXT_CORRELATIVO_ANTICIPO", lcabeceraWS[i].TXT_CORRELATIVO_ANTICIPO);
                    cmd.Parameters.AddWithValue("pTXT_COD_CPE_ANTICIPO", lcabeceraWS[i].TXT_COD_CPE_ANTICIPO);
                    cmd.Parameters.AddWithValue("pMNT_TOT_DETRAC", lcabeceraWS[i].MNT_TOT_DETRAC);
                    cmd.Parameters.AddWithValue("pPERCENT_DETRAC", lcabeceraWS[i].PERCENT_DETRAC);
                    cmd.Parameters.AddWithValue("pDESCRIP_DETRAC", lcabeceraWS[i].DESCRIP_DETRAC);
                    cmd.Parameters.AddWithValue("pNUM_CTA_BN", lcabeceraWS[i].NUM_CTA_BN);
                    cmd.Parameters.AddWithValue("pTIP_DETRAC", lcabeceraWS[i].TIP_DETRAC);
                    cmd.Parameters.AddWithValue("pINFOS_DETRAC", lcabeceraWS[i].INFOS_DETRAC);
                    cmd.Parameters.AddWithValue("pESTAD_ITEM", lcabeceraWS[i].ESTAD_ITEM);
                    // Output parameter through which the procedure returns the new header number.
                    // The empty string is only the initial value and is replaced after execution.
                    cmd.Parameters.AddWithValue("pNumcpe", "").Direction = ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                    // The generated number is stored on the caller's object, so the caller can
                    // read it after the call. If a later header or detail fails, objects already
                    // updated keep numbers whose rows were rolled back. A DBNull or non-numeric
                    // output makes Convert.ToInt32 throw, which rolls back the batch.
                    lcabeceraWS[i].NUM_CPE = Convert.ToInt32(cmd.Parameters["pNumcpe"].Value);
                    // The same command is reused for every header, so its parameters must be
                    // cleared. Otherwise the next pass would add a second set with the same names.
                    cmd.Parameters.Clear();

                    // Every detail is scanned for every header, so there are headers × details
                    // comparisons. For example, 3 headers and 10 details give 30 checks. Details
                    // with no matching header are never inserted, and two headers sharing a key
                    // would each receive the same details.
                    for (int j = 0; j < ldetallesWS.Count; j++)
                    {
                        // Clearing at the top of every pass, including passes that don't match,
                        // ensures each detail execution starts with only its own parameters.
                        cmddet.Parameters.Clear();
                        // Details are linked by the intermediate key, not by the generated number,
                        // because that number exists only after the header insert above.
                        if (lcabeceraWS[i].FK_NUM_CPE == ldetallesWS[j].FKNUM_CPE)
                        {

                            cmddet.Parameters.AddWithValue("pNUM_LIN_ITEM", ldetallesWS[j].NUM_LIN_ITEM);
                            cmddet.Parameters.AddWithValue("pCOD_UNID_ITEM", ldetallesWS[j].COD_UNID_ITEM);
                            cmddet.Parameters.AddWithValue("pCANT_UNID_ITEM", ldetallesWS[j].CANT_UNID_ITEM);
                            cmddet.Parameters.AddWithValue("pVAL_VTA_ITEM", ldetallesWS[j].VAL_VTA_ITEM);
                            cmddet.Parameters.AddWithValue("pCOD_TIP_AFECT_IGV_ITEM", ldetallesWS[j].COD_TIP_AFECT_IGV_ITEM);
                            cmddet.Parameters.AddWithValue("pPRC_VTA_UNIT_ITEM", ldetallesWS[j].PRC_VTA_UNIT_ITEM);
                            cmddet.Parameters.AddWithValue("pMNT_DSCTO_ITEM", ldetallesWS[j].MNT_DSCTO_ITEM);
                            cmddet.Parameters.AddWithValue("pMNT_IGV_ITEM", ldetallesWS[j].MNT_IGV_ITEM);
                            cmddet.Parameters.AddWithValue("pTXT_DESCR_ITEM", ldetallesWS[j].TXT_DESC_ITEM);
                            cmddet.Parameters.AddWithValue("pCOD_ITEM", ldetallesWS[j].COD_ITEM);
                            cmddet.Parameters.AddWithValue("pVAL_UNIT_ITEM", ldetallesWS[j].VAL_UNIT_ITEM);
                            cmddet.Parameters.AddWithValue("pCOD_TIP_SIST_ISC", ldetallesWS[j].COD_TIP_SIST_ISC);
                            // The ISC amount parameter is filled from MNT_IGV_ISC.
                            cmddet.Parameters.AddWithValue("pMNT_ISC_ITEM", ldetallesWS[j].MNT_IGV_ISC);
                            // Carries the number generated for the current header, which links the
                            // detail row to the header row just inserted in this transaction.
                            cmddet.Parameters.AddWithValue("pNUM_CPE", lcabeceraWS[i].NUM_CPE);
                            // The intermediate key is also stored on the detail, alongside the
                            // generated number.
                            cmddet.Parameters.AddWithValue("pFK_CPE_INTERMEDIA", ldetallesWS[j].FKNUM_CPE);
                            cmddet.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", ldetallesWS[j].COD_CLIENTE_EMIS);
                            cmddet.Parameters.AddWithValue("pPORCENTAJE_ISC", ldetallesWS[j].PORCENTAJE_ISC);
                            cmddet.Parameters.AddWithValue("pDATO_EXTRA_1", ldetallesWS[j].DATO_EXTRA_1);
                            cmddet.Parameters.AddWithValue("pDATO_EXTRA_2", ldetallesWS[j].DATO_EXTRA_2);
                            // The line total sent to the procedure is the detail's SUBTOTAL field.
                            cmddet.Parameters.AddWithValue("pIMPORTE_TOTAL_ITEM", ldetallesWS[j].SUBTOTAL);
                            // Each matching detail is inserted with its own call inside the shared
                            // transaction. A failure here abandons the remaining details and
                            // headers and rolls back everything inserted so far.
                            cmddet.ExecuteNonQuery();



                        }
                    }
                }

                // Reached only after every header and every matching detail has executed without
                // an exception, so the batch becomes visible all at once.
                myTrans.Commit();
                respuesta = true;
            }
            catch (Exception ex)
            {
                // Logs the full exception text, including the stack trace, and then the short
                // message.
                Debug("Error General Carga Intermnedia: " + ex.ToString());
                Debug("Error General Carga Intermnedia: " + ex.Message);
                ex.ToString();
                respuesta = false;
                // The rollback is skipped when the failure happened before the transaction began.
                // If Rollback itself throws, that exception leaves the method after the finally
                // block has run.
                if (myTrans != null)
                    myTrans.Rollback(); //cancelamos toda la transacción
            }
            finally
            {
                // Runs after both success and failure, so the connection is closed whether the
                // batch committed or rolled back.
                cn.Close();
            }
            // True means every header and detail is committed. False means none of them remain in
            // the database, though earlier headers in the caller's list may still hold generated
            // numbers.
            return respuesta;
        }


    }
}

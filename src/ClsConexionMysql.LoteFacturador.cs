/*
 * Loads a batch of electronic invoice headers and their child rows into MySQL through stored
 * procedures, and reads a result set from a named stored procedure into a DataTable. The batch
 * method opens one connection and one transaction and binds five reusable commands to them. For
 * each header it inserts the header, reads back the number the procedure generates, and inserts
 * the matching detail, credit-installment, advance and retention rows under that number. Child
 * rows are matched to a header by comparing the header's FK_NUM_CPE_INTERMEDIA with a key field on
 * each child, and each child list is scanned once per header. Any exception rolls back the whole
 * batch, so headers are written all together or not at all.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SEE_PRISATRO_BE;
using System.Configuration;
using MySql.Data;
using MySql.Data.Common;
using MySql.Data.MySqlClient;
using MySql.Data.Types;




namespace VELVIRIO
{
    public partial class ClsConexionMysql
    {
        /// <summary>
        /// Takes headers plus three child lists. The header and detail lists must not be null
        /// because their Count is read directly, while the credit and advance lists may be null.
        /// Returns true only after commit. It also writes into the caller's header objects: it sets
        /// NUM_CPE and may overwrite COD_TIP_FRMPGO and MNTO_CRDT_TTAL. With an empty header list
        /// no procedure runs, an empty transaction is committed, and the result is true.
        /// </summary>
        public bool SP_INSERTARCABECERADETALLE_PORTAL_FACTURADOR(List<SEE_PRISATRO_BE.FAC_CABECERA_INTER> lcabeceraWS, List<SEE_PRISATRO_BE.FAC_DET_CABECERA_INTER> ldetallesWS, List<SEE_PRISATRO_BE.FAC_CREDITO_CUOTA_INTER> lcreditoWS, List<SEE_PRISATRO_BE.FAC_ANTICIPO_INTER> lanticipoWS)
        {
            bool bResult = false;
            // Built before the try block, so a missing "ConexionMysql" setting throws to the
            // caller instead of making the method return false.
            MySql.Data.MySqlClient.MySqlConnection oConn = new MySql.Data.MySqlClient.MySqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConexionMysql"].ToString());
            // Each of the five commands is reused for every row of its kind; their parameter
            // collections are cleared between executions so each call carries only the current
            // row's values.
            MySql.Data.MySqlClient.MySqlCommand oCMDInsertCab = new MySql.Data.MySqlClient.MySqlCommand();
            MySql.Data.MySqlClient.MySqlCommand oCMDInsertDet = new MySql.Data.MySqlClient.MySqlCommand();
            MySql.Data.MySqlClient.MySqlCommand oCMDInsertCre = new MySql.Data.MySqlClient.MySqlCommand();
            MySql.Data.MySqlClient.MySqlCommand oCMDInsertAnt = new MySql.Data.MySqlClient.MySqlCommand();
            MySql.Data.MySqlClient.MySqlCommand oCMDInsertRet = new MySql.Data.MySqlClient.MySqlCommand();
            // The 300-second timeout applies to each single execution, not to the batch as a
            // whole.
            oCMDInsertCab.CommandTimeout = 300;
            oCMDInsertDet.CommandTimeout = 300;
            oCMDInsertCre.CommandTimeout = 300;
            oCMDInsertAnt.CommandTimeout = 300;
            oCMDInsertRet.CommandTimeout = 300;

            // Starts as null so the catch block can tell whether a transaction exists; if Open
            // fails there is nothing to roll back.
            MySql.Data.MySqlClient.MySqlTransaction oTransa = null;

            try
            {
                oConn.Open();
                // All five commands share this transaction, so a failure in any child insert also
                // undoes the headers already inserted in this call.
                oTransa = oConn.BeginTransaction();
                oCMDInsertCab.Transaction = oTransa;
                // Run by name as a stored procedure; every name given to AddWithValue below has to
                // match a parameter the procedure declares.
                oCMDInsertCab.CommandText = "SP_INSERTAR_CABECERA_PORTAL_FACTURADOR";
                oCMDInsertCab.CommandType = CommandType.StoredProcedure;
                oCMDInsertCab.Connection = oConn;

                oCMDInsertDet.Transaction = oTransa;
                oCMDInsertDet.CommandText = "SP_INSERTAR_DET_CABECERA_PORTAL_FACTURADOR";
                oCMDInsertDet.CommandType = CommandType.StoredProcedure;
                oCMDInsertDet.Connection = oConn;

                oCMDInsertCre.Transaction = oTransa;
                oCMDInsertCre.CommandText = "SP_INSERTAR_CREDITO_CUOTA_PORTAL_FACTURADOR";
                oCMDInsertCre.CommandType = CommandType.StoredProcedure;
                oCMDInsertCre.Connection = oConn;

                oCMDInsertAnt.Transaction = oTransa;
                oCMDInsertAnt.CommandText = "SP_INSERTAR_ANTICIPO_PORTAL_FACTURADOR";
                oCMDInsertAnt.CommandType = CommandType.StoredProcedure;
                oCMDInsertAnt.Connection = oConn;


                oCMDInsertRet.Transaction = oTransa;
                oCMDInsertRet.CommandText = "SP_INSERTAR_RETENCION_PORTAL_FACTURADOR";
                oCMDInsertRet.CommandType = CommandType.StoredProcedure;
                oCMDInsertRet.Connection = oConn;


                // Inside each pass the header goes in first, because the detail, credit, advance
                // and retention rows all need the number its procedure returns.
                for (int i = 0; i < lcabeceraWS.Count; i++)
                {
                    // pNUM_CPE is sent the header's intermediate key, not NUM_CPE, which is empty
                    // until the procedure returns a value. The same key is what the child lists
                    // are matched on.
                    oCMDInsertCab.Parameters.AddWithValue("pNUM_CPE", lcabeceraWS[i].FK_NUM_CPE_INTERMEDIA);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_TIP_CPE", lcabeceraWS[i].COD_TIP_CPE);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_MND", lcabeceraWS[i].COD_MND);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_ESTADO_DOC", lcabeceraWS[i].COD_ESTADO_DOC);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_ESTADO_SUNAT", lcabeceraWS[i].COD_ESTD_SUNAT);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", lcabeceraWS[i].COD_CLIENTE_EMIS);
                    oCMDInsertCab.Parameters.AddWithValue("pNUM_RUC_EMIS", lcabeceraWS[i].NUM_RUC_EMIS);
                    oCMDInsertCab.Parameters.AddWithValue("pNOM_RZN_SOC_EMIS", lcabeceraWS[i].NOM_RZN_SOC_EMIS);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_TIP_NIF_EMIS", lcabeceraWS[i].COD_TIP_NIF_EMIS);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_UBI_EMIS", lcabeceraWS[i].COD_UBI_EMIS);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_DMCL_FISC_EMIS", lcabeceraWS[i].TXT_DMCL_FISC_EMIS);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_URB_EMIS", lcabeceraWS[i].TXT_URB_EMIS);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_PROV_EMIS", lcabeceraWS[i].TXT_PROV_EMIS);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_DPTO_EMIS", lcabeceraWS[i].TXT_DPTO_EMIS);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_DISTR_EMIS", lcabeceraWS[i].TXT_DISTR_EMIS);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_SERIE", lcabeceraWS[i].TXT_SERIE);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_CORRELATIVO", lcabeceraWS[i].TXT_CORRELATIVO);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_TIP_ESCENARIO", lcabeceraWS[i].COD_TIP_ESCENARIO);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_PLACA", lcabeceraWS[i].TXT_PLACA);
                    oCMDInsertCab.Parameters.AddWithValue("pNUM_IDEN_RECP", lcabeceraWS[i].NUM_IDEN_RECP);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_TIP_NIF_RECP", lcabeceraWS[i].COD_TIP_NIF_RECP);
                    oCMDInsertCab.Parameters.AddWithValue("pNOM_RZN_SOC_RECP", lcabeceraWS[i].NOM_RZN_SOC_RECP);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_DMCL_FISC_RECEP", lcabeceraWS[i].TXT_DMCL_FISC_RECEP);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_GRAVADAS", lcabeceraWS[i].MNT_TOT_GRAVADAS);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_INAFECTAS", lcabeceraWS[i].MNT_TOT_INAFECTAS);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_EXONERADAS", lcabeceraWS[i].MNT_TOT_EXONERADAS);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_GRATUITAS", lcabeceraWS[i].MNT_TOT_GRATUITAS);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_DESC_GLOBAL", lcabeceraWS[i].MNT_TOT_DESC_GLOBAL);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_IGV", lcabeceraWS[i].MNT_TOT_IGV);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_IGV_ISC", lcabeceraWS[i].MNT_TOT_IGV_ISC);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_ICBPER", lcabeceraWS[i].MNT_TOT_ICBPER);


                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_BASE_IMPONIBLE", lcabeceraWS[i].MNT_TOT_BASE_IMPONIBLE);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_PERCEPCION", lcabeceraWS[i].MNT_TOT_PERCEPCION);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_A_PERCIBIR", lcabeceraWS[i].MNT_TOT_A_PERCIBIR);


                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT", lcabeceraWS[i].MNT_TOT);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_DESCR_MOTIVO_BAJA", lcabeceraWS[i].TXT_DESCR_MOTIVO_BAJA);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_TIP_NC_ND_REF", lcabeceraWS[i].COD_TIP_NC_ND_REF);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_CORRELATIVO_CPE_REF", lcabeceraWS[i].TXT_CORRELATIVO_CPE_REF);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_SERIE_REF", lcabeceraWS[i].TXT_SERIE_REF);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_CPE_REF", lcabeceraWS[i].COD_CPE_REF);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_SUSTENTO", lcabeceraWS[i].TXT_SUSTENTO);
                    oCMDInsertCab.Parameters.AddWithValue("pFEC_EMIS", lcabeceraWS[i].FEC_EMIS);
                    oCMDInsertCab.Parameters.AddWithValue("pFEC_VENCI", lcabeceraWS[i].FEC_VENCI);
                    oCMDInsertCab.Parameters.AddWithValue("pFEC_RECP_DOC1", lcabeceraWS[i].FEC_RECP_DOC1);
                    oCMDInsertCab.Parameters.AddWithValue("pFLAG_NUM_INT", lcabeceraWS[i].FLAG_NUM_INT);
                    oCMDInsertCab.Parameters.AddWithValue("pFLAG_ENVIO_BOLETAS", lcabeceraWS[i].FLAG_ENVIO_BOLETAS);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_IDEN_CB", lcabeceraWS[i].COD_IDEN_CB);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_IDEN_RD", lcabeceraWS[i].COD_IDEN_RD);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_IDEN_COM_BAJA", lcabeceraWS[i].COD_IDEN_COM_BAJA);
                    oCMDInsertCab.Parameters.AddWithValue("pFEC_GENER_BAJA", lcabeceraWS[i].FEC_GENER_BAJA);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_CORREO_ADQUIRIENTE", lcabeceraWS[i].TXT_CORREO_ADQUIRIENTE);
                    oCMDInsertCab.Parameters.AddWithValue("pFLAG_CORREO", lcabeceraWS[i].FLAG_CORREO);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_RESP", lcabeceraWS[i].TXT_RESP);
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_OPERACION", lcabeceraWS[i].COD_OPERACION);
                    oCMDInsertCab.Parameters.AddWithValue("pPORCENTAJE_DSCTO", lcabeceraWS[i].PORCENTAJE_DSCTO);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_ANTICIPO", lcabeceraWS[i].MNT_ANTICIPO);
                    oCMDInsertCab.Parameters.AddWithValue("pMNT_OTROS_CARGOS", lcabeceraWS[i].MNT_OTROS_CARGOS);
                    oCMDInsertCab.Parameters.AddWithValue("pTIPO_PERCEPCION", lcabeceraWS[i].TIPO_PERCEPCION);
                    oCMDInsertCab.Parameters.AddWithValue("pPORCENTAJE_PERCEPCION", lcabeceraWS[i].PORCENTAJE_PERCEPCION);
                    oCMDInsertCab.Parameters.AddWithValue("pTIPO_CAMBIO", lcabeceraWS[i].TIPO_CAMBIO);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_CONDICION_PAGO", lcabeceraWS[i].TXT_CONDICION_PAGO);
                    oCMDInsertCab.Parameters.AddWithValue("pFLAG_PAGADO", lcabeceraWS[i].FLAG_PAGADO);
                    oCMDInsertCab.Parameters.AddWithValue("pTXT_OBSERV", lcabeceraWS[i].OBSERVACIONES);
                    oCMDInsertCab.Parameters.AddWithValue("pFLAG_ENVIO_AUTOMATICO", lcabeceraWS[i].FLAG_ENVIO_AUTOMATICO);



                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_COD_UBIG", lcabeceraWS[i].GUIA_TXT_COD_UBIG);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_DMCL_FISC", lcabeceraWS[i].GUIA_TXT_DMCL_FISC);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_URB", lcabeceraWS[i].GUIA_TXT_URB);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_PROV", lcabeceraWS[i].GUIA_TXT_PROV);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_DPTO", lcabeceraWS[i].GUIA_TXT_DPTO);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_DISTR", lcabeceraWS[i].GUIA_TXT_DISTR);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_PAIS", lcabeceraWS[i].GUIA_TXT_PAIS);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_COD_UBIG_LLEGDA", lcabeceraWS[i].GUIA_COD_UBIG_LLEGDA);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_DMCL_FISC_LLEGDA", lcabeceraWS[i].GUIA_TXT_DMCL_FISC_LLEGDA);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_URB_LLEGDA", lcabeceraWS[i].GUIA_TXT_URB_LLEGDA);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_PROV_LLEGDA", lcabeceraWS[i].GUIA_TXT_PROV_LLEGDA);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_DPTO_LLEGDA", lcabeceraWS[i].GUIA_TXT_DPTO_LLEGDA);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_DISTR_LLEGDA", lcabeceraWS[i].GUIA_TXT_DISTR_LLEGDA);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_PAIS_LLEGDA", lcabeceraWS[i].GUIA_TXT_PAIS_LLEGDA);



                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_PLACA_AUTO_TRNSP", lcabeceraWS[i].GUIA_TXT_PLACA_AUTO_TRNSP);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_CERT_AUTO_TRNSP", lcabeceraWS[i].GUIA_TXT_CERT_AUTO_TRNSP);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_MARCA_AUTO_TRNSP", lcabeceraWS[i].GUIA_TXT_MARCA_AUTO_TRNSP);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_LIC_COND_TRNSP", lcabeceraWS[i].GUIA_TXT_LIC_COND_TRNSP);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_RUC_TRNSP", lcabeceraWS[i].GUIA_TXT_RUC_TRNSP);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_COD_OTR_TRNSP", lcabeceraWS[i].GUIA_TXT_COD_OTR_TRNSP);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_RZN_SCL_TRNSP", lcabeceraWS[i].GUIA_TXT_RZN_SCL_TRNSP);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_TXT_COD_MOD_TRNSP", lcabeceraWS[i].GUIA_TXT_COD_MOD_TRNSP);

                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_MNT_TOTAL_BRUTO", lcabeceraWS[i].GUIA_MNT_TOTAL_BRUTO);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_COD_UNID_MED", lcabeceraWS[i].GUIA_COD_UNID_MED);
                    oCMDInsertCab.Parameters.AddWithValue("pORDEN_COMPRA", lcabeceraWS[i].ORDEN_COMPRA);
                    oCMDInsertCab.Parameters.AddWithValue("pGUIA_REMISION", lcabeceraWS[i].GUIA_REMISION);
                    oCMDInsertCab.Parameters.AddWithValue("pMARCA_EXPOR", lcabeceraWS[i].MARCA_EXPOR);
                    oCMDInsertCab.Parameters.AddWithValue("pORIGEN_EXPOR", lcabeceraWS[i].ORIGEN_EXPOR);
                    oCMDInsertCab.Parameters.AddWithValue("pDESPACHO_EXPOR", lcabeceraWS[i].DESPACHO_EXPOR);
                    oCMDInsertCab.Parameters.AddWithValue("pSOLDTO_EXPOR", lcabeceraWS[i].SOLDTO_EXPOR);
                    oCMDInsertCab.Parameters.AddWithValue("pSHIITO_EXPOR", lcabeceraWS[i].SHIITO_EXPOR);
                    oCMDInsertCab.Parameters.AddWithValue("pNUMEROCAJAS_EXPOR", lcabeceraWS[i].NUMEROCAJAS_EXPOR);
                    oCMDInsertCab.Parameters.AddWithValue("pPESOBRUTO_EXPOR", lcabeceraWS[i].PESOBRUTO_EXPOR);
                    oCMDInsertCab.Parameters.AddWithValue("pPESONETO_EXPOR", lcabeceraWS[i].PESONETO_EXPOR);
                    oCMDInsertCab.Parameters.AddWithValue("pVOLUMEN_EXPOR", lcabeceraWS[i].VOLUMEN_EXPOR);

                    oCMDInsertCab.Parameters.AddWithValue("pMNT_TOT_DETRAC", lcabeceraWS[i].MNT_TOT_DETRAC);
                    oCMDInsertCab.Parameters.AddWithValue("pPERCENT_DETRAC", lcabeceraWS[i].PERCENT_DETRAC);
                    oCMDInsertCab.Parameters.AddWithValue("pDESCRIP_DETRAC", lcabeceraWS[i].DESCRIP_DETRAC);
                    oCMDInsertCab.Parameters.AddWithValue("pNUM_CTA_BN", lcabeceraWS[i].NUM_CTA_BN);
                    oCMDInsertCab.Parameters.AddWithValue("pTIP_DETRAC", lcabeceraWS[i].TIP_DETRAC);
                    oCMDInsertCab.Parameters.AddWithValue("pINFOS_DETRAC", lcabeceraWS[i].INFOS_DETRAC);

                    oCMDInsertCab.Parameters.AddWithValue("pESTAD_ITEM", lcabeceraWS[i].ESTAD_ITEM);
                    // A null or empty payment type defaults to "1" and forces the credit total to
                    // "0.00". For example, a header with COD_TIP_FRMPGO "" and MNTO_CRDT_TTAL
                    // "500.00" is sent as "1" and "0.00". The change stays on the caller's object.
                    if ((lcabeceraWS[i].COD_TIP_FRMPGO == null) || (lcabeceraWS[i].COD_TIP_FRMPGO == ""))
                    {
                        lcabeceraWS[i].COD_TIP_FRMPGO = "1";
                        lcabeceraWS[i].MNTO_CRDT_TTAL = "0.00";
                    }
                    oCMDInsertCab.Parameters.AddWithValue("pCOD_TIP_FRMPGO", lcabeceraWS[i].COD_TIP_FRMPGO);
                    oCMDInsertCab.Parameters.AddWithValue("pMNTO_CRDT_TTAL", lcabeceraWS[i].MNTO_CRDT_TTAL);


                    oCMDInsertCab.Parameters.AddWithValue("pESTADO_ENTREGA_PEDIDO", lcabeceraWS[i].ESTADO_ENTREGA_PEDIDO);
                    oCMDInsertCab.Parameters.AddWithValue("pFECHA_ENTREGA_PEDIDO", lcabeceraWS[i].FECHA_ENTREGA_PEDIDO);
                    oCMDInsertCab.Parameters.AddWithValue("pNUMERO_PEDIDO", lcabeceraWS[i].NUMERO_PEDIDO);
                    oCMDInsertCab.Parameters.AddWithValue("pTRANSPORTISTA_PEDIDO", lcabeceraWS[i].TRANSPORTISTA_PEDIDO);


                    // Output parameter. The empty string is only its initial value; after
                    // ExecuteNonQuery its Value holds what the procedure assigned.
                    oCMDInsertCab.Parameters.AddWithValue("pNumcpe", "").Direction = ParameterDirection.Output;
                    oCMDInsertCab.ExecuteNonQuery();
                    // The returned value goes through int and back to string, so 1234 becomes
                    // "1234". A NULL result makes Convert.ToInt32 throw, and that rolls back the
                    // whole batch.
                    lcabeceraWS[i].NUM_CPE = Convert.ToInt32(oCMDInsertCab.Parameters["pNumcpe"].Value).ToString();
                    // Cleared before the next header; otherwise the next round of AddWithValue
                    // calls would repeat names already in the collection.
                    oCMDInsertCab.Parameters.Clear();
                    


                    // Keeps the generated number for the credit and advance inserts. The detail
                    // and retention inserts read the same value from NUM_CPE.
                    string pkINTERMEDIA = lcabeceraWS[i].NUM_CPE;
                    
                    // Scans the full detail list for every header, so 3 headers and 30 details
                    // make 90 comparisons. A detail whose FKINTERMEDIA matches no header is never
                    // inserted.
                    for (int j = 0; j < ldetallesWS.Count; j++)
                    {
                        // Cleared on every pass, including non-matching ones, so a matching detail
                        // always starts from an empty collection.
                        oCMDInsertDet.Parameters.Clear();

                        if (lcabeceraWS[i].FK_NUM_CPE_INTERMEDIA == ldetallesWS[j].FKINTERMEDIA)
                        {
                            oCMDInsertDet.Parameters.AddWithValue("pNUM_LIN_ITEM", ldetallesWS[j].NUM_LIN_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pCOD_UNID_ITEM", ldetallesWS[j].COD_UNID_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pCANT_UNID_ITEM", ldetallesWS[j].CANT_UNID_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pVAL_VTA_ITEM", ldetallesWS[j].VAL_VTA_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pCOD_TIP_AFECT_IGV_ITEM", ldetallesWS[j].COD_TIP_AFECT_IGV_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pPRC_VTA_UNIT_ITEM", ldetallesWS[j].PRC_VTA_UNIT_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pMNT_DSCTO_ITEM", ldetallesWS[j].MNT_DSCTO_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pMNT_IGV_ITEM", ldetallesWS[j].MNT_IGV_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pTXT_DESCR_ITEM", ldetallesWS[j].TXT_DESCR_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pCOD_ITEM", ldetallesWS[j].COD_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pVAL_UNIT_ITEM", ldetallesWS[j].VAL_UNIT_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pCOD_TIP_SIST_ISC", ldetallesWS[j].COD_TIP_SIST_ISC);
                            oCMDInsertDet.Parameters.AddWithValue("pMNT_ISC_ITEM", ldetallesWS[j].MNT_ISC_ITEM);
                            // The detail row gets the generated number here, and
                            // pFK_CPE_INTERMEDIA keeps the intermediate key, so the stored row
                            // carries both.
                            oCMDInsertDet.Parameters.AddWithValue("pNUM_CPE", lcabeceraWS[i].NUM_CPE);
                            oCMDInsertDet.Parameters.AddWithValue("pFK_CPE_INTERMEDIA", ldetallesWS[j].FKINTERMEDIA);
                            oCMDInsertDet.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", ldetallesWS[j].COD_CLIENTE_EMIS);
                            oCMDInsertDet.Parameters.AddWithValue("pPORCENTAJE_ISC", ldetallesWS[j].PORCENTAJE_ISC);

                            oCMDInsertDet.Parameters.AddWithValue("pVAL_UNIT_ICBPER", ldetallesWS[j].VAL_UNIT_ICBPER);
                            oCMDInsertDet.Parameters.AddWithValue("pCANT_ICBPER_ITEM", ldetallesWS[j].CANT_ICBPER_ITEM);
                            oCMDInsertDet.Parameters.AddWithValue("pMNT_ICBPER_ITEM", ldetallesWS[j].MNT_ICBPER_ITEM);

                            oCMDInsertDet.Parameters.AddWithValue("pDATO_EXTRA_1", ldetallesWS[j].DATO_EXTRA_1);
                            oCMDInsertDet.Parameters.AddWithValue("pDATO_EXTRA_2", ldetallesWS[j].DATO_EXTRA_2);
                            oCMDInsertDet.Parameters.AddWithValue("pIMPORTE_TOTAL_ITEM", ldetallesWS[j].IMPORTE_TOTAL_ITEM);

                            oCMDInsertDet.ExecuteNonQuery();
                        }
                    }
                    // A null credit list skips this step; an empty list simply does not loop.
                    if (lcreditoWS != null)
                    {
                        for (int k = 0; k < lcreditoWS.Count; k++)
                        {
                            // Credit rows are matched through their own NUM_CPE field. In these
                            // child objects that field is compared against the header's
                            // intermediate key, not the generated number.
                            if (lcabeceraWS[i].FK_NUM_CPE_INTERMEDIA == lcreditoWS[k].NUM_CPE)
                            {
                                oCMDInsertCre.Parameters.Clear();
                                oCMDInsertCre.Parameters.AddWithValue("pNUM_CPE", pkINTERMEDIA);
                                oCMDInsertCre.Parameters.AddWithValue("pNUM_CUOTA", lcreditoWS[k].NUM_CUOTA);
                                oCMDInsertCre.Parameters.AddWithValue("pMNT_CRDT_CTA", lcreditoWS[k].MNTO_CRDT_CTA);
                                // The installment date is parsed by Convert.ToDateTime under the
                                // current thread culture and then formatted as yyyy-MM-dd. A value
                                // that does not parse throws and rolls back the batch.
                                oCMDInsertCre.Parameters.AddWithValue("pFCHA_CTA", Convert.ToDateTime(lcreditoWS[k].FCH_CTA).ToString("yyyy-MM-dd"));

                                oCMDInsertCre.ExecuteNonQuery();
                            }
                        }
                    }

                    // Same pattern as the credit step: a null list is skipped, and rows are
                    // matched through their num_cpe field against the intermediate key.
                    if (lanticipoWS != null)
                    {
                        for (int a = 0; a < lanticipoWS.Count; a++)
                        {
                            if (lcabeceraWS[i].FK_NUM_CPE_INTERMEDIA == lanticipoWS[a].num_cpe)
                            {
                                oCMDInsertAnt.Parameters.Clear();

                                oCMDInsertAnt.Parameters.AddWithValue("pSERIE", lanticipoWS[a].Txt_serie_anticipo);
                                oCMDInsertAnt.Parameters.AddWithValue("pCORRELATIVO", lanticipoWS[a].Txt_correlativo_anticipo);
                                oCMDInsertAnt.Parameters.AddWithValue("pCODAFECIGV", lanticipoWS[a].Cod_afectacion_igv);
                                oCMDInsertAnt.Parameters.AddWithValue("pMONTO", lanticipoWS[a].Mnt_anticipo);
                                oCMDInsertAnt.Parameters.AddWithValue("pCODRELATRI", lanticipoWS[a].Txt_cod_cpe_anticipo);
                                // The advance is stored under the generated number, not the
                                // intermediate key used to match it.
                                oCMDInsertAnt.Parameters.AddWithValue("pNUMCPE", pkINTERMEDIA);

                                oCMDInsertAnt.ExecuteNonQuery();
                            }
                        }
                    }



                    // A retention row is written only when RETENCION_CODIGO differs from "0". At
                    // most one retention row goes in per header, and its values come from the
                    // header itself rather than from a child list.
                    if (lcabeceraWS[i].RETENCION_CODIGO != "0")
                    {
                        oCMDInsertRet.Parameters.Clear();
                        // The inner catch rethrows unchanged, so a retention failure reaches the
                        // outer catch and rolls back everything.
                        try
                        {
                            oCMDInsertRet.Parameters.AddWithValue("pRETENCION_CODIGO", lcabeceraWS[i].RETENCION_CODIGO);
                            oCMDInsertRet.Parameters.AddWithValue("pRETENCION_FACTOR", lcabeceraWS[i].RETENCION_FACTOR);
                            oCMDInsertRet.Parameters.AddWithValue("pRETENCION_BASE", lcabeceraWS[i].RETENCION_BASE);
                            oCMDInsertRet.Parameters.AddWithValue("pRETENCION_MONTO", lcabeceraWS[i].RETENCION_MONTO);
                            oCMDInsertRet.Parameters.AddWithValue("pNUM_CPE", lcabeceraWS[i].NUM_CPE);
                            oCMDInsertRet.ExecuteNonQuery();
                        }
                        catch (Exception) { throw; }
                    }
                }

                // Reached only after every header and child row succeeded; a failure on the last
                // header still undoes the first.
                oTransa.Commit();
                bResult = true;
            }
            catch (Exception ex)
            {
                // Both the full exception text and its message are passed to Debug before
                // rollback. The exception is not rethrown, so callers see only the false result.
                Debug("Error General Carga Facturador: " + ex.ToString());
                Debug("Error General Carga Facturador: " + ex.Message);
                ex.ToString();
                bResult = false;
                // Still null when Open or BeginTransaction threw.
                if (oTransa != null)
                {
                    // Undoes every header and child row inserted by this call, including any
                    // NUM_CPE values already written into the caller's objects' database rows; the
                    // in-memory NUM_CPE values set earlier stay on the objects.
                    oTransa.Rollback();
                }
            }
            finally
            {
                // Runs on both success and failure, so the connection is closed whichever way the
                // try block ends.
                oConn.Close();
            }

            return bResult;
        }
        /// <summary>
        /// Runs the stored procedure named by pNombreSP with no parameters and returns its rows
        /// through oDT. Returns true on success and false on a MySqlException. Other exception
        /// types, and a missing connection setting read outside the try, propagate to the caller.
        /// </summary>
        public bool SP_CONSULTA_CLIENTES_UBL_2_1(ref DataTable oDT, string pNombreSP)
        {
            bool bResult = false;

            // Read outside the try block, so a missing "ConexionMysql" setting throws to the
            // caller.
            String conexion = ConfigurationManager.AppSettings["ConexionMysql"].ToString();
            MySql.Data.MySqlClient.MySqlCommand Cmd = new MySql.Data.MySqlClient.MySqlCommand();
            // 100 seconds for this single execution.
            Cmd.CommandTimeout = 100;
            MySql.Data.MySqlClient.MySqlDataReader oResult = null;
            MySql.Data.MySqlClient.MySqlConnection oConexion = new MySql.Data.MySqlClient.MySqlConnection();

            // Replaced before the try block, so after a failure the caller's variable no longer
            // refers to the table it passed in.
            oDT = new DataTable();

            try
            {
                //      INICIO :    CONFIGURANDO ENVIO
                //-----------------------------------------------------
                oConexion.ConnectionString = conexion;
                oConexion.Open();

                String pSqlSpName = pNombreSP;

                // If the connection reports Closed, the method returns false without running the
                // procedure, leaving oDT as the new empty table.
                if (oConexion.State == ConnectionState.Closed)
                {
                    return bResult;
                }

                // The name is used exactly as given; with CommandType.StoredProcedure the provider
                // calls it as a procedure rather than running it as SQL text.
                Cmd.CommandText = pSqlSpName;
                Cmd.CommandType = CommandType.StoredProcedure;
                Cmd.Connection = oConexion;

                // Executed with no parameters, so the procedure must not require any.
                oResult = Cmd.ExecuteReader();

                // Fills oDT with the columns and rows of the reader's first result set.
                oDT.Load(oResult);

                // Cleanup is done inline here and again in the catch, since there is no finally
                // block; each exit path releases its own objects.
                oConexion.Close(); oConexion.Dispose(); Cmd.Dispose();
                oConexion = null; Cmd = null;
                bResult = true;
            }
            catch (MySql.Data.MySqlClient.MySqlException)
            {
                // On a database error the connection, command and any reader are disposed and
                // false is returned. oDT keeps whatever it held at the moment of the error, which
                // is empty if the error came before Load.
                oConexion.Close(); oConexion.Dispose(); Cmd.Dispose();
                if (oResult != null) { oResult.Dispose(); }
                oConexion = null; Cmd = null; oResult = null;
                bResult = false;
            }
            return bResult;
        }

    }

}

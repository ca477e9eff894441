/*
 * Loads a batch of electronic document headers and their child rows into MySQL through stored
 * procedures, all inside one transaction. Each header is inserted first, and the procedure returns
 * its new number through the output parameter pNumcpe. The code then scans the detail, credit
 * instalment and advance lists for rows whose batch key equals the header's FK_NUM_CPE and inserts
 * them under that new number. A retention row comes from the header's own fields when its code is
 * not "0". Everything is committed once at the end; any exception logs, rolls back the whole batch
 * and returns false.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;
using SEE_PRISATRO_BE;

namespace VELVIRIO
{
    public partial class ClsConexionMysql
    {

        /// <summary>
        /// Returns true only after every header and all its child rows have been inserted and
        /// committed. The headers and details must be non-null: a null list throws inside the try
        /// and comes back as false with a rollback. The credit and advance lists may be null, and
        /// those steps are then skipped. As a side effect, each header's NUM_CPE is overwritten
        /// with the number the database assigned. The header objects keep those values even if a
        /// later failure rolls the transaction back.
        /// </summary>
        public bool SP_INSERTARCABECERA_PORTAL_INTERMEDIA_UBL_2_1(List<WS_FAC_CABECERA_INTER_BE> lcabeceraWS, List<WS_FAC_DET_CABECERA_INTER_BE> ldetallesWS, List<WS_FAC_CREDITO_CUOTA_INTER_BE> lcreditocuotas, List<WS_FAC_ANTICIPO_INTER_BE> lAnticipoWS)
        {
            // Stays false on every path except the one that reaches Commit.
            bool insertado = false;

            // The connection string is read from the ConexionMysql app setting. This happens
            // before the try, so if the key is missing, ToString on null throws straight to the
            // caller instead of returning false.
            MySql.Data.MySqlClient.MySqlConnection myMsConexion = new MySqlConnection(ConfigurationManager.AppSettings["ConexionMysql"].ToString());
            // One command per stored procedure, each reused for every row of its kind. That is why
            // each one has its parameters cleared before it is refilled.
            MySqlCommand myMsComando_CABECERA = new MySqlCommand();

            MySqlCommand myMsComando_DETALLES = new MySqlCommand();
            MySqlCommand myMsComando_CREDITO_CUOTAS = new MySqlCommand();
            MySqlCommand myMsComando_RETENCIONES = new MySqlCommand();
            MySqlCommand myMsComando_ANTICIPO = new MySqlCommand();


            // Gives each execution up to 300 seconds rather than the provider default. This
            // matters for large batches, since every row is a separate round trip.
            myMsComando_RETENCIONES.CommandTimeout = 300;
            myMsComando_CABECERA.CommandTimeout = 300;
            myMsComando_DETALLES.CommandTimeout = 300;
            myMsComando_CREDITO_CUOTAS.CommandTimeout = 300;
            myMsComando_ANTICIPO.CommandTimeout = 300;
            // Stays null until BeginTransaction succeeds. The catch block tests for null, so a
            // failure in Open does not attempt a rollback on a transaction that never existed.
            MySqlTransaction myMsTransaccion = null;

            Debug("dentro de SP_INSERTAR_CABECERA_PORTAL_INTERMEDIA_2_1 ");

            try
            {

                // The connection must be open before BeginTransaction can be called. Every command
                // below is bound to this one transaction so that all inserts commit or roll back
                // together.
                myMsConexion.Open();
                myMsTransaccion = myMsConexion.BeginTransaction();
                myMsComando_CABECERA.Transaction = myMsTransaccion;
                myMsComando_CABECERA.CommandText = "SP_INSERTAR_CABECERA_PORTAL_INTERMEDIA_2_1";
                myMsComando_CABECERA.CommandType = CommandType.StoredProcedure;

                myMsComando_CABECERA.Connection = myMsConexion;

                // Details use the same connection and transaction as the header. This keeps their
                // inserts in the same unit of work.
                myMsComando_DETALLES.Transaction = myMsTransaccion;
                myMsComando_DETALLES.CommandText = "SP_INSERTAR_DET_CABECERA_PORTAL_INTERMEDIA_2_1";

                myMsComando_DETALLES.CommandType = CommandType.StoredProcedure;

                myMsComando_DETALLES.Connection = myMsConexion;

                // The credit command is set up only when the list exists. The same null test
                // guards its use inside the loop, so it never runs unconfigured.
                if (lcreditocuotas != null)
                {
                    myMsComando_CREDITO_CUOTAS.Transaction = myMsTransaccion;
                    myMsComando_CREDITO_CUOTAS.CommandText = "SP_INSERTAR_CREDITO_CUOTA_PORTAL_INTERMEDIA_2_1";
                    myMsComando_CREDITO_CUOTAS.CommandType = CommandType.StoredProcedure;
                    myMsComando_CREDITO_CUOTAS.Connection = myMsConexion;
                }

                // Same pattern as the credit command: set up here and executed below only when the
                // advance list is non-null.
                if (lAnticipoWS != null)
                {
                    myMsComando_ANTICIPO.Transaction = myMsTransaccion;
                    myMsComando_ANTICIPO.CommandText = "SP_INSERTAR_ANTICIPO_PORTAL_INTERMEDIA_2_1";
                    myMsComando_ANTICIPO.CommandType = CommandType.StoredProcedure;
                    myMsComando_ANTICIPO.Connection = myMsConexion;
                }

                // Configured unconditionally, because whether a retention row is needed is decided
                // per header inside the loop.
                myMsComando_RETENCIONES.Transaction = myMsTransaccion;
                myMsComando_RETENCIONES.CommandText = "SP_INSERTAR_RETENCIONES_PORTAL_INTERMEDIA_2_1";
                myMsComando_RETENCIONES.CommandType = CommandType.StoredProcedure;
                myMsComando_RETENCIONES.Connection = myMsConexion;

                // Order inside each pass matters. The header runs first because every child insert
                // needs the NUM_CPE that the header procedure returns. An empty header list
                // commits an empty transaction and returns true.
                for (int i = 0; i < lcabeceraWS.Count; i++)
                {
                    // FK_NUM_CPE is the batch-side key. It is stored with the header and is also
                    // what the child lists are matched against below.
                    myMsComando_CABECERA.Parameters.AddWithValue("pNUM_CPE_INTERMEDIA", lcabeceraWS[i].FK_NUM_CPE);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_TIP_CPE", lcabeceraWS[i].COD_TIP_CPE);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_MND", lcabeceraWS[i].COD_MND);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_ESTADO_DOC", lcabeceraWS[i].EST_PROCESO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_ESTADO_SUNAT", lcabeceraWS[i].COD_ESTD_SUNAT);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", lcabeceraWS[i].COD_CLIENTE_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pNUM_RUC_EMIS", lcabeceraWS[i].NUM_RUC_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pNOM_RZN_SOC_EMIS", lcabeceraWS[i].NOM_RZN_SOC_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_TIP_NIF_EMIS", lcabeceraWS[i].COD_TIP_NIF_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_LOC_EMIS", lcabeceraWS[i].COD_LOC_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_UBI_EMIS", lcabeceraWS[i].COD_UBI_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_DMCL_FISC_EMIS", lcabeceraWS[i].TXT_DMCL_FISC_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_URB_EMIS", lcabeceraWS[i].TXT_URB_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_PROV_EMIS", lcabeceraWS[i].TXT_PROV_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_DPTO_EMIS", lcabeceraWS[i].TXT_DPTO_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_DISTR_EMIS", lcabeceraWS[i].TXT_DISTR_EMIS);

                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_SERIE", lcabeceraWS[i].TXT_SERIE);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_CORRELATIVO", lcabeceraWS[i].TXT_CORRELATIVO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_TIP_ESCENARIO", lcabeceraWS[i].COD_TIP_ESCENARIO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_PLACA", lcabeceraWS[i].TXT_PLACA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pNUM_IDEN_RECP", lcabeceraWS[i].NUM_IDEN_RECP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_TIP_NIF_RECP", lcabeceraWS[i].COD_TIP_NIF_RECP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pNOM_RZN_SOC_RECP", lcabeceraWS[i].NOM_RZN_SOC_RECP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_DMCL_FISC_RECEP", lcabeceraWS[i].TXT_DMCL_FISC_RECEP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_GRAVADAS", lcabeceraWS[i].MNT_TOT_GRAVADAS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_INAFECTAS", lcabeceraWS[i].MNT_TOT_INAFECTAS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_EXONERADAS", lcabeceraWS[i].MNT_TOT_EXONERADAS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_GRATUITAS", lcabeceraWS[i].MNT_TOT_GRATUITAS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_DESC_GLOBAL", lcabeceraWS[i].MNT_TOT_DESC_GLOBAL);
                    // Parameter names do not always match property names here: pMNT_TOT_IGV takes
                    // MNT_TOT_TRIB_IGV, and pMNT_TOT_IGV_ISC takes MNT_TOT_TRIB_ISC. The stored
                    // procedure binds by parameter name, so renaming a parameter string breaks the
                    // call even if the property is unchanged.
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_IGV", lcabeceraWS[i].MNT_TOT_TRIB_IGV);


                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_IGV_ISC", lcabeceraWS[i].MNT_TOT_TRIB_ISC);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_ICBPER", lcabeceraWS[i].MNT_TOT_ICBPER);
                    // Another name mismatch: the base amount is sent from MNT_TOT_IMP_PERCEPCION,
                    // and further down pMNT_TOT_A_PERCIBIR is sent from MNT_TOT_MAS_PERCEPCION.
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_BASE_IMPONIBLE", lcabeceraWS[i].MNT_TOT_IMP_PERCEPCION);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_PERCEPCION", lcabeceraWS[i].MNT_TOT_PERCEPCION);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_A_PERCIBIR", lcabeceraWS[i].MNT_TOT_MAS_PERCEPCION);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT", lcabeceraWS[i].MNT_TOT);



                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_DESCR_MOTIVO_BAJA", lcabeceraWS[i].TXT_DESCR_MOTIVO_BAJA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_TIP_NC_ND_REF", lcabeceraWS[i].COD_TIP_NC_ND_REF);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_CORRELATIVO_CPE_REF", lcabeceraWS[i].TXT_CORRELATIVO_CPE_REF);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_SERIE_REF", lcabeceraWS[i].TXT_SERIE_REF);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_CPE_REF", lcabeceraWS[i].COD_CPE_REF);
                    myMsComando_CABECERA.Parameters.AddWithValue("pFEC_EMIS_REF", lcabeceraWS[i].FEC_EMIS_REF);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_SUSTENTO", lcabeceraWS[i].TXT_SUSTENTO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pFEC_EMIS", lcabeceraWS[i].FEC_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pHORA_EMIS", lcabeceraWS[i].HORA_EMIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pFEC_RECP_DOC1", lcabeceraWS[i].FEC_RECP_DOC1);
                    myMsComando_CABECERA.Parameters.AddWithValue("pFLAG_NUM_INT", lcabeceraWS[i].FLAG_NUM_INT);
                    myMsComando_CABECERA.Parameters.AddWithValue("pFLAG_ENVIO_BOLETAS", lcabeceraWS[i].FLAG_ENVIO_BOLETAS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_IDEN_CB", lcabeceraWS[i].COD_IDEN_CB);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_IDEN_RD", lcabeceraWS[i].COD_IDEN_RD);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_IDEN_COM_BAJA", lcabeceraWS[i].COD_IDEN_COM_BAJA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pFEC_GENER_BAJA", lcabeceraWS[i].FEC_GENER_BAJA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_CORREO_ADQUIRIENTE", lcabeceraWS[i].TXT_CORREO_ADQUIRIENTE);
                    myMsComando_CABECERA.Parameters.AddWithValue("pFLAG_CORREO", lcabeceraWS[i].FLAG_CORREO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_RESP", lcabeceraWS[i].TXT_RESP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_OPERACION", lcabeceraWS[i].COD_OPERACION);
                    myMsComando_CABECERA.Parameters.AddWithValue("pPORCENTAJE_DSCTO", lcabeceraWS[i].PORCENTAJE_DSCTO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_ANTICIPO", lcabeceraWS[i].MNT_ANTICIPO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_OTROS_CARGOS", lcabeceraWS[i].MNT_OTROS_CARGOS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTIPO_PERCEPCION", lcabeceraWS[i].TIPO_PERCEPCION);
                    myMsComando_CABECERA.Parameters.AddWithValue("pPORCENTAJE_PERCEPCION", lcabeceraWS[i].PORCENTAJE_PERCEPCION);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTIPO_CAMBIO", lcabeceraWS[i].TIPO_CAMBIO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_CONDICION_PAGO", lcabeceraWS[i].TXT_CONDICION_PAGO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_MODO_PAGO", lcabeceraWS[i].COD_MODO_PAGO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pFLAG_PAGADO", lcabeceraWS[i].FLAG_PAGADO);
                    // OBSERVACIONES feeds pTXT_OBSERV, and on the next line TXT_ENVIO_SUNAT feeds
                    // pFLAG_ENVIO_AUTOMATICO. Keep these pairings if either side is renamed.
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_OBSERV", lcabeceraWS[i].OBSERVACIONES);
                    myMsComando_CABECERA.Parameters.AddWithValue("pFLAG_ENVIO_AUTOMATICO", lcabeceraWS[i].TXT_ENVIO_SUNAT);
                    // The GUIA_ fields carry the origin address, the arrival (LLEGDA) address and
                    // the carrier data. They are sent for every header whatever its document type.
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_COD_UBIG", lcabeceraWS[i].GUIA_TXT_COD_UBIG);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_DMCL_FISC", lcabeceraWS[i].GUIA_TXT_DMCL_FISC);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_URB", lcabeceraWS[i].GUIA_TXT_URB);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_PROV", lcabeceraWS[i].GUIA_TXT_PROV);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_DPTO", lcabeceraWS[i].GUIA_TXT_DPTO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_DISTR", lcabeceraWS[i].GUIA_TXT_DISTR);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_PAIS", lcabeceraWS[i].GUIA_TXT_PAIS);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_COD_UBIG_LLEGDA", lcabeceraWS[i].GUIA_COD_UBIG_LLEGDA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_DMCL_FISC_LLEGDA", lcabeceraWS[i].GUIA_TXT_DMCL_FISC_LLEGDA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_URB_LLEGDA", lcabeceraWS[i].GUIA_TXT_URB_LLEGDA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_PROV_LLEGDA", lcabeceraWS[i].GUIA_TXT_PROV_LLEGDA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_DPTO_LLEGDA", lcabeceraWS[i].GUIA_TXT_DPTO_LLEGDA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_DISTR_LLEGDA", lcabeceraWS[i].GUIA_TXT_DISTR_LLEGDA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_PAIS_LLEGDA", lcabeceraWS[i].GUIA_TXT_PAIS_LLEGDA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_PLACA_AUTO_TRNSP", lcabeceraWS[i].GUIA_TXT_PLACA_AUTO_TRNSP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_CERT_AUTO_TRNSP", lcabeceraWS[i].GUIA_TXT_CERT_AUTO_TRNSP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_MARCA_AUTO_TRNSP", lcabeceraWS[i].GUIA_TXT_MARCA_AUTO_TRNSP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_LIC_COND_TRNSP", lcabeceraWS[i].GUIA_TXT_LIC_COND_TRNSP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_RUC_TRNSP", lcabeceraWS[i].GUIA_TXT_RUC_TRNSP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_COD_OTR_TRNSP", lcabeceraWS[i].GUIA_TXT_COD_OTR_TRNSP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_RZN_SCL_TRNSP", lcabeceraWS[i].GUIA_TXT_RZN_SCL_TRNSP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_TXT_COD_MOD_TRNSP", lcabeceraWS[i].GUIA_TXT_COD_MOD_TRNSP);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_MNT_TOTAL_BRUTO", lcabeceraWS[i].GUIA_MNT_TOTAL_BRUTO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_COD_UNID_MED", lcabeceraWS[i].GUIA_COD_UNID_MED);
                    myMsComando_CABECERA.Parameters.AddWithValue("pORDEN_COMPRA", lcabeceraWS[i].ORDEN_COMPRA);
                    myMsComando_CABECERA.Parameters.AddWithValue("pGUIA_REMISION", lcabeceraWS[i].GUIA_REMISION);
                    myMsComando_CABECERA.Parameters.AddWithValue("pDATO_EXTRA_1", lcabeceraWS[i].DATO_EXTRA_1);
                    myMsComando_CABECERA.Parameters.AddWithValue("pDATO_EXTRA_2", lcabeceraWS[i].DATO_EXTRA_2);
                    myMsComando_CABECERA.Parameters.AddWithValue("pDATO_EXTRA_3", lcabeceraWS[i].DATO_EXTRA_3);
                    myMsComando_CABECERA.Parameters.AddWithValue("pDATO_EXTRA_4", lcabeceraWS[i].DATO_EXTRA_4);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMARCA_EXPOR", lcabeceraWS[i].MARCA_EXPOR);
                    myMsComando_CABECERA.Parameters.AddWithValue("pORIGEN_EXPOR", lcabeceraWS[i].ORIGEN_EXPOR);
                    myMsComando_CABECERA.Parameters.AddWithValue("pDESPACHO_EXPOR", lcabeceraWS[i].DESPACHO_EXPOR);
                    myMsComando_CABECERA.Parameters.AddWithValue("pSOLDTO_EXPOR", lcabeceraWS[i].SOLDTO_EXPOR);
                    myMsComando_CABECERA.Parameters.AddWithValue("pSHIITO_EXPOR", lcabeceraWS[i].SHIITO_EXPOR);
                    myMsComando_CABECERA.Parameters.AddWithValue("pNUMEROCAJAS_EXPOR", lcabeceraWS[i].NUMEROCAJAS_EXPOR);
                    myMsComando_CABECERA.Parameters.AddWithValue("pPESOBRUTO_EXPOR", lcabeceraWS[i].PESOBRUTO_EXPOR);
                    myMsComando_CABECERA.Parameters.AddWithValue("pPESONETO_EXPOR", lcabeceraWS[i].PESONETO_EXPOR);
                    myMsComando_CABECERA.Parameters.AddWithValue("pVOLUMEN_EXPOR", lcabeceraWS[i].VOLUMEN_EXPOR);
                    myMsComando_CABECERA.Parameters.AddWithValue("pFEC_VENCI", lcabeceraWS[i].FEC_VENCI);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_SERIE_ANTICIPO", lcabeceraWS[i].TXT_SERIE_ANTICIPO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_CORRELATIVO_ANTICIPO", lcabeceraWS[i].TXT_CORRELATIVO_ANTICIPO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTXT_COD_CPE_ANTICIPO", lcabeceraWS[i].TXT_COD_CPE_ANTICIPO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNT_TOT_DETRAC", lcabeceraWS[i].MNT_TOT_DETRAC);
                    myMsComando_CABECERA.Parameters.AddWithValue("pPERCENT_DETRAC", lcabeceraWS[i].PERCENT_DETRAC);
                    myMsComando_CABECERA.Parameters.AddWithValue("pDESCRIP_DETRAC", lcabeceraWS[i].DESCRIP_DETRAC);

                    myMsComando_CABECERA.Parameters.AddWithValue("pNUM_CTA_BN", lcabeceraWS[i].NUM_CTA_BN);
                    myMsComando_CABECERA.Parameters.AddWithValue("pTIP_DETRAC", lcabeceraWS[i].TIP_DETRAC);
                    myMsComando_CABECERA.Parameters.AddWithValue("pINFOS_DETRAC", lcabeceraWS[i].INFOS_DETRAC);
                    myMsComando_CABECERA.Parameters.AddWithValue("pESTAD_ITEM", lcabeceraWS[i].ESTAD_ITEM);
                    // Declared as an output parameter. Whatever the procedure writes into it is
                    // read back after execution as the header's new number.
                    myMsComando_CABECERA.Parameters.AddWithValue("pNumcpe", "").Direction = ParameterDirection.Output;
                    myMsComando_CABECERA.Parameters.AddWithValue("pCOD_TIP_FRMPGO", lcabeceraWS[i].TIP_PAGO);
                    myMsComando_CABECERA.Parameters.AddWithValue("pMNTO_CRDT_TTAL", lcabeceraWS[i].MONTO_CRDT_TTAL);

                    // Runs the header insert inside the shared transaction. A failure here jumps
                    // to the outer catch before any child row of this header is written.
                    myMsComando_CABECERA.ExecuteNonQuery();
                    // Stores the database-assigned number on the header for use by the child
                    // inserts. For example, a header with FK_NUM_CPE 15 that comes back with
                    // pNumcpe 1042 gets NUM_CPE 1042, and its details, retention, instalments and
                    // advances are all inserted with pNUM_CPE 1042. If the procedure leaves the
                    // output as DBNull, Convert.ToInt32 throws and the batch is rolled back.
                    lcabeceraWS[i].NUM_CPE = Convert.ToInt32(myMsComando_CABECERA.Parameters["pNumcpe"].Value);
                    // Clearing after each header is required. Without it, the next header's
                    // AddWithValue calls would add a second parameter with every name.
                    myMsComando_CABECERA.Parameters.Clear();

                    // Scans the whole detail list once per header, so the cost grows as headers
                    // times details. For example, 3 headers and 100 details make 300 comparisons.
                    for (int j = 0; j < ldetallesWS.Count; j++)
                    {

                        // Cleared on every pass, matching or not, so a matched detail never
                        // inherits the previous detail's parameters.
                        myMsComando_DETALLES.Parameters.Clear();
                        // A detail is inserted only when its FKNUM_CPE equals the current header's
                        // batch key. A detail matching no header is silently never inserted. A key
                        // shared by two headers inserts that detail once under each of them.
                        if (lcabeceraWS[i].FK_NUM_CPE == ldetallesWS[j].FKNUM_CPE)
                        {
                            myMsComando_DETALLES.Parameters.AddWithValue("pNUM_LIN_ITEM", ldetallesWS[j].NUM_LIN_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pCOD_UNID_ITEM", ldetallesWS[j].COD_UNID_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pCANT_UNID_ITEM", ldetallesWS[j].CANT_UNID_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pVAL_VTA_ITEM", ldetallesWS[j].VAL_VTA_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pCOD_TIP_AFECT_IGV_ITEM", ldetallesWS[j].COD_TIP_AFECT_IGV_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pPRC_VTA_UNIT_ITEM", ldetallesWS[j].PRC_VTA_UNIT_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pMNT_DSCTO_ITEM", ldetallesWS[j].MNT_DSCTO_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pMNT_IGV_ITEM", ldetallesWS[j].MNT_IGV_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pTXT_DESCR_ITEM", ldetallesWS[j].TXT_DESC_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pCOD_ITEM", ldetallesWS[j].COD_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pCOD_PROD_SUNAT", ldetallesWS[j].COD_PROD_SUNAT);
                            myMsComando_DETALLES.Parameters.AddWithValue("pVAL_UNIT_ITEM", ldetallesWS[j].VAL_UNIT_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pCOD_TIP_SIST_ISC", ldetallesWS[j].COD_TIP_SIST_ISC);
                            // The ISC amount comes from MNT_IGV_ISC, and the description just
                            // above comes from TXT_DESC_ITEM. These are different names from the
                            // parameters they fill.
                            myMsComando_DETALLES.Parameters.AddWithValue("pMNT_ISC_ITEM", ldetallesWS[j].MNT_IGV_ISC);


                            // pNUM_CPE carries the newly assigned header number, while
                            // pFK_CPE_INTERMEDIA keeps the batch key. The detail row therefore
                            // records both.
                            myMsComando_DETALLES.Parameters.AddWithValue("pNUM_CPE", lcabeceraWS[i].NUM_CPE);
                            myMsComando_DETALLES.Parameters.AddWithValue("pFK_CPE_INTERMEDIA", ldetallesWS[j].FKNUM_CPE);
                            myMsComando_DETALLES.Parameters.AddWithValue("pCOD_CLIENTE_EMIS", ldetallesWS[j].COD_CLIENTE_EMIS);
                            myMsComando_DETALLES.Parameters.AddWithValue("pPORCENTAJE_ISC", ldetallesWS[j].PORCENTAJE_ISC);


                            myMsComando_DETALLES.Parameters.AddWithValue("pVAL_UNIT_ICBPER", ldetallesWS[j].VAL_UNIT_ICBPER);
                            myMsComando_DETALLES.Parameters.AddWithValue("pCANT_ICBPER_ITEM", ldetallesWS[j].CANT_ICBPER_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pMNT_ICBPER_ITEM", ldetallesWS[j].MNT_ICBPER_ITEM);
                            myMsComando_DETALLES.Parameters.AddWithValue("pDATO_EXTRA_1", ldetallesWS[j].DATO_EXTRA_1);
                            myMsComando_DETALLES.Parameters.AddWithValue("pDATO_EXTRA_2", ldetallesWS[j].DATO_EXTRA_2);
                            // The line total is sent from SUBTOTAL under the name
                            // pIMPORTE_TOTAL_ITEM.
                            myMsComando_DETALLES.Parameters.AddWithValue("pIMPORTE_TOTAL_ITEM", ldetallesWS[j].SUBTOTAL);

                            myMsComando_DETALLES.ExecuteNonQuery();
                        }
                    }


                    //RETENCIONES
                    if (lcabeceraWS[i].RETENCION_CODIGO != "0")
                    {
                        // Reached only when RETENCION_CODIGO is not the string "0". A null code
                        // also compares unequal and is inserted. At most one retention row is
                        // written per header, and all its values come from the header object
                        // itself.
                        myMsComando_RETENCIONES.Parameters.Clear();
                        // Any failure here is rethrown unchanged. It therefore reaches the outer
                        // catch, which rolls back the whole batch.
                        try
                        {
                            myMsComando_RETENCIONES.Parameters.AddWithValue("pRETENCION_CODIGO", lcabeceraWS[i].RETENCION_CODIGO);
                            myMsComando_RETENCIONES.Parameters.AddWithValue("pRETENCION_FACTOR", lcabeceraWS[i].RETENCION_FACTOR);
                            myMsComando_RETENCIONES.Parameters.AddWithValue("pRETENCION_BASE", lcabeceraWS[i].RETENCION_BASE);
                            myMsComando_RETENCIONES.Parameters.AddWithValue("pRETENCION_MONTO", lcabeceraWS[i].RETENCION_MONTO);
                            // Linked by the number assigned at the header insert, not by the batch
                            // key.
                            myMsComando_RETENCIONES.Parameters.AddWithValue("pNUM_CPE", lcabeceraWS[i].NUM_CPE);
                            myMsComando_RETENCIONES.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }


                    //CUOTAS CREDITO
                    if (lcreditocuotas != null)
                    {
                        // On a credit row, NUM_CPE holds the batch key, not the assigned number.
                        // It is converted and compared with FK_NUM_CPE. A value that cannot be
                        // converted to Int32 throws and rolls back every header in the batch.
                        for (int k = 0; k < lcreditocuotas.Count; k++)
                        {
                            if (lcabeceraWS[i].FK_NUM_CPE == Convert.ToInt32(
                                lcreditocuotas[k].NUM_CPE))
                            {
                                // Cleared only when a row matches. The command is refilled from
                                // scratch for each instalment inserted.
                                myMsComando_CREDITO_CUOTAS.Parameters.Clear();
                                // The instalment is stored under the assigned header number. Each
                                // matching row becomes one call, so a header with three
                                // instalments makes three executions.
                                myMsComando_CREDITO_CUOTAS.Parameters.AddWithValue("pNUM_CPE", lcabeceraWS[i].NUM_CPE);
                                myMsComando_CREDITO_CUOTAS.Parameters.AddWithValue(
                                    "pNUM_CUOTA", lcreditocuotas[k].NUM_CUOTA);
                                myMsComando_CREDITO_CUOTAS.Parameters.AddWithValue(
                                    "pMNT_CRDT_CTA", lcreditocuotas[k].MONTO_CUOTA);
                                // The date sent is FECHA_CUOTA2.
                                myMsComando_CREDITO_CUOTAS.Parameters.AddWithValue(
                                    "pFCHA_CTA", lcreditocuotas[k].FECHA_CUOTA2);
                                myMsComando_CREDITO_CUOTAS.ExecuteNonQuery();
                            }
                        }
                    }

                    //ANTICIPOS
                    if (lAnticipoWS != null)
                    {
                        // Same matching rule as the instalments: the advance row's NUM_CPE is
                        // converted and compared with the header's batch key. It is not compared
                        // with the assigned number.
                        for (int a = 0; a < lAnticipoWS.Count; a++)
                        {
                            if (lcabeceraWS[i].FK_NUM_CPE == Convert.ToInt32(
                                lAnticipoWS[a].NUM_CPE))
                            {
                                myMsComando_ANTICIPO.Parameters.Clear();
                                // The amount is read into a decimal local and passed as pMONTO.
                                decimal monto = lAnticipoWS[a].MONTO;

                                myMsComando_ANTICIPO.Parameters.AddWithValue("pTXT_SERIE", lAnticipoWS[a].TXT_SERIE);
                                myMsComando_ANTICIPO.Parameters.AddWithValue("pTXT_CORRELATIVO", lAnticipoWS[a].TXT_CORRELATIVO);
                                myMsComando_ANTICIPO.Parameters.AddWithValue("pCOD_AFECTAC_IGV", lAnticipoWS[a].COD_AFECTAC_IGV);
                                myMsComando_ANTICIPO.Parameters.AddWithValue("pMONTO", monto);
                                myMsComando_ANTICIPO.Parameters.AddWithValue("pCOD_REL_ATRI", lAnticipoWS[a].COD_REL_ATRI);
                                // The advance is attached to the assigned header number, so it
                                // belongs to the header that was just inserted.
                                myMsComando_ANTICIPO.Parameters.AddWithValue("pNUM_CPE", lcabeceraWS[i].NUM_CPE);
                                myMsComando_ANTICIPO.ExecuteNonQuery();
                            }
                        }
                    }
                }

                // Commit is reached only after every header and all its matched children have
                // executed without an exception. No row from this call becomes permanent before
                // this point.
                myMsTransaccion.Commit();
                insertado = true;
                return insertado;
            }
            catch (Exception ex)
            {
                // Logs the full exception text and then the message alone. The caller receives
                // only false, so these log lines are the only record of what failed.
                Debug("Error General Carga Intermnedia: " + ex.ToString());
                Debug("Error General Carga Intermnedia: " + ex.Message);
                insertado = false;
                // Null here means Open or BeginTransaction itself failed, so there is nothing to
                // undo.
                if (myMsTransaccion != null)
                {
                    // Undoes every insert made in this call, including headers that had already
                    // completed. For example, a failure on header 3 of 5 also discards headers 1
                    // and 2 and their children.
                    myMsTransaccion.Rollback();
                }
                return insertado;
            }
            finally
            {
                // Runs on every path, after the return value has been computed, so the connection
                // is closed on success and on failure alike.
                myMsConexion.Close();
            }
        }

    }
}

using System.Data;

namespace VELVIRIO
{
    public class ClsConsultas_DA
    {
        public bool ObjConsultas_DA(ref DataTable oData, string pUltimoRegistro)
        {
            bool bRpta = false;
            ClsConexionSqlServer ObjConex = new ClsConexionSqlServer();
            ClsQuerys_SQLSERVER qy = new ClsQuerys_SQLSERVER();
            if (pUltimoRegistro == "")
            {
                oData = ObjConex.EjecutaConsulta(qy.ObjQueryConsultaSql2());
                return bRpta;
            }
            else
            {
                oData = ObjConex.EjecutaConsulta(qy.ObjQueryConsultaSql(pUltimoRegistro));
                return bRpta;
            }
        }

        public bool ObjConsultasDetalle_Cab_DA(ref DataTable oData, string pUltimoRegistro)
        {
            bool bRpta = false;
            ClsConexionSqlServer ObjConex = new ClsConexionSqlServer();
            ClsQuerys_SQLSERVER qy = new ClsQuerys_SQLSERVER();
            if (pUltimoRegistro == "")
            {
                oData = ObjConex.EjecutaConsulta(qy.ObjQueryConsultaDetalleCabeceraSql2());
                return bRpta;
            }
            else
            {
                oData = ObjConex.EjecutaConsulta(qy.ObjQueryConsultaDetalleCabeceraSql(pUltimoRegistro));
                return bRpta;
            }
        }
    }
}

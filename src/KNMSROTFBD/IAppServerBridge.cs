/*
 * Declares the COM-visible contract, under a fixed interface GUID, that COM clients call.
 * Set_Appserver selects the server endpoint, and the other members mirror service operations but
 * take and return loose object values instead of object[] arrays.
 */
using System;
using System.Runtime.InteropServices;


namespace KNmSrotfBD
{
    [ComVisible(true), Guid("99CE8DA2-1B01-4E0F-957C-B6384E63ECEC")]
    public interface IAppServerBridge
    {
        void Set_Appserver(String servidor, String servicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}

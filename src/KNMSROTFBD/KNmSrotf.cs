/*
 * Exposes a WCF service to COM clients as a bridge object. Each public call converts COM-style
 * arguments (DBNull, untyped object) into the object[] shapes the service contract expects,
 * forwards them through the channel held in com, and turns errors into COMException. Set_Appserver
 * must run first to build the channel, and ProgramLogin should run next because its input is kept
 * and replayed. Several methods recover from a dropped connection or a timeout by calling
 * InicializaServer, which rebuilds the channel from the stored server and service names, logs in
 * again and then repeats the call once. Dispose closes or aborts the channel.
 */
using System.Runtime.InteropServices;
using KactusDiscovery;
using System.ServiceModel;
using System;
using KNmSrotfBD.ServiceReference;
namespace KNmSrotfBD
{
    /// <summary>
    /// Registered for COM with a fixed class GUID and ProgId. AutoDual generates a dual class
    /// interface, so both late-bound and early-bound clients reach the public members directly.
    /// </summary>
    [Guid("DC12286D-BB56-4FAC-ADF1-8CA26BAA9B1C"), ProgId("KNmSrotfBD.KNmSrotf")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmSrotf : IAppServerBridge, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Service channel. It is null until Set_Appserver runs and is replaced on every reconnect.
        /// A call made before Set_Appserver throws NullReferenceException inside its try block,
        /// which the catch-all handler turns into COMException.
        /// </summary>
        IKNmSrotfWCF com;
        /// <summary>
        /// Input of the most recent ProgramLogin call. It is stored before the service answers, so
        /// InicializaServer replays it even if that login returned an error code.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Outputs of a replayed login. Only g_Txterror is read, as the message of the COMException
        /// thrown when the replay returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Endpoint names kept from Set_Appserver so a reconnect can rebuild the channel without
        /// help from the caller.
        /// </summary>
        string g_servidor;
        string g_servicio;

        /// <summary>
        /// Fixed inactivity text appended to the exception type name when a call hits a dropped
        /// connection or timeout and does not reconnect.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Rebuilds the channel and logs in again with the stored values. Only a login result of 1
        /// counts as failure here. ProgramLogin returns 0 when the login itself hits a
        /// communication error or timeout, so that case passes through and the caller's retry runs
        /// on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            if (ProgramLogin(g_data_in,out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Retries once after a communication error or timeout, reconnecting first. An exception
        /// from the reconnect or the retry is thrown from inside a catch block, so the later
        /// handlers in this method do not wrap it.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object v = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value so the COM client receives a null variant
                // rather than an empty one.
                return (v == null) ? System.DBNull.Value : v;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // ahead of that one. A fault is a reply sent by the service and is never retried.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object v = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (v == null) ? System.DBNull.Value : v;
            }
            catch (TimeoutException)
            {
                // TimeoutException is not a CommunicationException, so it needs its own reconnect
                // branch.
                InicializaServer();
                object v = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (v == null) ? System.DBNull.Value : v;
            }
            catch (Exception ex)
            {
                // Any other error, such as an InvalidCastException, reaches COM with the
                // exception's full type name prefixed to its message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments before sending. A null CommandText becomes an empty string,
        /// and Params is always sent as an object[]. For example, Params = DBNull gives {""},
        /// Params = 5 gives {5}, and an existing object[] is sent as is.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) { CommandText = ""; }
            if (Params is System.DBNull) { Params = ""; }
            object[] paramv;
            if (Params is object[] && !(Params is System.DBNull))
            {
                paramv = ((object[])Params);
            }
            else
            {
                paramv = new object[1];
                paramv[0] = Params;
            }

            try
            {
                object ret = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramv, ref OwnerData);
                // After a successful call the caller's Params is set to an empty string, so values
                // the service writes back into paramv are not returned to COM.
                Params = "";
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // paramv was built before the try block, so the retry sends the same array after
                // reconnecting.
                InicializaServer();
                object ret = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramv, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object ret = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramv, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Only DBNull is replaced, by {""}. Any other Data is cast to object[] before the try
        /// block, so a non-array value raises InvalidCastException directly rather than a
        /// COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] paramv;
            if ((Data is System.DBNull) == false)
            {
                paramv = ((object[])Data);
            }
            else
            {
                paramv = new object[1];
                paramv[0] = "";
            }

            try
            {
                return this.com.AS_DataRequest(ProviderName, paramv);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // A dropped connection is retried once after reconnecting. A timeout is instead
                // reported with the inactivity message.
                InicializaServer();
                return this.com.AS_DataRequest(ProviderName, paramv);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same recovery rule as AS_DataRequest: reconnect and retry on communication errors,
        /// report timeouts with the inactivity message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same recovery rule as AS_DataRequest. OwnerData is passed by reference, so the service's
        /// value reaches the COM caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same recovery rule as AS_DataRequest. Row is forwarded untouched, with no DBNull
        /// handling.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// No reconnect in this method: a communication error is rethrown with its own message
        /// instead of the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Stores the names for later reconnects and obtains a new channel from ServiceWrapper,
        /// which replaces whatever com held before.
        /// </summary>
        public void Set_Appserver(string servidor, string servicio)
        {
            g_servidor = servidor;
            g_servicio = servicio;
            com = new ServiceWrapper<IKNmSrotfWCF>(servidor, servicio).Channel;
        }


        /// <summary>
        /// Stores the input first so InicializaServer can replay it. Returns the service's code
        /// unchanged. On a communication error or timeout it returns 0, sets p_data_out to a boxed
        /// 0 and puts the error text in p_txtError. Faults and other errors, including a non-array
        /// p_data_in, become COMException.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] p_data_pOUT;
                int ret = com.ProgramLogin((object[])p_data_in, out p_data_pOUT, out p_txtError);
                p_data_out = p_data_pOUT;
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        /// <summary>
        /// As in AS_DataRequest, DBNull becomes {""} and any other value is cast outside the try
        /// block. There is no reconnect: communication errors and timeouts both report the
        /// inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] strdata;
            if (pDataIN is System.DBNull)
            {
                strdata = new object[1];
                strdata[0] = "";
            }
            else
            {
                strdata = (object[])pDataIN;
            }
            try
            {
                object[] pDataOUTWCF;
                int ret = this.com.Generic(strdata, out pDataOUTWCF);
                pDataOUT = pDataOUTWCF;
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// No reconnect. Errors are reported as the type name, two spaces, then either the
        /// inactivity text or the original message; the methods below through AsignaEmpresa follow
        /// the same pattern.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                 this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// The cast of pArrPrograma is inside the try block, so a non-array value comes back as a
        /// COMException naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataOUTSVC;
                this.com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUTSVC);
                pDataOUT = pDataOUTSVC;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// pDataIN must be an object[]. The service's integer result is returned unchanged.
        /// </summary>
        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                return this.com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same error pattern as BuscarFechaServidor. pDataIN must be an object[].
        /// </summary>
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                this.com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// On a communication error or timeout it reconnects and sends the statement a second time,
        /// as AS_ApplyUpdates does. A cast failure on pDataIN is not one of those errors, so it
        /// goes to the catch-all handler without a retry.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataOUTWCF;
                int ret = this.com.EjecutarSQL((object[])pDataIN, out pDataOUTWCF, out pStError);
                pDataOUT = pDataOUTWCF;
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] pDataOUTWCF;
                int ret = this.com.EjecutarSQL((object[])pDataIN, out pDataOUTWCF, out pStError);
                pDataOUT = pDataOUTWCF;
                return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pDataOUTWCF;
                int ret = this.com.EjecutarSQL((object[])pDataIN, out pDataOUTWCF, out pStError);
                pDataOUT = pDataOUTWCF;
                return ret;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted channel is aborted because Close on a faulted WCF channel throws. Otherwise
        /// Close shuts the channel down normally. The casts rely on the channel object also
        /// implementing IClientChannel.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null) {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }
            }
        }
    }
}

/*
 * Exposes a remote WCF service to COM callers: each public method forwards its arguments over the
 * channel held in com and turns failures into COMException. Set_Appserver must run first, because
 * it opens the channel and remembers the endpoint. ProgramLogin stores its input so that
 * InicializaServer can reopen the channel and log in again after a dropped connection. Some data
 * methods retry once after such a reconnect, while others report a fixed inactivity message
 * instead. COM Variant inputs such as DBNull are reshaped into the object arrays the channel
 * expects, and Dispose closes or aborts the channel.
 */
using System;
using System.Net.Security;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Channels;
using Midas;
using KactusDiscovery;


namespace KNmMpfacBD
{
    [System.Runtime.InteropServices.Guid("0D40EA34-4825-4DDB-B8F2-9B48F656A333")]
    [System.Runtime.InteropServices.ProgId("KNmMpfacBD.KNmMpfac")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class KNmMpfac : KNmMpfacBD.IKNmMpfac, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy created by Set_Appserver and null until then, so an earlier call fails
        /// with a NullReferenceException that the general catch reports as a COMException.
        /// </summary>
        private KNmMpfacBD.ServiceReference.IKNmMpfacWCF com;
        /// <summary>
        /// Login input kept by ProgramLogin and replayed by InicializaServer; g_data_out and
        /// g_Txterror only receive the results of that replayed login.
        /// </summary>
        private Object g_data_in;
        private Object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint values saved by Set_Appserver so the channel can be rebuilt later.
        /// </summary>
        private string g_server;
        private string g_service;
        /// <summary>
        /// Fixed user-facing text (inactivity limit exceeded, log in again) appended to the
        /// exception type name when a call fails by timeout or, in some methods, by a lost
        /// connection.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public KNmMpfac()
        {

        }

        /// <summary>
        /// Rebuilds the channel from the saved endpoint and replays the saved login. A return of 1
        /// from ProgramLogin means failure, so its error text becomes a COMException. It depends on
        /// Set_Appserver and ProgramLogin having each run once, since both supply the stored
        /// values.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_server, g_service);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        public void Set_Appserver(string server, string service)
        {
            g_server = server;
            g_service = service;
            // Each call creates a new channel and overwrites com.
            com = new ServiceWrapper<KNmMpfacBD.ServiceReference.IKNmMpfacWCF>(server, service).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Forwards a delta of changes and returns the server result. A null result becomes
        /// DBNull.Value, so a COM caller receives an empty Variant instead of a null reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {            
            try
            {
                Object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return System.DBNull.Value;
                else
                    return obj;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of the next one. Otherwise server-side faults would trigger a reconnect
                // and replay.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // On a lost connection the code reconnects, logs in again and retries once. The
                // retry sits outside the try, so a second failure reaches the caller unwrapped
                // rather than as a COMException.
                InicializaServer();
                Object obj=com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return System.DBNull.Value;
                else
                    return obj;
            }
            catch (TimeoutException t)
            {
                // Here a timeout is handled the same way as a lost connection, with one reconnect
                // and retry.
                InicializaServer();
                Object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                    return System.DBNull.Value;
                else
                    return obj;
            }
            catch (Exception e)
            {
                // Any other error keeps its type name in front of the message with no separator,
                // e.g. "System.InvalidCastException" followed directly by the text.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Fetches records from a named provider after normalizing COM Variant inputs. A null
        /// CommandText becomes an empty string, and a parameter value that is not an object array
        /// is wrapped in a one-element array. As a result, DBNull ends up as { "" } and null as {
        /// null }.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            if (Params is System.DBNull)
                Params = "";
            Object[] param;
            if (Params is Object[] && !(Params is DBNull))
                param = (Object[])Params;
            else
            {
                param = new object[] { Params };
            }
            try
            {
                Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                // After a successful call the caller's Params is reset to an empty string; it does
                // not receive the array the server sent back through param.
                Params = "";
                return obj;

            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Reconnects and retries once, reusing the already normalized param array.
                InicializaServer();
                Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException t)
            {
                InicializaServer();
                Object obj=  com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, Object Data)
        {
            // Anything other than DBNull must already be an object array. The cast runs before the
            // try, so a Variant of another type raises an unwrapped InvalidCastException. DBNull
            // is sent as { "" }.
            Object[] param;
            if (!(Data is System.DBNull))
                param = (Object[])Data;
            else
                param = new Object[] { "" };
            try
            {                
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // A lost connection triggers one reconnect and retry. A timeout, unlike in
                // AS_GetRecords, is not retried.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (TimeoutException t)
            {
                // The timeout is reported with no retry: "System.TimeoutException" immediately
                // followed by the inactivity text.
                throw new System.Runtime.InteropServices.COMException(t.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as AS_DataRequest: one retry after a lost connection, and
        /// timeouts reported with the inactivity message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException t)
            {
                throw new System.Runtime.InteropServices.COMException(t.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// OwnerData is passed by reference, so values the server changes flow back to the COM
        /// caller, also on the retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException t)
            {
                throw new System.Runtime.InteropServices.COMException(t.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Row is forwarded as given, with no DBNull or array conversion, unlike AS_GetRecords and
        /// AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException t)
            {
                throw new System.Runtime.InteropServices.COMException(t.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// No reconnect is attempted here. A lost connection surfaces as a COMException carrying
        /// only the exception's message, and a timeout carries the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (TimeoutException t)
            {
                throw new System.Runtime.InteropServices.COMException(t.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Returns the server's result code, where 1 means failure as InicializaServer reads it.
        /// The input is stored before the cast, so even a failed login replaces what a later
        /// reconnect will replay.
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
        {
            
            try
            {
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException inside the try and is reported
                // through the last catch with only its message.
                Object[] param = (Object[])p_data_in;
                object[] pDataOut;
                int i = com.ProgramLogin(param, out pDataOut, out p_txtError);                
                p_data_out = pDataOut;                
                return i;               
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Connection and timeout problems do not throw here. They return 1 with a boxed 0
                // as output and the exception text, which InicializaServer then raises as a
                // COMException.
                p_data_out = 0;
                p_txtError = e.Message;                
                return 1;
            }
            catch (TimeoutException t)
            {
                p_data_out = 0;
                p_txtError = t.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }
        /// <summary>
        /// Forwards a general request and returns the server's integer code along with its output
        /// array. DBNull is sent as { "" }. The array cast happens before the try, so other
        /// non-array input fails with an unwrapped InvalidCastException.
        /// </summary>
        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] param;
            if (pDataIN is System.DBNull)
                param = new object[] { "" };
            else
                param = (Object[])pDataIN;
            try
            {
                int i;
                object[] pDataOut;
                i = com.Generic(param, out pDataOut);
                pDataOUT = pDataOut;
                return i;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Generic does not reconnect. Lost connections and timeouts both report the actual
                // exception type name followed by the inactivity message; for a plain
                // CommunicationException that name is
                // "System.ServiceModel.CommunicationException".
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException t)
            {
                throw new System.Runtime.InteropServices.COMException(t.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Returns the server's DateTime. This method and the ones after it put two spaces between
        /// the type name and the text, e.g. "System.TimeoutException" plus two spaces plus the
        /// inactivity message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException t)
            {
                throw new System.Runtime.InteropServices.COMException(t.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Sends a program code and gets no reply value. Failures are not retried; they are
        /// reported as COMException.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {                        
            try
            {
                com.ActualizarSalidas(pStCodProg);                
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException t)
            {
                throw new System.Runtime.InteropServices.COMException(t.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // The cast sits inside the try, so a non-array argument becomes a COMException
                // naming InvalidCastException rather than escaping unwrapped as in Generic.
                object[] aux = (object[])pArrPrograma;
                object[] pDataOut;
                com.BuscarPathProgramaArreglo(aux, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException t)
            {
                throw new System.Runtime.InteropServices.COMException(t.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Returns the server's integer result for an object-array input, with no reconnect on
        /// failure.
        /// </summary>
        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                object[] aux = (object[])pDataIN;
                return com.GenerarRMT(aux);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException t)
            {
                throw new System.Runtime.InteropServices.COMException(t.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Sends an object array and returns nothing. Errors, including a wrong argument type, come
        /// back as COMException with the type name and two spaces before the text.
        /// </summary>
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                object[] aux = (object[])pDataIN;
                com.AsignaEmpresa(aux);                                
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException t)
            {
                throw new System.Runtime.InteropServices.COMException(t.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Runs a request on the server and returns its code, output array and error text. Like
        /// AS_ApplyUpdates, it reconnects and retries once on both lost connections and timeouts.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] aux = (object[])pDataIN;
                object[] pDataOut;
                int i = com.EjecutarSQL(aux, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return i;
            }
            catch (FaultException e)
            {                
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because aux from the try block is out of scope here. The
                // retry is not guarded, so its failures reach the caller as raised.
                object[] aux = (object[])pDataIN;
                object[] pDataOut;
                int i = com.EjecutarSQL(aux, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return i;
            }
            catch (TimeoutException t)
            {
                InicializaServer();
                object[] aux = (object[])pDataIN;
                object[] pDataOut;
                int i = com.EjecutarSQL(aux, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return i;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// A faulted WCF channel throws if closed, so it is aborted instead; otherwise Close ends
        /// the session the contract requires. Nothing happens if Set_Appserver never ran.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {              
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }

            }
        }
    }

}

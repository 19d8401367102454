/*
 * Exposes a WCF service to COM clients: every Midas provider call and every Kactus operation is
 * forwarded over the channel held in com. Before forwarding, COM values are adapted: DBNull or a
 * scalar becomes a one-element object[], and a null result becomes DBNull. Service errors become
 * COMException. Some methods handle a dropped or timed-out connection by calling InicializaServer
 * and repeating the call once. InicializaServer rebuilds the channel from g_host and g_port, which
 * Set_Appserver saved, and logs in again with the g_data_in that the last ProgramLogin stored.
 * Set_Appserver must therefore run first, and ProgramLogin must run before any such retry.
 */
using System;
using Midas;
using KEdImetaBD.ServiceReference;
using KactusDiscovery;
using System.Runtime.InteropServices;
using System.ServiceModel;


namespace KEdImetaBD
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("4164A847-C89D-4FD7-959C-FF340664D0FA")]
    [ComVisible(true)]
    [ProgId("KEdImetaBD.KEdImeta")]
    public class KEdImeta : IKEdImeta, IAppServer, IDisposable
    {
        /// <summary>
        /// Proxy channel to the service; stays null until Set_Appserver runs, and is replaced on
        /// every reconnection.
        /// </summary>
        IKEdImetaWCF com;
        /// <summary>
        /// Inactivity text appended to the exception type name when a transport error or timeout is
        /// reported to COM instead of retried.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Input of the most recent ProgramLogin call, replayed by InicializaServer to open a new
        /// session after a reconnection.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Login output and error text from the latest ProgramLogin; InicializaServer reads them to
        /// decide whether the replayed login failed.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Host and port saved by Set_Appserver so that InicializaServer can rebuild the channel
        /// without the caller.
        /// </summary>
        string g_host;
        string g_port;
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // A login result of 1 is treated as failure, and so is a login that failed on the
            // transport, which returns 0 with 0 as its data. The error text is passed to the COM
            // caller.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1 || g_data_out is int)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }
        /// <summary>
        /// Midas Metodos
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // The catch order matters: FaultException derives from CommunicationException, so it
            // must be caught first, or an error reported by the service would trigger a reconnect
            // and a second call.
            try
            {
                // A null result is turned into DBNull.Value, which marshals to COM as a Null
                // variant rather than an Empty one.
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return resultado;
                }
            }
            catch (FaultException ex)
            {
                // A fault carries the service's own error, so only its message is passed to COM,
                // without the type name.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The connection dropped: a new channel and session are opened with the saved
                // login, and the call is made once more. ErrorCount and OwnerData then come from
                // this second call.
                InicializaServer();
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return resultado;
                }
            }
            catch (TimeoutException)
            {
                // A timeout is handled the same way as a dropped connection here, unlike
                // AS_DataRequest and most other methods, which report it.
                InicializaServer();
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return resultado;
                }
            }
            catch (Exception ex)
            {
                // Other errors carry the .NET type name glued directly to the message, e.g.
                // "System.InvalidCastException" followed by its text with no space.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, string CommandText,
            ref object Params, ref object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // The service expects an object[], so Params is normalised: DBNull becomes { "" }, a
            // scalar such as 5 becomes { 5 }, and an array passes through unchanged.
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] p_Params;
            if (Params is object[])
            {
                p_Params = (object[])Params;
            }
            else 
            {
                p_Params = new object[1];
                p_Params[0] = Params;
            }
            try
            {
                object xml = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
                // Params is reset to an empty string after the call, so whatever the service wrote
                // back into p_Params never reaches the COM caller.
                Params = "";
                return xml;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object xml = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
                Params = "";
                return xml;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object xml = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_Params, ref OwnerData);
                Params = "";
                return xml;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] p_Params;
            // Any value other than DBNull is cast straight to object[]; DBNull becomes the
            // one-element array { "" }.
            if (!(Data is DBNull))
            {
                p_Params = (object[])Data;
            }
            else
            {
                p_Params = new object[1];
                p_Params[0] = "";
            }
       
            try
            {
                return com.AS_DataRequest(ProviderName, p_Params);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only a dropped connection is retried here; a timeout is reported to COM with the
                // inactivity message.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p_Params);
            }
            catch (TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                // Same error mapping as AS_DataRequest: reconnect and retry on a dropped
                // connection, report a timeout.
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by reference, so the value the service returns replaces the
                // caller's.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public object AS_RowRequest(string ProviderName, object Row, Int32 RequestType, ref object OwnerData)
        {
            try
            {
                // Row and OwnerData go to the service unconverted; errors follow the
                // reconnect-on-drop, report-on-timeout pattern.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // No retry on any transport error: a dropped connection is reported with its own
                // message and a timeout with the inactivity text.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }


        /// <summary>
        /// Metodos Kactus 
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call, so a later reconnection
                // replays this login even if this call fails.
                g_data_in = p_data_in;
                // A non-array argument fails this cast and reaches COM through the general catch,
                // as a COMException carrying only the message.
                object[] p_params_login = (object[])p_data_in;
                object[] p_param_out_login;
                int result = com.ProgramLogin(p_params_login, out p_param_out_login, out p_txtError);
                p_data_out = p_param_out_login;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Transport failures are not retried here, because InicializaServer calls this
                // method. The caller sees a return of 0, a boxed int 0 as the data and the
                // transport message as the error.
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
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_param_in;
            // DBNull input is sent as the one-element array { "" }; any other value must already
            // be an object[].
            if (pDataIN is DBNull)
            {
                p_param_in = new object[1];
                p_param_in[0] = "";
            }
            else
            {
                p_param_in = (object[])pDataIN;
            }
            try
            {
                object[] p_param_out;
                int result = com.Generic(p_param_in, out p_param_out);
                pDataOUT = p_param_out;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // No reconnect here: both transport failures and timeouts surface as COMException
                // with the type name followed by the inactivity text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the service's clock value. From this method on, the reported messages
                // put two spaces between the type name and the text.
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Transport errors are reported, not retried.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array argument becomes a COMException that
                // names InvalidCastException.
                object[] p_arr_programa = (object[])pArrPrograma;
                object[] p_param_out;
                com.BuscarPathProgramaArreglo(p_arr_programa, pStParams, pStTipUsua, pStCodUsua, out p_param_out);
                // The out parameter is only assigned on success; every failure path throws.
                pDataOUT = p_param_out;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Returns the service's integer result unchanged; transport errors and timeouts
                // are reported, not retried.
                object[] p_param_in = (object[])pDataIN;
                return com.GenerarRMT(p_param_in);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Same pattern as GenerarRMT, with no result.
                object[] p_param_in = (object[])pDataIN;
                com.AsignaEmpresa(p_param_in);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                // On a dropped connection or a timeout this method reconnects and runs the
                // statement once more. It must redo the cast, since p_param_in here is scoped to
                // the try block.
                object[] p_param_in = (object[])pDataIN;
                object[] p_param_out;
                int result = com.EjecutarSQL(p_param_in, out p_param_out, out pStError);
                pDataOUT = p_param_out;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The second call is outside any try, so an error on the retry is not converted by
                // the handlers below.
                InicializaServer();
                object[] p_param_in = (object[])pDataIN;
                object[] p_param_out;
                int result = com.EjecutarSQL(p_param_in, out p_param_out, out pStError);
                pDataOUT = p_param_out;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] p_param_in = (object[])pDataIN;
                object[] p_param_out;
                int result = com.EjecutarSQL(p_param_in, out p_param_out, out pStError);
                pDataOUT = p_param_out;
                return result;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] p_param_in = (object[])pDataIn;
                object[] p_param_out;
                int result = com.Procesar(p_param_in, out p_param_out, out pStError);
                pDataOut = p_param_out;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Unlike EjecutarSQL and Progreso, transport failures here are not retried: the
                // caller gets 0, a boxed int 0 as the data and the transport message.
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                // Reconnects and repeats the call once after a dropped connection or a timeout,
                // like EjecutarSQL.
                object[] p_param_in = (object[])pDataIn;
                object[] p_param_out;
                int result = com.Progreso(p_param_in, out p_param_out, out pStError);
                pDataOut = p_param_out;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The cast is repeated because the array built inside the try is out of scope
                // here.
                InicializaServer();
                object[] p_param_in = (object[])pDataIn;
                object[] p_param_out;
                int result = com.Progreso(p_param_in, out p_param_out, out pStError);
                pDataOut = p_param_out;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] p_param_in = (object[])pDataIn;
                object[] p_param_out;
                int result = com.Progreso(p_param_in, out p_param_out, out pStError);
                pDataOut = p_param_out;
                return result;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        
        /// <summary>
        /// This must run before any other call, because com stays null until it does. The stored
        /// values let a later reconnection rebuild the channel.
        /// </summary>
        /// <param name="valueA">The server's host name.</param>
        /// <param name="valueB">The server's TCP port.</param>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Host and port are saved before the channel is built, so InicializaServer reuses
            // exactly these values.
            g_host = valueA;
            g_port = valueB;
            // The old channel is kept until the new one exists, so it can be aborted after the
            // replacement.
            IKEdImetaWCF anterior = com;
            // ServiceWrapper builds the client channel from the host and port strings; com now
            // points at the new session.
            com = new ServiceWrapper<IKEdImetaWCF>(valueA, valueB).Channel;
            // The replaced channel is aborted so that its session and socket are released.
            if (anterior != null)
            {
                ((IClientChannel)anterior).Abort();
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted channel throws, so a faulted channel is aborted; otherwise
                // Close lets the session end in an orderly way.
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

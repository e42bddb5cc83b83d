using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using KNmCtimpBD.ServiceReference;

namespace KNmCtimpBD
{
    /// <summary>
    /// COM clients bind through this GUID and ProgId. AutoDual also exposes the AS_ methods in the
    /// class interface, so member order and signatures are part of the binary contract.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("1953A1E7-782A-44B9-A563-61DC86A2DA0A"), ProgId("KNmCtimpBD.KNmCtimp")]
    public class KNmCtimp : IKNmCtimp, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// This text is appended after the exception type name, with no separator in the AS_
        /// methods and two spaces in the later methods.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        IKNmCtimpWCF com;
        #region "Gestion Conexion"

        object g_data_in, g_data_out;
        string g_Txterror, g_host, g_port;

        /// <summary>
        /// Rebuilds the channel from the address values saved by Set_Appserver and replays the last
        /// ProgramLogin input, because the service contract requires a session and a new channel
        /// starts without one. It throws a COMException carrying the server's text only when login
        /// returns 1. A communication or timeout failure during this login returns 0 instead, so
        /// the caller goes on as after a successful login.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // The login output and error text overwrite the fields saved from the caller's own
            // login, so after a reconnect they hold the replayed session's values.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;

            // Each call swaps in a new channel, and every forwarded call uses whichever channel
            // was assigned last. The previous channel is aborted first, which also ends its session
            // on the server.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IKNmCtimpWCF>(host, port).Channel;
            return;

        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        #region "Appserver"

        // Aplica los cambios en delta a DataBase
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object retorno;

            try
            {
                retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull so the COM caller gets a Null variant rather than
                // Empty.
                if (retorno == null)
                    retorno = System.DBNull.Value;
                return retorno;
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // There is one reconnect and one retry. An exception from this second attempt is
                // not converted and reaches COM as the raw WCF exception.
                InicializaServer();
                retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retorno == null)
                    retorno = System.DBNull.Value;
                return retorno;
            }
            catch (TimeoutException e)
            {
                // The server may already have applied the delta, so the session is rebuilt but the
                // delta is not sent again.
                InicializaServer();
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        // Obtiene los Datos de una consulta
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object retorno;
            System.Object[] parametros;

            // A null command text is sent as an empty string.
            if (CommandText == null)
                CommandText = "";

            // A DBNull parameter value is sent as an empty string, wrapped below in a one-element
            // array.
            if (Params is System.DBNull)
                Params = "";

            if (Params is System.Object[] && !(Params is System.DBNull))
                parametros = (System.Object[])Params;
            else
            {
                // Any parameter value that is not already an array is wrapped as the single
                // element, for example 5 becomes { 5 }.
                parametros = new Object[1];
                parametros[0] = Params;
            }

            try
            {
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                // The caller's Params comes back as an empty string, and any values the service
                // returns in the array are not passed on.
                Params = "";
                return retorno;
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }


        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] parametros;

            if (!(Data is System.DBNull))
            {
                // This cast sits outside the try, so input that is neither DBNull nor object[]
                // throws InvalidCastException unconverted.
                parametros = (Object[])Data;
            }
            else
            {
                // DBNull input is sent as { "" }.
                parametros = new Object[1];
                parametros[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, parametros);

            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }


        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }


        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }


        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region "INterfaces De Acceso"
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            int Retorno;
            Object[] pDataOUT;


            try
            {
                // The raw input is stored before the cast so InicializaServer can replay the same
                // login after a dropped connection. It is stored even if the cast below then
                // fails.
                g_data_in = p_data_in;
                // The input must be object[], otherwise InvalidCastException is converted by the
                // final catch.
                Retorno = com.ProgramLogin((Object[])p_data_in, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return Retorno;
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);  // Error en el Servidor Tipo Fault Exception
            }
            catch (System.ServiceModel.CommunicationException ex)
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
        public int Generic(object pDataIN, out object pDataOUT)
        {

            Object[] parametros;

            // DBNull input is sent as { "" }, and anything other than object[] fails the cast
            // before the try.
            if (pDataIN is System.DBNull)
            {
                parametros = new Object[1];
                parametros[0] = "";
            }
            else
                parametros = (Object[])pDataIN;
            int Retorno;
            Object[] DataOUT;

            try
            {
                Retorno = com.Generic(parametros, out DataOUT);
                pDataOUT = DataOUT;
                return Retorno;
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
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

        public DateTime BuscarFechaServidor()
        {

            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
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
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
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
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] DataOUT;
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out DataOUT);
                pDataOUT = DataOUT;

            }
            catch (FaultException oEx)
            {
                throw new COMException(oEx.Message); // Error en el Servidor Tipo Fault Exception
            }
            catch (System.ServiceModel.CommunicationException ex)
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

        public int GenerarRMT(object pDataIN)
        {

            try
            {
                // The input must be object[], otherwise the cast fails inside the try and is
                // reported with the exception type name.
                return com.GenerarRMT((Object[])pDataIN);
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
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

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((Object[])pDataIN);
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);  // Error en el Servidor Tipo Fault Exception
            }
            catch (System.ServiceModel.CommunicationException ex)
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
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                Object[] DataOUT;
                int Retorno = com.EjecutarSQL((Object[])pDataIN, out DataOUT, out pStError);
                pDataOUT = DataOUT;
                return Retorno;
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);  // Error en el Servidor Tipo Fault Exception
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                Object[] DataOUT;
                int Retorno = com.EjecutarSQL((Object[])pDataIN, out DataOUT, out pStError);
                pDataOUT = DataOUT;
                return Retorno;
            }
            catch (TimeoutException ex)
            {
                // The server may already have run the statement, so it is not sent again.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                Object[] DataOUT;
                int Retorno = com.procesar((Object[])pDataIn, out DataOUT, out pStError);
                pDataOut = DataOUT;
                return Retorno;
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);  // Error en el Servidor Tipo Fault Exception
            }
            catch (System.ServiceModel.CommunicationException ex)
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

        public int progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                Object[] DataOUT;
                int Retorno = com.progreso((Object[])pDataIn, out DataOUT, out pStError);
                pDataOut = DataOUT;
                return Retorno;
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);  // Error en el Servidor Tipo Fault Exception
            }
            catch (System.ServiceModel.CommunicationException ex)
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

        public int procjson(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                Object[] DataOUT;
                int Retorno = com.procjson((Object[])pDataIn, out DataOUT, out pStError);
                pDataOut = DataOUT;
                return Retorno;
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);  // Error en el Servidor Tipo Fault Exception
            }
            catch (System.ServiceModel.CommunicationException ex)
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

        public int calculaRegi(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                Object[] DataOUT;
                int Retorno = com.calculaRegi((Object[])pDataIn, out DataOUT, out pStError);
                pDataOut = DataOUT;
                return Retorno;
            }
            catch (FaultException oEX)
            {
                throw new COMException(oEX.Message);  // Error en el Servidor Tipo Fault Exception
            }
            catch (System.ServiceModel.CommunicationException ex)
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
        #endregion

        #region Finalize

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel throws on Close, so it must be aborted instead.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }

        #endregion
    }

}

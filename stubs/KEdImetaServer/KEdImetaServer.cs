// Stand-in for the application server behind IKEdImetaWCF, which can't be had: a plain in-memory
// service that lets KEdImeta's calls run. It is not the real server and holds none of its logic.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KEdImetaBD.ServiceReference;

namespace KEdImetaServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KEdImetaService : IKEdImetaWCF
    {
        /// <summary>One line for every call received: the operation's name and its inputs, null as "null".</summary>
        public static readonly List<string> Calls = new List<string>();
        static readonly Dictionary<string, object> Data = new Dictionary<string, object>();
        static readonly Dictionary<string, object> ExecuteParams = new Dictionary<string, object>();
        bool loggedIn;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            ServiceHost host = Open(port);
            Console.WriteLine("KEdImetaServer stand-in listening at " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Hosts the service at net.tcp://localhost:{port}/IKEdImetaWCF.</summary>
        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(KEdImetaService));
            host.AddServiceEndpoint(typeof(IKEdImetaWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/" + nameof(IKEdImetaWCF));
            host.Open();
            return host;
        }

        void Log(string operation, bool needsLogin, params object[] inputs)
        {
            string line = operation + " " + string.Join(" ", inputs.Select(i =>
                i is object[] a ? string.Join(",", a) : i == null ? "null" : Convert.ToString(i)));
            Console.WriteLine(line);
            lock (Calls) Calls.Add(line);
            if (needsLogin && !loggedIn)
            {
                throw new FaultException("Sesion sin ingreso");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log(nameof(ProgramLogin), false, (object)pDataIN);
            string user = Convert.ToString(pDataIN.ElementAtOrDefault(0));
            if (user == "" || Convert.ToString(pDataIN.ElementAtOrDefault(1)) == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave vacios";
                return 1;
            }
            loggedIn = true;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log(nameof(AS_ApplyUpdates), true, ProviderName, Delta, MaxErrors, OwnerData);
            lock (Data) Data[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log(nameof(AS_GetRecords), true, ProviderName, Count, Options, CommandText, Params, OwnerData);
            object records;
            lock (Data) Data.TryGetValue(ProviderName, out records);
            RecsOut = records == null ? 0 : 1;
            return records;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log(nameof(AS_DataRequest), true, ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Log(nameof(AS_GetProviderNames), true);
            lock (Data) return string.Join(",", Data.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log(nameof(AS_GetParams), true, ProviderName, OwnerData);
            object parameters;
            lock (ExecuteParams) ExecuteParams.TryGetValue(ProviderName, out parameters);
            return parameters;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log(nameof(AS_RowRequest), true, ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log(nameof(AS_Execute), true, ProviderName, CommandText, Params, OwnerData);
            lock (ExecuteParams) ExecuteParams[ProviderName] = Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log(nameof(Generic), true, (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log(nameof(BuscarFechaServidor), true);
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log(nameof(ActualizarSalidas), true, pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log(nameof(BuscarPathProgramaArreglo), true, pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log(nameof(GenerarRMT), true, (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log(nameof(AsignaEmpresa), true, (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Echo(nameof(EjecutarSQL), pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo(nameof(Procesar), pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo(nameof(Progreso), pDataIn, out pDataOut, out pStError);
        }

        int Echo(string operation, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Log(operation, true, (object)pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }
    }
}

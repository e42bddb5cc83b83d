// Stand-in for the application server's IKNmCtimpWCF service, which can't be had here. It serves
// the contract over NetTcpBinding with a session and computes every answer from the call's inputs,
// the session's login and company, and a store of rows per provider kept while it runs. It prints
// a line per call it receives. Usage: KactusServer.exe PORT (serves until it is killed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmCtimpBD.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KactusService : IKNmCtimpWCF
    {
        /// <summary>The calls received, one line each: operation and inputs.</summary>
        public static readonly List<string> Log = new List<string>();

        static readonly Dictionary<string, List<string>> Rows = new Dictionary<string, List<string>>();
        static readonly Dictionary<string, string[]> LastCommand = new Dictionary<string, string[]>();

        string user, company;

        static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("KactusServer listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Start(int port)
        {
            var host = new ServiceHost(typeof(KactusService));
            host.AddServiceEndpoint(typeof(IKNmCtimpWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/KNmCtimpWCF");
            host.Open();
            return host;
        }

        void Called(string operation, params object[] inputs)
        {
            string line = operation + "(" + string.Join(", ", inputs.Select(Show)) + ")";
            lock (Log)
                Log.Add(line);
            Console.WriteLine(line);
            if (operation != "ProgramLogin" && user == null)
                throw new FaultException("No hay sesion: ingrese con ProgramLogin antes de llamar " + operation);
        }

        static string Show(object value)
        {
            if (value is object[] items)
                return "{" + string.Join(", ", items.Select(Show)) + "}";
            return value is string ? "\"" + value + "\"" : Convert.ToString(value ?? "null");
        }

        static string Join(IEnumerable<object> items)
        {
            return string.Join(", ", items);
        }

        object[] Answer(object[] items)
        {
            return items.Concat(new object[] { user, company ?? "" }).ToArray();
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Called("ProgramLogin", pDataIN);
            string login = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[0];
            if (login == "")
            {
                pStError = "Usuario vacio: ingreso rechazado";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Called("Generic", pDataIN);
            pDataOUT = Answer(pDataIN);
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Called("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Called("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Called("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(program => (object)("/" + pStTipUsua + "/" + pStCodUsua + "/" + program + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Called("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Called("AsignaEmpresa", pDataIN);
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Process("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Process("procesar", pDataIn, out pDataOut, out pStError);
        }

        public int progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Process("progreso", pDataIn, out pDataOut, out pStError);
        }

        public int procjson(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Process("procjson", pDataIn, out pDataOut, out pStError);
        }

        public int calculaRegi(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Process("calculaRegi", pDataIn, out pDataOut, out pStError);
        }

        int Process(string operation, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Called(operation, pDataIn);
            pDataOut = Answer(pDataIn);
            pStError = "";
            return 0;
        }

        List<string> RowsOf(string ProviderName)
        {
            if (!Rows.TryGetValue(ProviderName, out var rows))
                Rows[ProviderName] = rows = new List<string>();
            return rows;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Called("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (Rows)
                RowsOf(ProviderName).Add(Convert.ToString(Delta));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Called("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            lock (Rows)
            {
                LastCommand[ProviderName] = new[] { CommandText, Join(Params) };
                var rows = RowsOf(ProviderName);
                var records = Count == -1 ? rows : rows.Take(Count).ToList();
                RecsOut = records.Count;
                return Join(records);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Called("AS_DataRequest", ProviderName, Data);
            return Join(Data);
        }

        public object AS_GetProviderNames()
        {
            Called("AS_GetProviderNames");
            lock (Rows)
                return Join(Rows.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Called("AS_GetParams", ProviderName, OwnerData);
            lock (Rows)
                return LastCommand.TryGetValue(ProviderName, out var command) ? command[1] : "";
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Called("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            string start = Convert.ToString(Row);
            lock (Rows)
                return Join(RowsOf(ProviderName).Where(row => row.StartsWith(start)));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Called("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            lock (Rows)
                LastCommand[ProviderName] = new[] { CommandText, Convert.ToString(Params) };
        }
    }
}

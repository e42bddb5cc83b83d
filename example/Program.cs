// Does what a COM client does with KNmCtimp: Example.exe host port user password
using System;
using KNmCtimpBD;

class Program
{
    static int Main(string[] args)
    {
        // The host and port must be set before the first call, because ProgramLogin already goes
        // through the channel.
        var bridge = new KNmCtimp();
        bridge.Set_Appserver(args[0], args[1]);
        try
        {
            // owner and parameters go by ref to the AS_ calls, so they must be variables;
            // parameters starts as DBNull.Value rather than an array.
            object loginOut, sqlOut, owner = "example", parameters = DBNull.Value;
            string error;
            if (bridge.ProgramLogin(new object[] { args[2], args[3] }, out loginOut, out error) != 0)
            {
                Console.WriteLine("ProgramLogin failed: " + error);
                return 1;
            }
            Console.WriteLine("ProgramLogin: " + Show(loginOut));
            Console.WriteLine("BuscarFechaServidor: " + bridge.BuscarFechaServidor());
            bridge.AsignaEmpresa(new object[] { "EMP01" });
            Console.WriteLine("AsignaEmpresa: EMP01");
            int result = bridge.EjecutarSQL(new object[] { "SELECT * FROM empleados" }, out sqlOut, out error);
            Console.WriteLine("EjecutarSQL: " + result + " " + Show(sqlOut));
            int errorCount, recsOut;
            object applied = bridge.AS_ApplyUpdates("empleados", "1001;Ana", 0, out errorCount, ref owner);
            // The bridge can hand back DBNull, which Show would print as an empty string, so it is
            // named Null here.
            Console.WriteLine("AS_ApplyUpdates: " + (applied is DBNull ? "Null" : Show(applied)) + ", " + errorCount + " errors");
            object records = bridge.AS_GetRecords("empleados", -1, out recsOut, 0, "SELECT * FROM empleados", ref parameters, ref owner);
            Console.WriteLine("AS_GetRecords: " + recsOut + " rows: " + Show(records));
            return 0;
        }
        finally
        {
            // Dispose sits in finally so the channel is closed even when a call throws
            // COMException.
            bridge.Dispose();
        }
    }

    static string Show(object value)
    {
        // Arrays print as their joined items, e.g. {"ana"} prints "{ana}". Convert.ToString gives
        // "" for null.
        return value is object[] items ? "{" + string.Join(", ", items) + "}" : Convert.ToString(value);
    }
}

// Does a COM caller's part: creates KEdImeta, connects, logs in and runs a few calls once each.
// Usage: KEdImetaExample.exe host port user password
using System;
using KEdImetaBD;

class Program
{
    static int Main(string[] args)
    {
        KEdImeta server = new KEdImeta();
        // Fewer than four arguments make the args indexing throw IndexOutOfRangeException before
        // any login is made.
        server.Set_Appserver(args[0], args[1]);
        object data;
        string error;
        int login = server.ProgramLogin(new object[] { args[2], args[3] }, out data, out error);
        Console.WriteLine("ProgramLogin: " + login + " " + error);
        // A result of 1 means the login was refused, with the reason in error; the process then
        // exits with 1 and makes no further call.
        if (login == 1)
        {
            return 1;
        }
        object ownerData = "";
        int errorCount;
        Console.WriteLine("AS_ApplyUpdates: " + server.AS_ApplyUpdates("clientes", "<DATAPACKET><ROW NOMBRE=\"Ana\"/></DATAPACKET>", -1, out errorCount, ref ownerData) + " errors " + errorCount);
        // DBNull.Value stands for no parameters; Params is passed by ref, so the call may replace
        // it.
        object parameters = DBNull.Value;
        int recsOut;
        Console.WriteLine("AS_GetRecords: " + server.AS_GetRecords("clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData) + " records " + recsOut);
        Console.WriteLine("AS_GetProviderNames: " + server.AS_GetProviderNames());
        // The cast assumes data comes back as an object array; its items are joined with commas.
        Console.WriteLine("Generic: " + server.Generic(new object[] { "CONSULTA", "2026" }, out data) + " " + string.Join(",", (object[])data));
        Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
        Console.WriteLine("EjecutarSQL: " + server.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error) + " " + string.Join(",", (object[])data) + " " + error);
        // After Dispose, any call on server fails with COMException, as the tests show.
        server.Dispose();
        return 0;
    }
}

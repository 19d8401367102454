/*
 * Runs KEdImeta against the in-memory KEdImetaService on port 18090, with a new host and client
 * for each test, because xUnit builds the class once per test and disposes it afterwards. Most
 * tests log in first, then check what KEdImeta returns and which call lines the service recorded
 * in its shared Calls list. LoginAndDropSession replaces the host between a login and the next
 * call, so the dropped-session tests show which calls retry and which report the broken channel.
 * Server faults and refused replayed logins reach the caller as COMException.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KEdImetaBD;
using KEdImetaServer;
using Xunit;

// Mono's WCF breaks when parallel tests make hosts and channels.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KEdImetaBD.Tests
{
    public class KEdImetaTests : IDisposable
    {
        const int Port = 18090;
        /// <summary>
        /// The host is opened in a field initializer, so it already listens when the constructor
        /// points the client at it. Dispose aborts it so that the next test can bind the same port.
        /// </summary>
        ServiceHost host = KEdImetaService.Open(Port);
        readonly KEdImeta server = new KEdImeta();

        public KEdImetaTests()
        {
            server.Set_Appserver("localhost", Port.ToString());
        }

        /// <summary>
        /// The client is disposed before the host is aborted. If LoginAndDropSession ran, host
        /// holds the newest host.
        /// </summary>
        public void Dispose()
        {
            server.Dispose();
            host.Abort();
        }

        /// <summary>
        /// The password is always "clave", so only an empty user makes the service refuse, with
        /// result 1.
        /// </summary>
        int Login(string user, out object data, out string error)
        {
            return server.ProgramLogin(new object[] { user, "clave" }, out data, out error);
        }

        /// <summary>
        /// Asserting 0 here makes a failed login stop the test at once, not at a later call that
        /// would fault with "Sesion sin ingreso".
        /// </summary>
        void Login()
        {
            object data;
            string error;
            Assert.Equal(0, Login("ana", out data, out error));
        }

        /// <summary>
        /// Logs in as user on a new channel, then the server goes away and a new one listens on the same
        /// port. Under Mono only the first call on the old channel fails with TimeoutException.
        /// </summary>
        void LoginAndDropSession(string user)
        {
            object data;
            string error;
            server.Set_Appserver("localhost", Port.ToString());
            Login(user, out data, out error);
            // The service keeps one instance per session, so the new host knows nothing of this
            // login; a later call must log in again or fault.
            host.Abort();
            host = KEdImetaService.Open(Port);
        }

        static bool Received(string line)
        {
            // Calls is static and never cleared, so a matching line may come from an earlier test
            // in the same run.
            lock (KEdImetaService.Calls) return KEdImetaService.Calls.Contains(line);
        }

        [Fact]
        public void ProgramLoginReturnsTheServersResultDataAndError()
        {
            object data;
            string error;
            Assert.Equal(0, Login("ana", out data, out error));
            Assert.Equal(new object[] { "ana" }, data);
            Assert.Equal("", error);
            // A refused login gives result 1 and the server's text in error, not an exception.
            Assert.Equal(1, Login("", out data, out error));
            Assert.Equal("Usuario o clave vacios", error);
            Assert.Throws<COMException>(() => server.ProgramLogin("ana", out data, out error));
        }

        [Fact]
        public void ReadsThroughAProvider()
        {
            Login();
            object ownerData = "", parameters = DBNull.Value;
            int errorCount, recsOut;
            server.AS_ApplyUpdates("leer", "<DATAPACKET/>", -1, out errorCount, ref ownerData);
            Assert.Contains("leer", ((string)server.AS_GetProviderNames()).Split(','));
            Assert.Equal("<DATAPACKET/>", server.AS_GetRecords("leer", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            // The three trailing spaces show that CommandText, Params and OwnerData were all
            // logged as empty. Log would print a null input as "null", so the null CommandText and
            // DBNull parameters did not arrive as null.
            Assert.True(Received("AS_GetRecords leer -1 0   "));
            parameters = "uno";
            server.AS_GetRecords("leer", 5, out recsOut, 0, "orden", ref parameters, ref ownerData);
            Assert.True(Received("AS_GetRecords leer 5 0 orden uno "));
            // After the call, the ref parameters hold "" rather than the "uno" that was sent.
            Assert.Equal("", parameters);
            // No AS_Execute is made for "leer", so the service's parameter lookup finds nothing.
            Assert.Null(server.AS_GetParams("leer", ref ownerData));
        }

        [Fact]
        public void WritesAndActsThroughAProvider()
        {
            Login();
            object ownerData = "dueno", parameters = "p1";
            int errorCount, recsOut;
            // The service's AS_ApplyUpdates returns null, yet the caller receives DBNull.Value.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("escribir", "<DELTA/>", 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            Assert.Equal("<DELTA/>", server.AS_GetRecords("escribir", -1, out recsOut, 0, "", ref parameters, ref ownerData));
            parameters = "p2";
            server.AS_Execute("escribir", "UPDATE", ref parameters, ref ownerData);
            Assert.Equal("p2", parameters);
            Assert.Equal("dueno", ownerData);
            Assert.Equal("p2", server.AS_GetParams("escribir", ref ownerData));
            Assert.Equal("a,b", server.AS_DataRequest("escribir", new object[] { "a", "b" }));
            // DBNull.Value comes back as "", the join of no items. A plain string fails with
            // InvalidCastException rather than COMException.
            Assert.Equal("", server.AS_DataRequest("escribir", DBNull.Value));
            Assert.Throws<InvalidCastException>(() => server.AS_DataRequest("escribir", "a"));
            Assert.Equal("fila", server.AS_RowRequest("escribir", "fila", 1, ref ownerData));
        }

        [Fact]
        public void GenericReturnsTheServersResultAndData()
        {
            Login();
            object data;
            Assert.Equal(2, server.Generic(new object[] { "x", "y" }, out data));
            Assert.Equal(new object[] { "x", "y" }, data);
            // DBNull.Value reaches the server as a one-item array holding "", so the echo returns
            // 1 and that array.
            Assert.Equal(1, server.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, data);
        }

        [Fact]
        public void BuscarFechaServidorReturnsTheServersDate()
        {
            Login();
            // One minute either way is allowed, since the date comes from the server's clock on
            // this machine.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void SessionSettingsReachTheServer()
        {
            Login();
            server.AsignaEmpresa(new object[] { "EMP01", "2026" });
            server.ActualizarSalidas("PRG07");
            Assert.True(Received("AsignaEmpresa EMP01,2026"));
            Assert.True(Received("ActualizarSalidas PRG07"));
        }

        [Fact]
        public void BuscarPathProgramaArregloReturnsThePaths()
        {
            Login();
            object paths;
            server.BuscarPathProgramaArreglo(new object[] { "NOM01", "NOM02" }, "-p", "A", "ana", out paths);
            Assert.Equal(new object[] { "NOM01", "NOM02" }, paths);
            Assert.True(Received("BuscarPathProgramaArreglo NOM01,NOM02 -p A ana"));
        }

        [Fact]
        public void GenerarRMTReturnsTheServersResult()
        {
            Login();
            Assert.Equal(3, server.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQLReturnsTheServersResultDataAndError()
        {
            Login();
            object data;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 1" }, data);
            Assert.Equal("", error);
        }

        [Fact]
        public void ProcesarStartsAndProgresoPolls()
        {
            Login();
            object data;
            string error;
            Assert.Equal(0, server.Procesar(new object[] { "NOMINA" }, out data, out error));
            Assert.Equal(new object[] { "NOMINA" }, data);
            Assert.Equal(0, server.Progreso(new object[] { "NOMINA", "1" }, out data, out error));
            Assert.Equal(new object[] { "NOMINA", "1" }, data);
            Assert.Equal("", error);
        }

        [Fact]
        public void DroppedSessionReconnectsOnlyWhereTheCodeRetries()
        {
            object data;
            string error;
            LoginAndDropSession("ana");
            // Generic does not retry. Under Mono, the timeout on the old channel becomes a
            // COMException carrying this text.
            COMException ex = Assert.Throws<COMException>(() => server.Generic(new object[] { "x" }, out data));
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
            LoginAndDropSession("ana");
            // The login still returns 0, but data is 0 and error holds the timeout text, so the
            // caller must check error as well.
            Assert.Equal(0, Login("ana", out data, out error));
            Assert.Equal(0, data);
            Assert.Contains("timed out", error);
            LoginAndDropSession("ana");
            // EjecutarSQL succeeds after the drop, so it reconnects and replays the login. Generic
            // then works on that new session, and its result 1 is the length of the input.
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 1" }, data);
            Assert.Equal(1, server.Generic(new object[] { "x" }, out data));
        }

        [Fact]
        public void RefusedReplayedLoginBecomesCOMException()
        {
            object data;
            string error;
            LoginAndDropSession("");
            // The replayed login uses the last user, here empty. The service's refusal text
            // becomes the whole COMException message.
            COMException ex = Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            Assert.Equal("Usuario o clave vacios", ex.Message);
        }

        [Fact]
        public void ServerFaultBecomesCOMExceptionWithItsText()
        {
            object data;
            // Without a login, the service throws its fault, and the fault's text is passed on
            // unchanged as the message.
            COMException ex = Assert.Throws<COMException>(() => server.Generic(new object[] { "x" }, out data));
            Assert.Equal("Sesion sin ingreso", ex.Message);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            // Disposing a client that never had Set_Appserver called must not throw.
            new KEdImeta().Dispose();
            Login();
            server.Dispose();
            object data;
            // After Dispose, the same client's calls fail with COMException whose message names
            // ObjectDisposedException.
            COMException ex = Assert.Throws<COMException>(() => server.Generic(new object[] { "x" }, out data));
            Assert.Contains("ObjectDisposedException", ex.Message);
        }
    }
}

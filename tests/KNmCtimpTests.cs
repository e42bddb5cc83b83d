using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using KactusServer;
using KNmCtimpBD;
using Xunit;

public class KNmCtimpTests : IDisposable
{
    const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
    const string NoLogin = "No hay sesion: ingrese con ProgramLogin antes de llamar ";
    const string EmptyUser = "Usuario vacio: ingreso rechazado";

    readonly int port;
    ServiceHost host;
    readonly KNmCtimp bridge = new KNmCtimp();
    /// <summary>
    /// The server's store and Log are static and shared by every host and test, so each test gets
    /// its own provider name and never sees rows another test applied.
    /// </summary>
    readonly string provider = "prov" + Guid.NewGuid().ToString("N");
    object owner = "owner";

    // Mono's stand-in hosts wait for connections on pool threads, and the waits of aborted hosts
    // linger. With the pool at its minimum, a host can stop taking new connections while one of its
    // sessions is busy, and the bridge's reconnect then hangs, so the pool starts larger.
    static KNmCtimpTests()
    {
        ThreadPool.SetMinThreads(64, 64);
    }

    public KNmCtimpTests()
    {
        // Port 0 lets the OS pick a free loopback port. The listener is stopped so the host can
        // bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        host = KactusService.Start(port);
        bridge.Set_Appserver("localhost", port.ToString());
    }

    public void Dispose()
    {
        // Abort drops the host at once, without waiting for the bridge's open session to close.
        host.Abort();
    }

    int Login(string user)
    {
        return bridge.ProgramLogin(new object[] { user, "clave" }, out _, out _);
    }

    void RestartServer()
    {
        // The new host keeps the same port, so the bridge's address stays valid. Its per-session
        // service starts with no user, and the bridge's old channel no longer answers.
        host.Abort();
        host = KactusService.Start(port);
    }

    // The server stalls on its calls for a second and a half, while the bridge's channel waits
    // half a second for a reply.
    void StallServer()
    {
        var held = new ManualResetEventSlim();
        // Every server call first locks Log in Called, so holding that lock for 1500 ms outlasts
        // the 500 ms timeout.
        Task.Run(() => { lock (KactusService.Log) { held.Set(); Thread.Sleep(1500); } });
        // The lock is taken before any call is made, so no call can slip through ahead of the
        // stall.
        held.Wait();
        // This reads the bridge's private field "com" by name, so renaming that field breaks these
        // tests.
        var channel = typeof(KNmCtimp).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bridge);
        ((IContextChannel)channel).OperationTimeout = TimeSpan.FromMilliseconds(500);
    }

    static bool Logged(string line)
    {
        // Server threads add to Log at the same time, so reads take the same lock.
        lock (KactusService.Log)
            return KactusService.Log.Contains(line);
    }

    [Fact]
    public void ProgramLogin_ReturnsServerAnswerAndRejectsNonArrayInput()
    {
        Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana", "clave" }, out var dataOut, out var error));
        Assert.Equal(new object[] { "ana" }, (object[])dataOut);
        Assert.Equal(1, bridge.ProgramLogin(new object[] { "", "clave" }, out dataOut, out error));
        Assert.Equal(EmptyUser, error);
        Assert.Throws<COMException>(() => bridge.ProgramLogin("ana", out dataOut, out error));
    }

    [Fact]
    public void Generic_HandsOnInputAndReturnsServerOutput()
    {
        Login("ana");
        Assert.Equal(0, bridge.Generic(new object[] { "x", 7 }, out var dataOut));
        // The stub appends the session's user and company, and the company stays "" until
        // AsignaEmpresa is called.
        Assert.Equal(new object[] { "x", 7, "ana", "" }, (object[])dataOut);
    }

    [Fact]
    public void EjecutarSQL_HandsOnInputAndReturnsServerOutput()
    {
        Login("ana");
        Assert.Equal(0, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out var dataOut, out var error));
        Assert.Equal(new object[] { "SELECT 1", "ana", "" }, (object[])dataOut);
        Assert.Equal("", error);
    }

    /// <summary>
    /// dataIn is typed object so the bridge's methods convert to this delegate. Method.Name is sent
    /// as the input.
    /// </summary>
    delegate int Operation(object dataIn, out object dataOut, out string error);

    [Fact]
    public void ProcessCalls_HandOnInputAndReturnServerOutput()
    {
        Login("ana");
        foreach (Operation operation in new Operation[] { bridge.procesar, bridge.progreso, bridge.procjson, bridge.calculaRegi })
        {
            Assert.Equal(0, operation(new object[] { operation.Method.Name }, out var dataOut, out var error));
            Assert.Equal(new object[] { operation.Method.Name, "ana", "" }, (object[])dataOut);
        }
    }

    [Fact]
    public void GenerarRMT_ReturnsServerCountOfItems()
    {
        Login("ana");
        Assert.Equal(3, bridge.GenerarRMT(new object[] { "a", "b", "c" }));
    }

    [Fact]
    public void AsignaEmpresa_CompanyShowsInLaterCall()
    {
        Login("ana");
        bridge.AsignaEmpresa(new object[] { "EMP07" });
        bridge.Generic(new object[0], out var dataOut);
        Assert.Equal(new object[] { "ana", "EMP07" }, (object[])dataOut);
    }

    [Fact]
    public void BuscarPathProgramaArreglo_ReturnsOnePathPerProgram()
    {
        Login("ana");
        bridge.BuscarPathProgramaArreglo(new object[] { "NM01", "NM02" }, "-x", "A", "u9", out var dataOut);
        Assert.Equal(new object[] { "/A/u9/NM01.exe -x", "/A/u9/NM02.exe -x" }, (object[])dataOut);
    }

    [Fact]
    public void ActualizarSalidas_ReachesServer()
    {
        Login("ana");
        bridge.ActualizarSalidas(provider);
        Assert.True(Logged("ActualizarSalidas(\"" + provider + "\")"));
    }

    [Fact]
    public void BuscarFechaServidor_ReturnsServerTime()
    {
        Login("ana");
        Assert.InRange(bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void AppliedRowsComeBackFromGetRecords()
    {
        Login("ana");
        // The stub returns null, and the bridge gives it back as DBNull.Value.
        Assert.Equal(DBNull.Value, bridge.AS_ApplyUpdates(provider, "1;Ana", 0, out var errorCount, ref owner));
        bridge.AS_ApplyUpdates(provider, "2;Luis", 0, out errorCount, ref owner);
        Assert.Equal(0, errorCount);
        object parameters = DBNull.Value;
        Assert.Equal("1;Ana, 2;Luis", bridge.AS_GetRecords(provider, -1, out var recsOut, 0, "SELECT", ref parameters, ref owner));
        Assert.Equal(2, recsOut);
        Assert.Equal("owner", owner);
    }

    [Fact]
    public void GetRecords_SendsNullCommandAsEmptyAndWrapsParams()
    {
        Login("ana");
        object parameters = DBNull.Value;
        bridge.AS_GetRecords(provider, -1, out _, 0, null, ref parameters, ref owner);
        Assert.True(Logged("AS_GetRecords(\"" + provider + "\", -1, 0, \"\", {\"\"}, \"owner\")"));
        Assert.Equal("", parameters);
        parameters = 5;
        bridge.AS_GetRecords(provider, -1, out _, 0, "Q", ref parameters, ref owner);
        Assert.True(Logged("AS_GetRecords(\"" + provider + "\", -1, 0, \"Q\", {5}, \"owner\")"));
        Assert.Equal("", parameters);
    }

    [Fact]
    public void DataRequest_SendsDBNullAsOneEmptyItem()
    {
        Login("ana");
        Assert.Equal("", bridge.AS_DataRequest(provider, DBNull.Value));
        Assert.True(Logged("AS_DataRequest(\"" + provider + "\", {\"\"})"));
        Assert.Equal("a, b", bridge.AS_DataRequest(provider, new object[] { "a", "b" }));
    }

    [Fact]
    public void ProviderCalls_ReachServerStore()
    {
        Login("ana");
        bridge.AS_ApplyUpdates(provider, "1;Ana", 0, out _, ref owner);
        bridge.AS_ApplyUpdates(provider, "2;Luis", 0, out _, ref owner);
        Assert.Contains(provider, ((string)bridge.AS_GetProviderNames()).Split(new[] { ", " }, StringSplitOptions.None));
        Assert.Equal("2;Luis", bridge.AS_RowRequest(provider, "2;", 0, ref owner));
        object parameters = "id=2";
        bridge.AS_Execute(provider, "DELETE", ref parameters, ref owner);
        Assert.Equal("id=2", bridge.AS_GetParams(provider, ref owner));
    }

    [Fact]
    public void ServerFault_ReachesCallerAsCOMException()
    {
        // The new session has no login, so the server faults, and the fault text becomes the
        // COMException message.
        var fault = Assert.Throws<COMException>(() => bridge.Generic(new object[0], out _));
        Assert.Equal(NoLogin + "Generic", fault.Message);
    }

    [Fact]
    public void DroppedConnection_RetryingCallsReconnectAndReplayLogin()
    {
        Login("ana");
        RestartServer();
        var error = Assert.Throws<COMException>(() => bridge.EjecutarSQL(new object[] { "SELECT 1" }, out _, out _));
        // A retrying call fails once after the restart, with two spaces between the type name and
        // the text. Non-retrying calls carry no spaces.
        Assert.Equal(typeof(TimeoutException).FullName + "  " + Inactivity, error.Message);
        Assert.Equal(0, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out var dataOut, out _));
        // "ana" in the answer shows the login was replayed on the new channel.
        Assert.Equal(new object[] { "SELECT 1", "ana", "" }, (object[])dataOut);
        RestartServer();
        object parameters = DBNull.Value;
        // AS_GetRecords gets its answer in the same call after a restart, and this provider has no
        // rows.
        Assert.Equal("", bridge.AS_GetRecords(provider, -1, out _, 0, "SELECT", ref parameters, ref owner));
    }

    [Fact]
    public void TimedOutWrites_AreNotSentAgain()
    {
        Login("ana");
        StallServer();
        var error = Assert.Throws<COMException>(() => bridge.AS_ApplyUpdates(provider, "1;Ana", 0, out _, ref owner));
        Assert.Equal(typeof(TimeoutException).FullName + Inactivity, error.Message);
        object parameters = DBNull.Value;
        // The stalled write still reaches the server once the lock is released. A single "1;Ana"
        // afterwards shows it was sent only once.
        SpinWait.SpinUntil(() => Logged("AS_ApplyUpdates(\"" + provider + "\", \"1;Ana\", 0, \"owner\")"), 5000);
        Assert.Equal("1;Ana", bridge.AS_GetRecords(provider, -1, out _, 0, "SELECT", ref parameters, ref owner));
        StallServer();
        error = Assert.Throws<COMException>(() => bridge.EjecutarSQL(new object[] { provider }, out _, out _));
        Assert.Equal(typeof(TimeoutException).FullName + "  " + Inactivity, error.Message);
    }

    [Fact]
    public void DroppedConnection_NonRetryingCallReportsInactivity()
    {
        Login("ana");
        RestartServer();
        var error = Assert.Throws<COMException>(() => bridge.Generic(new object[0], out _));
        Assert.Equal(typeof(TimeoutException).FullName + Inactivity, error.Message);
    }

    [Fact]
    public void DroppedConnection_FailedReplayedLoginCarriesServerText()
    {
        // The login is refused, yet the bridge replays it on reconnect, and the refusal text
        // surfaces as the error.
        Login("");
        RestartServer();
        var error = Assert.Throws<COMException>(() => bridge.EjecutarSQL(new object[0], out _, out _));
        Assert.Equal(EmptyUser, error.Message);
    }

    [Fact]
    public void Dispose_ClosesChannel()
    {
        Login("ana");
        bridge.Dispose();
        Assert.Throws<COMException>(() => bridge.Generic(new object[0], out _));
    }
}

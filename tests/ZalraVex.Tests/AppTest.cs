using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using ZalraVex.Languages;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalraVex.Tests;

/// <summary>
/// The membership server stand-in, on a free port of 127.0.0.1; the app is pointed at it.
/// </summary>
public sealed class ServerFixture : IDisposable
{
    private static readonly int Port = FreePort();
    private readonly List<string> log = new();
    private Process server;

    public ServerFixture()
    {
        Environment.SetEnvironmentVariable("ZALRAVEX_SERVER_URL", $"http://127.0.0.1:{Port}");
        Restart();
    }

    internal static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Starts the server again, with its seed data as shipped.
    /// </summary>
    public void Restart()
    {
        Dispose();
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "ZalraVex.sln")))
            root = Path.GetDirectoryName(root);
        string dll = Directory.GetFiles(Path.Combine(root, "stubs", "MembershipServer", "bin"), "MembershipServer.dll", SearchOption.AllDirectories)
            .OrderByDescending(File.GetLastWriteTimeUtc).First();
        server = Process.Start(new ProcessStartInfo("dotnet", [dll, "--urls", $"http://127.0.0.1:{Port}"]) { RedirectStandardOutput = true });
        lock (log)
            log.Clear();
        server.OutputDataReceived += (_, e) => { lock (log) log.Add(e.Data ?? ""); };
        server.BeginOutputReadLine();
        WaitForLine("LISTENING");
    }

    /// <summary>
    /// The last line the server wrote that starts with the prefix, waited for up to 15 s.
    /// </summary>
    public string WaitForLine(string prefix)
    {
        var end = DateTime.UtcNow.AddSeconds(15);
        while (DateTime.UtcNow < end)
        {
            lock (log)
                if (log.LastOrDefault(l => l.StartsWith(prefix)) is string line)
                    return line;
            Thread.Sleep(50);
        }
        throw new TimeoutException($"the server wrote no line starting with {prefix}");
    }

    public int Count(string line)
    {
        lock (log)
            return log.Count(l => l == line);
    }

    public void Dispose()
    {
        if (server is { HasExited: false })
            server.Kill();
        server?.WaitForExit();
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<ServerFixture>
{
}

/// <summary>
/// A test drives the app on the phone stand-in, started as the phone starts it, with a fresh phone
/// storage unless it restarts the phone.
/// </summary>
[Collection("app")]
public abstract class AppTest : IDisposable
{
    protected readonly ServerFixture Server;
    private readonly string storage = Directory.CreateTempSubdirectory("zalravex").FullName;
    private Phone.Phone phone;

    protected AppTest(ServerFixture server)
    {
        Server = server;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", storage);
        Environment.SetEnvironmentVariable("ZALRAVEX_LOCATION", null);
        // A device set to English.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
    }

    /// <summary>
    /// Switches the phone on (again, keeping its storage) and gives back the first screen.
    /// </summary>
    protected string Start(string location = null)
    {
        phone?.Dispose();
        Environment.SetEnvironmentVariable("ZALRAVEX_LOCATION", location);
        Lang.Culture = null;
        phone = new Phone.Phone();
        return phone.Start();
    }

    /// <summary>
    /// Runs the commands and gives back the last screen.
    /// </summary>
    protected string Do(params string[] commands)
    {
        string screen = null;
        foreach (var command in commands)
            screen = phone.Do(command);
        return screen;
    }

    protected const string Mario = "mario.rossi@zalravex.example";
    protected const string Laura = "laura.bianchi+young@zalravex.example";
    protected const string Paolo = "paolo.verdi@zalravex.example";
    protected const string Giulia = "giulia.neri@zalravex.example";

    protected string Login(string email, string password) =>
        Do($"type {Lang.Email} = {email}", $"type {Lang.Password} = {password}", $"tap {Lang.Login}");

    protected string LoginMario() => Login(Mario, "Password1!");

    /// <summary>
    /// The line of the screen that starts with the text.
    /// </summary>
    protected static string Line(string screen, string start) => screen.Split('\n').FirstOrDefault(l => l.StartsWith(start)) ?? "";

    /// <summary>
    /// Where each text first stands on the screen, to check their order.
    /// </summary>
    protected static void InOrder(string screen, params string[] texts)
    {
        var at = texts.Select(t => screen.IndexOf(t, StringComparison.Ordinal)).ToList();
        Assert.DoesNotContain(-1, at);
        Assert.Equal(at.Order(), at);
    }

    public void Dispose()
    {
        phone?.Dispose();
        Directory.Delete(storage, true);
    }
}

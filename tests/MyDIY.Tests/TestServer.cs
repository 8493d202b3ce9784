using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace MyDIY.Tests;

/// <summary>The stand-in server (stubs/Server) on a free loopback port with a data file of its own; MYDIY_DEV_URL points to it.</summary>
public sealed class TestServer : IDisposable
{
    readonly Process _process;

    public TestServer() : this(null) { }

    /// <summary>With <paramref name="data"/>, the server starts on that JSON data instead of its seed.</summary>
    internal TestServer(string? data)
    {
        var url = FreeUrl();
        var file = Path.Combine(Path.GetTempPath(), $"mydiy-server-{Guid.NewGuid():N}.json");
        if (data != null) File.WriteAllText(file, data);
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "MyDIY.Server.dll"), "--urls", url, "--data", file }) start.ArgumentList.Add(a);
        _process = Process.Start(start)!;
        _process.BeginOutputReadLine();
        using var client = new HttpClient();
        for (var i = 0; ; i++)
        {
            try { client.GetAsync(url + "/api/recettes").Wait(); break; }
            catch when (i < 200) { Thread.Sleep(100); }
        }
        Environment.SetEnvironmentVariable("MYDIY_DEV_URL", url);
    }

    /// <summary>An address where nothing listens.</summary>
    public static string FreeUrl()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        var port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return $"http://127.0.0.1:{port}";
    }

    public void Dispose()
    {
        _process.Kill(entireProcessTree: true);
        _process.WaitForExit();
    }
}

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<TestServer> { }

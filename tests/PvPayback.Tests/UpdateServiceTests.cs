/*
 * Tests UpdateService.CheckAsync against a local HttpListener that serves a given release.json,
 * using an Android 1.0.0 environment and a Launcher that only records the URIs it is asked to
 * open. A newer release that lists an android file must be offered, with its download URI built as
 * "downloads/android" under the server address. An equal version must count as up to date with no
 * update. A port with nothing listening must give an error instead of an up-to-date result.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using PvPayback.Core.Versioning;
using PvPayback.Shared.Services;

namespace PvPayback.Tests;

public class UpdateServiceTests
{
    internal const string NewerRelease = """{"appVersion":"1.1.0","files":{"android":{"file":"pvpayback-1.1.0.apk","size":5767168}}}""";
    private static readonly AppEnvironment Android = new(new AppVersionInfo(new Version(1, 0, 0, 0), 0), AppPlatform.Android);

    [Fact]
    public async Task NewerReleaseWithAFileForThePlatform_IsOffered()
    {
        var server = Serve(NewerRelease);

        var result = await new UpdateService(Android, server, new Launcher()).CheckAsync();

        Assert.False(result.IsUpToDate);
        Assert.Equal("1.1.0", result.Update?.Version);
        Assert.Equal(new Uri(server, "downloads/android"), result.Update?.Download);
    }

    [Fact]
    public async Task SameVersion_IsUpToDate()
    {
        var server = Serve("""{"appVersion":"1.0.0","files":{"android":{"file":"pvpayback-1.0.0.apk","size":1}}}""");

        var result = await new UpdateService(Android, server, new Launcher()).CheckAsync();

        Assert.True(result.IsUpToDate);
        Assert.Null(result.Update);
    }

    [Fact]
    public async Task NothingListening_GivesAnError()
    {
        var result = await new UpdateService(Android, new Uri($"http://127.0.0.1:{FreePort()}/"), new Launcher()).CheckAsync();

        Assert.False(result.IsUpToDate);
        Assert.NotNull(result.Error);
    }

    /// <summary>An update server on 127.0.0.1 that serves the release file.</summary>
    internal static Uri Serve(string releaseJson)
    {
        var prefix = $"http://127.0.0.1:{FreePort()}/";
        var listener = new HttpListener { Prefixes = { prefix } };
        listener.Start();
        // Requests are answered one at a time on a background task, so Serve returns as soon as
        // the listener has started.
        _ = Task.Run(async () =>
        {
            while (true)
            {
                var context = await listener.GetContextAsync();
                // Only the path "/release.json" gets the JSON; any other path gets an empty body,
                // which the next line turns into a 404.
                var body = context.Request.Url?.AbsolutePath == "/release.json" ? Encoding.UTF8.GetBytes(releaseJson) : [];
                context.Response.StatusCode = body.Length > 0 ? 200 : 404;
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
        return new Uri(prefix);
    }

    private static int FreePort()
    {
        // Binding to port 0 lets the OS choose an unused loopback port; stopping the socket
        // releases it for the caller to use.
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        var port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }

    internal sealed class Launcher : IExternalLauncher
    {
        public List<Uri> Opened { get; } = [];

        public Task OpenAsync(Uri uri)
        {
            Opened.Add(uri);
            return Task.CompletedTask;
        }
    }
}

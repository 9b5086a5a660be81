/*
 * Starts the local HTTP sensor API from a CoreHost on a free loopback port and checks it from
 * outside, with HttpClient or a raw TcpClient. StartApi loads the general settings first. It then
 * changes the API settings through LocalApiSettingsStore and saves them before Start, so the
 * service picks up the saved port and flags. The tests cover the endpoints and their error codes,
 * a request the listener rejects, the token check with remote access on, and a port that is
 * already taken.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using WelneLia.Core.Configuration;
using WelneLia.Core.Services;
using WelneLia.Platform.Abstractions;
using Xunit;

namespace WelneLia.Tests;

public class LocalSensorApiTests
{
    private static readonly HttpClient Http = new();

    internal static int FreePort()
    {
        // Port 0 makes the system pick a free port, which is read and then released. The number is
        // only known to have been free at that moment, and another process can take it before the
        // API binds.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// The host is returned still open; the caller owns it and disposes it with using.
    /// </summary>
    private static (CoreHost Host, int Port) StartApi(TestSensorSource source, Action<LocalApiSettings> configure)
    {
        var host = new CoreHost(s => s.AddSingleton<ISensorProvider>(source));
        host.Get<SettingsStore>().Load();
        var store = host.Get<LocalApiSettingsStore>();
        var settings = store.Load();
        settings.Port = FreePort();
        configure(settings);
        store.Save(settings);
        host.Get<LocalSensorApiService>().Start();
        return (host, settings.Port);
    }

    [Fact]
    public async Task The_endpoints_answer_with_the_latest_snapshot_and_stored_history()
    {
        // One cpu sensor at 97 %, after one cycle. /api/sensors lists it as Critical, history
        // holds one stored reading with or without minutes=5, and quicklook counts one active
        // alert.
        var source = new TestSensorSource();
        source.Values[TestSensorSource.Sensor("cpu", "%")] = 97;
        var (host, port) = StartApi(source, _ => { });
        using var _ = host;
        await host.Get<MonitoringService>().StartAsync();
        var url = $"http://127.0.0.1:{port}";

        using (var health = JsonDocument.Parse(await Http.GetStringAsync(url + "/api/health")))
            Assert.Equal("ok", health.RootElement.GetProperty("status").GetString());

        using (var sensors = JsonDocument.Parse(await Http.GetStringAsync(url + "/api/sensors")))
        {
            var cpu = Assert.Single(sensors.RootElement.EnumerateArray());
            Assert.Equal("cpu", cpu.GetProperty("id").GetString());
            Assert.Equal(97, cpu.GetProperty("value").GetDouble());
            Assert.Equal("Critical", cpu.GetProperty("severity").GetString());
        }

        using (var history = JsonDocument.Parse(await Http.GetStringAsync(url + "/api/history/cpu")))
            Assert.Equal(1, history.RootElement.GetArrayLength());
        using (var history = JsonDocument.Parse(await Http.GetStringAsync(url + "/api/history/cpu?minutes=5")))
            Assert.Equal(1, history.RootElement.GetArrayLength());
        // minutes=0 is refused with 400, an unknown path gives 404, and a POST to the GET-only
        // health endpoint gives 405.
        Assert.Equal(HttpStatusCode.BadRequest, (await Http.GetAsync(url + "/api/history/cpu?minutes=0")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await Http.GetAsync(url + "/api/nothing")).StatusCode);
        Assert.Equal(HttpStatusCode.MethodNotAllowed, (await Http.PostAsync(url + "/api/health", null)).StatusCode);

        using (var quicklook = JsonDocument.Parse(await Http.GetStringAsync(url + "/api/quicklook")))
        {
            Assert.Equal(97, quicklook.RootElement.GetProperty("cpuLoadPercent").GetDouble());
            Assert.Equal(1, quicklook.RootElement.GetProperty("activeAlertCount").GetInt32());
        }
        using (var alerts = JsonDocument.Parse(await Http.GetStringAsync(url + "/api/alerts")))
            Assert.Equal("cpu", Assert.Single(alerts.RootElement.EnumerateArray()).GetProperty("sensorId").GetString());

        // Stop frees the port, and a second Stop changes nothing.
        host.Get<LocalSensorApiService>().Stop();
        host.Get<LocalSensorApiService>().Stop();
        // After Stop nothing accepts the connection, so GetAsync throws instead of returning a
        // status code.
        await Assert.ThrowsAsync<HttpRequestException>(() => Http.GetAsync(url + "/api/health"));
    }

    [Fact]
    public async Task A_request_the_listener_refuses_leaves_the_api_answering()
    {
        var (host, port) = StartApi(new TestSensorSource(), _ => { });
        using var _ = host;
        // A POST with no body and no Content-Length: the listener itself answers 411 and closes the response.
        using (var client = new TcpClient())
        {
            await client.ConnectAsync(IPAddress.Loopback, port);
            var stream = client.GetStream();
            await stream.WriteAsync("POST /api/health HTTP/1.1\r\nHost: localhost\r\nConnection: close\r\n\r\n"u8.ToArray());
            // Only the status line is read, and it must carry 411.
            Assert.Contains(" 411 ", await new StreamReader(stream).ReadLineAsync());
        }

        // An ordinary request afterwards still gets 200, so the rejected one did not stop the
        // listener.
        Assert.Equal(HttpStatusCode.OK, (await Http.GetAsync($"http://127.0.0.1:{port}/api/health")).StatusCode);
    }

    [Fact]
    public async Task With_remote_access_requests_need_the_token()
    {
        var (host, port) = StartApi(new TestSensorSource(), s =>
        {
            s.RemoteAccessEnabled = true;
            s.CompanionEnabled = false;
        });
        using var _ = host;
        var token = host.Get<LocalSensorApiService>().Settings.ApiToken;
        var url = $"http://127.0.0.1:{port}/api/health";

        // A missing or wrong token gives 401, and the token in the query string gives 200. The
        // Bearer request gets 404 rather than 401, which shows the header token passed the check
        // before the route lookup.
        Assert.Equal(HttpStatusCode.Unauthorized, (await Http.GetAsync(url)).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await Http.GetAsync(url + "?token=wrong")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await Http.GetAsync(url + "?token=" + token)).StatusCode);
        using var request = new HttpRequestMessage(HttpMethod.Get, $"http://127.0.0.1:{port}/api/companion");
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        // Companion is off, so its endpoint is not there.
        Assert.Equal(HttpStatusCode.NotFound, (await Http.SendAsync(request)).StatusCode);
    }

    [Fact]
    public void A_port_in_use_leaves_the_api_off_and_the_program_going()
    {
        // This listener holds the port for the whole test, so the API cannot bind it. StartApi
        // must still return, and Settings keeps the port that was asked for.
        var taken = new TcpListener(IPAddress.Loopback, 0);
        taken.Start();
        try
        {
            var port = ((IPEndPoint)taken.LocalEndpoint).Port;
            var (host, _) = StartApi(new TestSensorSource(), s => s.Port = port);
            using var _ = host;
            Assert.Equal(port, host.Get<LocalSensorApiService>().Settings.Port);
        }
        finally
        {
            taken.Stop();
        }
    }
}

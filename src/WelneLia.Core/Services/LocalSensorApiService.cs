/*
 * Serves read-only JSON over HttpListener. Start loads the stored settings, registers either
 * loopback prefixes or, with remote access, a wildcard prefix, and starts a background loop that
 * finishes each request before it takes the next. Answer checks the token, then the method, then
 * routes by path to the monitoring service's latest snapshot or to the database. ServeAsync
 * serializes the result and closes every response. Stop and Dispose close the listener, which ends
 * the loop.
 */
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using WelneLia.Core.Configuration;
using WelneLia.Core.Data;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// The local HTTP API: read-only JSON about the latest sensor snapshot, recent alerts and stored
/// history. It listens on 127.0.0.1, or on every interface with remote access, where each request
/// must carry the API token as "Authorization: Bearer TOKEN" or "?token=".
/// </summary>
public sealed class LocalSensorApiService : IDisposable
{
    /// <summary>
    /// The Web defaults give camelCase property names, and the enum converter writes severities as
    /// names rather than numbers.
    /// </summary>
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        Converters = { new JsonStringEnumConverter() },
    };

    private readonly LocalApiSettingsStore _store;
    private readonly MonitoringService _monitoring;
    private readonly DatabaseService _database;
    private readonly ILogger<LocalSensorApiService> _logger;
    private HttpListener? _listener;

    public LocalSensorApiService(
        LocalApiSettingsStore store,
        MonitoringService monitoring,
        DatabaseService database,
        ILogger<LocalSensorApiService> logger)
    {
        _store = store;
        _monitoring = monitoring;
        _database = database;
        _logger = logger;
    }

    /// <summary>
    /// The settings the API was last started with.
    /// </summary>
    public LocalApiSettings Settings { get; private set; } = new();

    /// <summary>
    /// Reads the stored settings and, when enabled, listens on their port. A port that cannot be
    /// taken is logged and the API stays off.
    /// </summary>
    public void Start()
    {
        // Stopping first lets Start be called again to apply changed settings without leaving the
        // previous listener open.
        Stop();
        Settings = _store.Load();
        if (!Settings.Enabled)
            return;

        var listener = new HttpListener();
        if (Settings.RemoteAccessEnabled)
        {
            // The + wildcard takes every host name on the port, and a failure to register it
            // surfaces as the HttpListenerException caught below.
            listener.Prefixes.Add($"http://+:{Settings.Port}/");
        }
        else
        {
            // Both loopback spellings are registered so that a request matches a prefix whichever
            // host it names.
            listener.Prefixes.Add($"http://127.0.0.1:{Settings.Port}/");
            listener.Prefixes.Add($"http://localhost:{Settings.Port}/");
        }

        try
        {
            listener.Start();
        }
        catch (HttpListenerException ex)
        {
            _logger.LogWarning("Local API could not listen on port {Port}: {Reason}", Settings.Port, ex.Message);
            // Closing releases the prefixes of the listener that never started.
            listener.Close();
            return;
        }

        _listener = listener;
        // The loop is not awaited; it runs until the listener is closed and handles its own
        // errors.
        _ = ServeAsync(listener);
    }

    public void Stop()
    {
        // Clearing the field before closing means a later Stop finds no listener, and the close
        // makes the pending GetContextAsync throw, which ends ServeAsync.
        var listener = _listener;
        _listener = null;
        listener?.Close();
    }

    public void Dispose() => Stop();

    private async Task ServeAsync(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync().ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is HttpListenerException or ObjectDisposedException or InvalidOperationException)
            {
                // Stop closed the listener.
                return;
            }

            try
            {
                // Any exception from Answer or from the write is logged and becomes a 500 when the
                // status can still be set.
                var (status, body) = Answer(context.Request);
                var bytes = JsonSerializer.SerializeToUtf8Bytes(body, Json);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                await context.Response.OutputStream.WriteAsync(bytes).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Local API request {Path} failed", context.Request.Url?.AbsolutePath);
                try
                {
                    context.Response.StatusCode = 500;
                }
                catch (Exception)
                {
                    // The response was already sent or closed; the loop goes on with the next request.
                }
            }
            finally
            {
                // Closing in finally ends every response, failed ones included, so no client is
                // left waiting.
                context.Response.Close();
            }
        }
    }

    private (int Status, object Body) Answer(HttpListenerRequest request)
    {
        // The token is checked before anything else and only with remote access on; loopback
        // requests need none.
        if (Settings.RemoteAccessEnabled && !HasToken(request))
            return (401, new { error = "unauthorized" });
        if (request.HttpMethod != "GET")
            return (405, new { error = "method not allowed" });

        // Trailing slashes are trimmed, so "/api/sensors/" matches "/api/sensors", and a bare "/"
        // becomes empty and ends as 404.
        var path = request.Url!.AbsolutePath.TrimEnd('/');
        var snapshot = _monitoring.LastSnapshot;
        switch (path)
        {
            case "/api/health":
                return (200, new { status = "ok", timeUtc = DateTime.UtcNow });
            case "/api/sensors":
                return (200, Sensors(snapshot));
            case "/api/quicklook":
                return (200, QuicklookMetricsHelper.FromSnapshot(snapshot, ActiveAlertCount(snapshot)));
            // With the companion off this case does not match, and the request falls through to
            // 404.
            case "/api/companion" when Settings.CompanionEnabled:
                return (200, new
                {
                    hostName = Environment.MachineName,
                    quicklook = QuicklookMetricsHelper.FromSnapshot(snapshot, ActiveAlertCount(snapshot)),
                    activeAlertCount = ActiveAlertCount(snapshot),
                });
            case "/api/alerts":
                return (200, _database.GetRecentAlerts(DateTime.UtcNow.AddHours(-24)));
        }

        if (path.StartsWith("/api/history/", StringComparison.Ordinal))
        {
            var sensorId = Uri.UnescapeDataString(path["/api/history/".Length..]);
            var minutesText = request.QueryString["minutes"];
            // Without minutes the window is 60; for example, "?minutes=15" returns readings from
            // 15 minutes ago until now, while "0", "-5" or "abc" give 400.
            var minutes = 60;
            if (minutesText is not null && (!int.TryParse(minutesText, out minutes) || minutes < 1))
                return (400, new { error = "minutes must be a whole number of at least 1" });
            var now = DateTime.UtcNow;
            return (200, _database.GetReadings(sensorId, now.AddMinutes(-minutes), now));
        }

        return (404, new { error = "not found" });
    }

    private bool HasToken(HttpListenerRequest request)
    {
        // A Bearer header takes precedence; ?token= is read only when the header is missing or
        // uses another scheme.
        var header = request.Headers["Authorization"];
        var token = header is not null && header.StartsWith("Bearer ", StringComparison.Ordinal)
            ? header["Bearer ".Length..].Trim()
            : request.QueryString["token"];
        // A missing or empty token never matches, even when the stored ApiToken is empty.
        return !string.IsNullOrEmpty(token) && string.Equals(token, Settings.ApiToken, StringComparison.Ordinal);
    }

    private static object Sensors(MonitoringSnapshot? snapshot)
    {
        if (snapshot is null)
            return Array.Empty<object>();
        // Readings are indexed by sensor id; duplicate ids make ToDictionary throw, which the
        // request loop turns into a 500.
        var readings = snapshot.Readings.ToDictionary(r => r.SensorId, StringComparer.Ordinal);
        return snapshot.Sensors.Select(sensor =>
        {
            // A sensor without a reading is still listed, with a null value, display value and
            // severity.
            readings.TryGetValue(sensor.Id, out var reading);
            return new
            {
                id = sensor.Id,
                name = sensor.Name,
                group = sensor.Group,
                unit = sensor.Unit,
                value = reading?.Value,
                displayValue = reading?.DisplayValue,
                severity = reading?.Severity,
            };
        }).ToList();
    }

    /// <summary>
    /// Counts the readings at Warning or above in the latest snapshot; before the first snapshot
    /// the count is 0.
    /// </summary>
    private static int ActiveAlertCount(MonitoringSnapshot? snapshot) =>
        snapshot?.Readings.Count(r => r.Severity >= SensorSeverity.Warning) ?? 0;
}

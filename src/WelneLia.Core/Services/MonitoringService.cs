using Microsoft.Extensions.Logging;
using WelneLia.Core.Configuration;
using WelneLia.Core.Data;
using WelneLia.Platform.Abstractions;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// The monitoring cycle: reads the sensor source every PollIntervalSeconds while monitoring is
/// enabled, sets each reading's severity, saves readings when SaveReadingsToDatabase is on, purges
/// old ones and publishes the snapshot. Settings are read anew in every cycle.
/// </summary>
public sealed class MonitoringService : IDisposable
{
    private readonly ISensorProvider _sensors;
    private readonly AlertService _alerts;
    private readonly DatabaseService _database;
    private readonly AppSettings _settings;
    private readonly ILogger<MonitoringService> _logger;
    private readonly CancellationTokenSource _stop = new();
    private readonly object _pollLock = new();
    private Task? _loop;
    private volatile bool _enabled = true;
    private int _purgedForDays = -1;
    private DateTime _purgedAtUtc;

    public MonitoringService(
        ISensorProvider sensors,
        AlertService alerts,
        DatabaseService database,
        AppSettings settings,
        ILogger<MonitoringService> logger)
    {
        _sensors = sensors;
        _alerts = alerts;
        _database = database;
        _settings = settings;
        _logger = logger;
    }

    public MonitoringSnapshot? LastSnapshot { get; private set; }

    /// <summary>
    /// Raised on the polling thread after every cycle.
    /// </summary>
    public event Action<MonitoringSnapshot>? SnapshotUpdated;

    public void SetMonitoringEnabled(bool enabled) => _enabled = enabled;

    /// <summary>
    /// Runs a cycle at once, then keeps cycling in the background. A later call runs another
    /// cycle at once; the background loop is started only the first time.
    /// </summary>
    public async Task StartAsync()
    {
        await Task.Run(Poll).ConfigureAwait(false);
        _loop ??= RunAsync(_stop.Token);
    }

    private async Task RunAsync(CancellationToken token)
    {
        try
        {
            while (true)
            {
                await Task.Delay(TimeSpan.FromSeconds(Math.Max(1, _settings.PollIntervalSeconds)), token).ConfigureAwait(false);
                Poll();
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    private void Poll()
    {
        if (!_enabled)
            return;

        lock (_pollLock)
        {
            try
            {
                var snapshot = _sensors.ReadSnapshot();
                var definitions = snapshot.Sensors.ToDictionary(s => s.Id, StringComparer.Ordinal);
                foreach (var reading in snapshot.Readings)
                {
                    if (definitions.TryGetValue(reading.SensorId, out var sensor))
                        reading.Severity = _alerts.Evaluate(sensor, reading);
                }

                if (_settings.SaveReadingsToDatabase)
                {
                    foreach (var reading in snapshot.Readings)
                        _database.SaveReading(reading);
                }

                PurgeOldReadings();
                LastSnapshot = snapshot;
                HardwareExporter.Record(snapshot);
                SnapshotUpdated?.Invoke(snapshot);
            }
            catch (Exception ex)
            {
                // One failed read must not end monitoring; the next cycle tries again.
                _logger.LogWarning(ex, "Sensor read failed");
                HardwareExporter.RecordFailure(ex);
            }
        }
    }

    /// <summary>
    /// Purges when the retention changed and otherwise once an hour, as the delete scans the whole
    /// readings table.
    /// </summary>
    private void PurgeOldReadings()
    {
        var days = _settings.HistoryRetentionDays;
        if (days == _purgedForDays && DateTime.UtcNow - _purgedAtUtc < TimeSpan.FromHours(1))
            return;
        _database.PurgeReadingsOlderThanDays(days);
        _purgedForDays = days;
        _purgedAtUtc = DateTime.UtcNow;
    }

    public void Dispose()
    {
        _stop.Cancel();
        _stop.Dispose();
    }
}

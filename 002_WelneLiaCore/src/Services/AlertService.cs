using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.Core.Models;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// Decides each reading's severity and records alerts. A sensor's threshold is its own override,
/// else the default of its type; the previous severity of the sensor is kept for the hysteresis.
/// An alert is raised when a sensor rises to Warning or Critical, unless its alerts are muted.
/// </summary>
public sealed class AlertService
{
    private readonly DatabaseService _database;
    private readonly object _sync = new();
    private readonly Dictionary<string, SensorSeverity> _severities = new(StringComparer.Ordinal);
    private Dictionary<string, SensorThreshold> _typeThresholds = new(StringComparer.Ordinal);
    private Dictionary<string, SensorThreshold> _overrides = new(StringComparer.Ordinal);
    private HashSet<string> _muted = new(StringComparer.Ordinal);

    public AlertService(DatabaseService database)
    {
        _database = database;
    }

    public void ApplyTypeThresholds(Dictionary<string, SensorThreshold> thresholds)
    {
        lock (_sync)
            _typeThresholds = thresholds;
    }

    public void ApplySensorOverrides(Dictionary<string, SensorThreshold> overrides)
    {
        lock (_sync)
            _overrides = overrides;
    }

    public void ApplyMutedSensors(HashSet<string> sensorIds)
    {
        lock (_sync)
            _muted = sensorIds;
    }

    public bool IsMuted(string sensorId)
    {
        lock (_sync)
            return _muted.Contains(sensorId);
    }

    /// <summary>
    /// Mutes or unmutes a sensor's alerts, saves the list and returns whether it is muted now.
    /// </summary>
    public bool ToggleMuted(string sensorId)
    {
        lock (_sync)
        {
            var muted = _muted.Add(sensorId);
            if (!muted)
                _muted.Remove(sensorId);
            MutedAlertsStore.Save(_database, _muted);
            return muted;
        }
    }

    /// <summary>
    /// The sensor's override, else its type's default; null when neither applies.
    /// </summary>
    public SensorThreshold? GetThreshold(SensorDefinition sensor)
    {
        lock (_sync)
        {
            if (_overrides.TryGetValue(sensor.Id, out var own))
                return own;
            var type = AlertThresholdStore.TypeOf(sensor);
            return type is not null && _typeThresholds.TryGetValue(type, out var byType) ? byType : null;
        }
    }

    /// <summary>
    /// The reading's severity, judged against the sensor's previous one; saves an alert when the
    /// sensor rises to Warning or Critical and is not muted.
    /// </summary>
    public SensorSeverity Evaluate(SensorDefinition sensor, SensorReading reading)
    {
        SensorSeverity severity;
        bool raised;
        lock (_sync)
        {
            _severities.TryGetValue(sensor.Id, out var previous);
            severity = GetThreshold(sensor)?.Evaluate(reading.Value, previous) ?? SensorSeverity.Normal;
            _severities[sensor.Id] = severity;
            raised = severity > previous && severity >= SensorSeverity.Warning && !_muted.Contains(sensor.Id);
        }

        if (raised)
        {
            _database.SaveAlert(new AlertEntry
            {
                SensorId = sensor.Id,
                SensorName = sensor.Name,
                HardwareName = sensor.HardwareName,
                Value = reading.Value,
                Unit = sensor.Unit,
                Severity = severity,
                Message = Loc.Format("Alert.Message.Format", Loc.Get("Severity." + severity), sensor.Name,
                    sensor.HardwareName ?? sensor.Group, reading.DisplayValue),
                TimestampUtc = reading.TimestampUtc,
            });
        }

        return severity;
    }
}

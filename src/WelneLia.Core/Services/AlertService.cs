using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.Core.Models;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// Decides each reading's severity and records alerts. A sensor's threshold is its own override,
/// else the one of its type's rule; the previous severity of the sensor is kept for the
/// hysteresis. An alert is raised when a sensor rises to Warning or Critical, unless its alerts
/// are muted or its type's rule is off, once the value has stayed past the threshold for the
/// rule's duration and the rule's cooldown since the sensor's last alert has passed.
/// </summary>
public sealed class AlertService
{
    private readonly DatabaseService _database;
    private readonly object _sync = new();
    private readonly Dictionary<string, SensorState> _states = new(StringComparer.Ordinal);
    private Dictionary<string, AlertRule> _typeRules = new(StringComparer.Ordinal);
    private Dictionary<string, SensorThreshold> _overrides = new(StringComparer.Ordinal);
    private HashSet<string> _muted = new(StringComparer.Ordinal);

    public AlertService(DatabaseService database)
    {
        _database = database;
    }

    public void ApplyTypeRules(Dictionary<string, AlertRule> rules)
    {
        lock (_sync)
            _typeRules = rules;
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
            return RuleOf(sensor)?.Threshold;
        }
    }

    private AlertRule? RuleOf(SensorDefinition sensor)
    {
        var type = AlertThresholdStore.TypeOf(sensor);
        return type is not null && _typeRules.TryGetValue(type, out var rule) ? rule : null;
    }

    /// <summary>
    /// The reading's severity, judged against the sensor's previous one; saves an alert when the
    /// sensor has risen to Warning or Critical as the class describes.
    /// </summary>
    public SensorSeverity Evaluate(SensorDefinition sensor, SensorReading reading)
    {
        SensorSeverity severity;
        var raised = false;
        lock (_sync)
        {
            if (!_states.TryGetValue(sensor.Id, out var state))
                _states[sensor.Id] = state = new SensorState();
            severity = GetThreshold(sensor)?.Evaluate(reading.Value, state.Severity) ?? SensorSeverity.Normal;
            state.Severity = severity;
            // A falling severity lowers what was alerted, so rising again alerts again.
            state.Alerted = severity < state.Alerted ? severity : state.Alerted;
            state.PastSinceUtc = severity == SensorSeverity.Normal ? null : state.PastSinceUtc ?? reading.TimestampUtc;
            var rule = RuleOf(sensor) ?? new AlertRule { Threshold = new SensorThreshold() };
            // A rise counts once the value has stayed past the threshold for the rule's duration;
            // it raises an alert unless the rule is off, the sensor is muted or the cooldown runs.
            if (severity > state.Alerted
                && reading.TimestampUtc - state.PastSinceUtc >= TimeSpan.FromSeconds(rule.DurationSeconds))
            {
                state.Alerted = severity;
                raised = rule.Enabled
                         && !_muted.Contains(sensor.Id)
                         && (state.LastAlertUtc is null
                             || reading.TimestampUtc - state.LastAlertUtc >= TimeSpan.FromSeconds(rule.CooldownSeconds));
                if (raised)
                    state.LastAlertUtc = reading.TimestampUtc;
            }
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

    /// <summary>
    /// What the alert decision keeps of one sensor between readings.
    /// </summary>
    private sealed class SensorState
    {
        public SensorSeverity Severity;
        public SensorSeverity Alerted;
        public DateTime? PastSinceUtc;
        public DateTime? LastAlertUtc;
    }
}

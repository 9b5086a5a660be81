using WelneLia.Core.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// The alert rule of one sensor type: its thresholds, whether it raises alerts at all, the least
/// time between two alerts of one sensor, and how long a value must stay past the threshold
/// before it alerts.
/// </summary>
public sealed class AlertRule
{
    public required SensorThreshold Threshold { get; init; }
    public bool Enabled { get; init; } = true;
    public int CooldownSeconds { get; init; }
    public int DurationSeconds { get; init; }
}

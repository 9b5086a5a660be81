/*
 * Holds one raised alert: the sensor's identity, the reading's value and unit, and the severity
 * that raised it, all init-only and fixed once built.
 */
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// One raised alert as alert_history stores it.
/// </summary>
public sealed class AlertEntry
{
    public string SensorId { get; init; } = string.Empty;
    public string SensorName { get; init; } = string.Empty;
    public string? HardwareName { get; init; }
    public double Value { get; init; }
    public string Unit { get; init; } = string.Empty;
    public SensorSeverity Severity { get; init; }
    public string Message { get; init; } = string.Empty;
    /// <summary>
    /// AlertService fills this from the reading's timestamp, not the time the alert is saved.
    /// </summary>
    public DateTime TimestampUtc { get; init; }
}

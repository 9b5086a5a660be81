namespace WelneLia.Platform.Abstractions.Models;

/// <summary>
/// Everything one sensor read produced: the sensors found and a reading for each.
/// </summary>
public sealed class MonitoringSnapshot
{
    public IReadOnlyList<SensorDefinition> Sensors { get; init; } = [];
    public IReadOnlyList<SensorReading> Readings { get; init; } = [];
    public DateTime CapturedAtUtc { get; init; }
}

namespace WelneLia.Platform.Abstractions.Models;

/// <summary>
/// One value of one sensor. Severity starts Normal and is set by the monitoring cycle.
/// </summary>
public sealed class SensorReading
{
    public string SensorId { get; set; } = string.Empty;
    public double Value { get; set; }
    public SensorSeverity Severity { get; set; }
    public DateTime TimestampUtc { get; set; }
    /// <summary>
    /// The value as shown, with its unit.
    /// </summary>
    public string DisplayValue { get; set; } = string.Empty;
}

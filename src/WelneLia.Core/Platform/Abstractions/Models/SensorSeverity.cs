namespace WelneLia.Platform.Abstractions.Models;

/// <summary>
/// Ordered from harmless to harmful, so severities compare with &lt; and &gt;. Stored as its number.
/// </summary>
public enum SensorSeverity
{
    Normal,
    Warning,
    Critical
}

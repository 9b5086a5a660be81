namespace WelneLia.Platform.Abstractions.Models;

/// <summary>
/// One sensor as the platform offers it. Id stays the same between reads and runs, so stores
/// keyed by it (favourites, paused, muted, overrides) keep working.
/// </summary>
public sealed class SensorDefinition
{
    public required string Id { get; init; }
    public required string Name { get; init; }
    /// <summary>
    /// The dashboard group the sensor is listed under.
    /// </summary>
    public required string Group { get; init; }
    public required string Unit { get; init; }
    public HardwareCategory Category { get; init; }
    /// <summary>
    /// The device the sensor sits on, as an alert records it.
    /// </summary>
    public string? HardwareName { get; init; }
}

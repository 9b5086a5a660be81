namespace WelneLia.Core.Models;

/// <summary>
/// The monitoring profiles, stored by name. Custom, the first, is the default.
/// </summary>
public enum MonitoringProfileId
{
    Custom,
    Quiet,
    Gaming,
    Benchmark,
    Night
}

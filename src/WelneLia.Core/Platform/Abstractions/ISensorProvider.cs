using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Platform.Abstractions;

/// <summary>
/// The source the monitoring cycle reads its sensors from.
/// </summary>
public interface ISensorProvider
{
    /// <summary>
    /// Reads every sensor the machine offers now. Readings come with Normal severity.
    /// </summary>
    MonitoringSnapshot ReadSnapshot();
}

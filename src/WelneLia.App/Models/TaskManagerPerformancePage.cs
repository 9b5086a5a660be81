namespace WelneLia.App.Models;

/// <summary>Pages for Task Manager performance tab (CPU, Memory, Disk, GPU, Network).</summary>
public enum TaskManagerPerformancePage
{
    /// <summary>
    /// Implicit values: Cpu is 0 and each later member adds one, so reordering renumbers them.
    /// </summary>
    Cpu,
    Memory,
    Disk,
    Gpu,
    Network
}

namespace WelneLia.Platform.Abstractions.Models;

/// <summary>
/// The kind of hardware a sensor belongs to.
/// </summary>
public enum HardwareCategory
{
    Cpu,
    Gpu,
    Memory,
    Storage,
    Network,
    Motherboard
}

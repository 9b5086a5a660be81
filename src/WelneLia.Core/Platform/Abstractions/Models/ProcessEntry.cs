namespace WelneLia.Platform.Abstractions.Models;

/// <summary>
/// A running process with its texts for reports.
/// </summary>
public sealed record ProcessEntry(int Pid, string Name, string MemoryDisplay, string CpuDisplay);

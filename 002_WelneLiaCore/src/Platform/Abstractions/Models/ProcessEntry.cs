namespace WelneLia.Platform.Abstractions.Models;

/// <summary>
/// A running process with its texts for reports.
/// </summary>
public sealed record ProcessEntry(int Pid, string CommandLine, string MemoryDisplay, string CpuDisplay);

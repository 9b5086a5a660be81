namespace WelneLia.Platform.Abstractions.Platform;

/// <summary>
/// The machine's live activity for the Task Manager's performance sections.
/// </summary>
public interface IPlatformActivityService
{
    /// <summary>
    /// The activity now. Loads and rates cover the time since the previous call, so the first
    /// call gives averages since boot and zero rates.
    /// </summary>
    PlatformActivity ReadActivity();
}

public sealed record PlatformActivity(
    double CpuPercent,
    IReadOnlyList<double> CorePercents,
    long MemoryTotalBytes,
    long MemoryAvailableBytes,
    long MemoryCommittedBytes,
    long MemoryCachedBytes,
    int ProcessCount,
    TimeSpan Uptime,
    double DiskActivePercent,
    IReadOnlyList<VolumeActivity> Volumes,
    IReadOnlyList<AdapterActivity> Adapters,
    GpuActivity? Gpu);

public sealed record VolumeActivity(string Name, long UsedBytes, long TotalBytes);

public sealed record AdapterActivity(string Name, double ReceiveBytesPerSecond, double SendBytesPerSecond);

/// <summary>
/// A GPU; busy share and memory are null where the driver does not report them.
/// </summary>
public sealed record GpuActivity(string Name, double? BusyPercent, long? MemoryUsedBytes, long? MemoryTotalBytes);

public static class ByteText
{
    /// <summary>
    /// Bytes with a binary unit, for example 1536 gives "1.5 KB".
    /// </summary>
    public static string Format(double bytes)
    {
        string[] units = ["B", "KB", "MB", "GB", "TB"];
        var unit = 0;
        while (Math.Abs(bytes) >= 1024 && unit < units.Length - 1)
        {
            bytes /= 1024;
            unit++;
        }
        return $"{bytes:0.#} {units[unit]}";
    }
}

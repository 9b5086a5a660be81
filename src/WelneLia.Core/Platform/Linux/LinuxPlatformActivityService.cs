/*
 * Builds one PlatformActivity snapshot per ReadActivity call. Loads and rates depend on the
 * previous call: CPU tick samples and a CounterRates for disks and network adapters persist
 * between calls on one instance. The spacing of calls therefore sets the interval each figure
 * covers. Memory, volumes, process count and uptime are absolute values read fresh each time.
 */
using System.Globalization;
using WelneLia.Platform.Abstractions.Platform;

namespace WelneLia.Platform.Linux;

/// <summary>
/// Activity from /proc (stat, meminfo, uptime, diskstats, the process directories), the mounted
/// volumes, /sys/class/net statistics and the DRM cards' device files.
/// </summary>
public sealed class LinuxPlatformActivityService : IPlatformActivityService
{
    /// <summary>
    /// Keeps its own previous counters, keyed disk/&lt;name&gt; and net/&lt;name&gt;/rx or tx,
    /// apart from the sensor provider's, so the two never disturb each other's intervals.
    /// </summary>
    private readonly LinuxProcFs.CounterRates _rates = new();
    /// <summary>
    /// Tick samples from the previous call, index for index with ReadCpuTimes; empty until the
    /// first call.
    /// </summary>
    private IReadOnlyList<LinuxProcFs.CpuTimes> _previousCpu = [];

    public PlatformActivity ReadActivity()
    {
        // Sets the interval before any Rate call; on the first call the interval is 0, so every
        // rate is 0.
        _rates.BeginRead(DateTime.UtcNow);

        var cpu = LinuxProcFs.ReadCpuTimes();
        // An entry with no earlier sample compares against zero ticks, giving the average since
        // boot; e.g. busy 1000→1300 over total 4000→4600 gives 300/600 = 50 %.
        var loads = cpu.Select((times, i) => LinuxProcFs.LoadPercent(i < _previousCpu.Count ? _previousCpu[i] : default, times)).ToList();
        _previousCpu = cpu;

        var memory = LinuxProcFs.ReadMemInfo();
        // Only numeric directories under /proc are processes.
        var processCount = Directory.EnumerateDirectories("/proc").Count(dir => int.TryParse(Path.GetFileName(dir), out _));

        // Field 13 of a diskstats line is the time in ms the disk had I/O in flight; the busiest
        // disk gives the active time.
        var disks = LinuxProcFs.EnumerateDisks().ToHashSet(StringComparer.Ordinal);
        var diskActive = 0.0;
        foreach (var line in File.ReadLines("/proc/diskstats"))
        {
            // fields[2] is the device name; only names from EnumerateDisks count, and the length
            // check guarantees fields[12] exists. The millisecond rate divided by 10 is percent:
            // 500 ms of I/O per second gives 50.
            var fields = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (fields.Length > 12 && disks.Contains(fields[2]))
                diskActive = Math.Max(diskActive, Math.Clamp(_rates.Rate("disk/" + fields[2], long.Parse(fields[12], CultureInfo.InvariantCulture)) / 10, 0, 100));
        }

        // Used space is TotalSize minus TotalFreeSpace, for ready fixed drives only.
        var volumes = DriveInfo.GetDrives()
            .Where(d => d.DriveType == DriveType.Fixed && d.IsReady && d.TotalSize > 0)
            .Select(d => new VolumeActivity(d.Name, d.TotalSize - d.TotalFreeSpace, d.TotalSize))
            .ToList();

        var adapters = LinuxProcFs.ReadNetworkCounters()
            .Select(net => new AdapterActivity(net.Name, _rates.Rate($"net/{net.Name}/rx", net.Received), _rates.Rate($"net/{net.Name}/tx", net.Sent)))
            .ToList();

        // Missing meminfo keys give 0. Available falls back to MemFree when MemAvailable is
        // absent, and cached is page cache plus buffers.
        return new PlatformActivity(
            loads.Count > 0 ? loads[0] : 0,
            loads.Skip(1).ToList(),
            memory.GetValueOrDefault("MemTotal"),
            memory.GetValueOrDefault("MemAvailable", memory.GetValueOrDefault("MemFree")),
            memory.GetValueOrDefault("Committed_AS"),
            memory.GetValueOrDefault("Cached") + memory.GetValueOrDefault("Buffers"),
            processCount,
            LinuxProcFs.ReadUptime(),
            diskActive,
            volumes,
            adapters,
            ReadGpu());
    }

    /// <summary>
    /// The first DRM card with a device; amdgpu reports busy share and VRAM, other drivers may not.
    /// </summary>
    private static GpuActivity? ReadGpu()
    {
        if (!Directory.Exists("/sys/class/drm"))
            return null;
        // Ordinal order makes "first" deterministic: card0 before card1.
        foreach (var card in Directory.EnumerateDirectories("/sys/class/drm", "card*").Order(StringComparer.Ordinal))
        {
            var device = Path.Combine(card, "device");
            if (Path.GetFileName(card).Contains('-') || !Directory.Exists(device))
                continue;
            // The driver link resolved to its final target; that directory's name is the driver.
            // The result is null when there is no link.
            var driver = new DirectoryInfo(Path.Combine(device, "driver")).ResolveLinkTarget(true)?.Name;
            // Each metric is null when its file is missing or unreadable, yet the card is still
            // reported by name.
            return new GpuActivity(
                driver is null ? Path.GetFileName(card) : $"{Path.GetFileName(card)} ({driver})",
                LinuxProcFs.ReadLong(Path.Combine(device, "gpu_busy_percent")),
                LinuxProcFs.ReadLong(Path.Combine(device, "mem_info_vram_used")),
                LinuxProcFs.ReadLong(Path.Combine(device, "mem_info_vram_total")));
        }
        return null;
    }
}

using System.Globalization;

namespace WelneLia.Platform.Linux;

/// <summary>
/// Readers for the /proc and /sys files the Linux providers share.
/// </summary>
internal static class LinuxProcFs
{
    /// <summary>
    /// Ticks per second of the times in /proc (USER_HZ), 100 on the kernels the program runs on.
    /// </summary>
    public const double ClockTicksPerSecond = 100;

    /// <summary>
    /// Busy and total ticks of one "cpu" line of /proc/stat.
    /// </summary>
    public readonly record struct CpuTimes(long Busy, long Total);

    /// <summary>
    /// The all-CPU line first, then one entry per core in the order of /proc/stat.
    /// </summary>
    public static IReadOnlyList<CpuTimes> ReadCpuTimes()
    {
        var result = new List<CpuTimes>();
        foreach (var line in File.ReadLines("/proc/stat"))
        {
            // The cpu lines come first; the rest of the file holds other counters.
            if (!line.StartsWith("cpu", StringComparison.Ordinal))
                break;
            var fields = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // user nice system idle iowait irq softirq steal; guest time is already in user.
            long total = 0;
            for (var i = 1; i <= 8 && i < fields.Length; i++)
                total += long.Parse(fields[i], CultureInfo.InvariantCulture);
            var idle = long.Parse(fields[4], CultureInfo.InvariantCulture) + long.Parse(fields[5], CultureInfo.InvariantCulture);
            result.Add(new CpuTimes(total - idle, total));
        }
        return result;
    }

    /// <summary>
    /// Share of busy ticks between two samples of the same line, 0 to 100.
    /// </summary>
    public static double LoadPercent(CpuTimes previous, CpuTimes current)
    {
        var total = current.Total - previous.Total;
        return total <= 0 ? 0 : Math.Clamp(100.0 * (current.Busy - previous.Busy) / total, 0, 100);
    }

    /// <summary>
    /// Growth per second of counters such as byte and busy-time totals between two reads.
    /// </summary>
    public sealed class CounterRates
    {
        private readonly Dictionary<string, long> _previous = new(StringComparer.Ordinal);
        private DateTime _previousReadUtc;
        private double _seconds;

        /// <summary>
        /// Starts a read: rates cover the time since the previous one, and are 0 on the first.
        /// </summary>
        public void BeginRead(DateTime nowUtc)
        {
            _seconds = _previousReadUtc == default ? 0 : (nowUtc - _previousReadUtc).TotalSeconds;
            _previousReadUtc = nowUtc;
        }

        /// <summary>
        /// A counter that went back (a reset interface, say) gives 0.
        /// </summary>
        public double Rate(string key, long counter)
        {
            var rate = _seconds > 0 && _previous.TryGetValue(key, out var previous) && counter >= previous
                ? (counter - previous) / _seconds
                : 0;
            _previous[key] = counter;
            return rate;
        }
    }

    /// <summary>
    /// The /proc/meminfo fields in bytes, such as MemTotal and MemAvailable.
    /// </summary>
    public static Dictionary<string, long> ReadMemInfo()
    {
        var result = new Dictionary<string, long>(StringComparer.Ordinal);
        foreach (var line in File.ReadLines("/proc/meminfo"))
        {
            var colon = line.IndexOf(':');
            if (colon <= 0)
                continue;
            var value = line[(colon + 1)..].Trim().Split(' ')[0];
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var kib))
                result[line[..colon]] = kib * 1024;
        }
        return result;
    }

    public static TimeSpan ReadUptime()
    {
        var first = File.ReadAllText("/proc/uptime").Split(' ')[0];
        return TimeSpan.FromSeconds(double.Parse(first, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The trimmed content of a small sysfs or proc file, or null when it cannot be read.
    /// </summary>
    public static string? ReadText(string path)
    {
        try
        {
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            return null;
        }
    }

    public static long? ReadLong(string path) =>
        long.TryParse(ReadText(path), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : null;

    /// <summary>
    /// The network interfaces but the loopback, with the bytes each received and sent so far.
    /// </summary>
    public static IEnumerable<(string Name, long Received, long Sent)> ReadNetworkCounters()
    {
        if (!Directory.Exists("/sys/class/net"))
            yield break;
        foreach (var path in Directory.EnumerateDirectories("/sys/class/net").Order(StringComparer.Ordinal))
        {
            var name = Path.GetFileName(path);
            var received = ReadLong(Path.Combine(path, "statistics", "rx_bytes"));
            var sent = ReadLong(Path.Combine(path, "statistics", "tx_bytes"));
            if (name != "lo" && received is not null && sent is not null)
                yield return (name, received.Value, sent.Value);
        }
    }

    public static string ReadCpuModel()
    {
        foreach (var line in File.ReadLines("/proc/cpuinfo"))
        {
            if (line.StartsWith("model name", StringComparison.Ordinal))
                return line[(line.IndexOf(':') + 1)..].Trim();
        }
        return string.Empty;
    }

    /// <summary>
    /// Block devices that are disks: loop, RAM and compressed-RAM devices are left out.
    /// </summary>
    public static IEnumerable<string> EnumerateDisks()
    {
        if (!Directory.Exists("/sys/block"))
            return [];
        return Directory.EnumerateDirectories("/sys/block")
            .Select(Path.GetFileName)
            .OfType<string>()
            .Where(name => !name.StartsWith("loop", StringComparison.Ordinal)
                           && !name.StartsWith("ram", StringComparison.Ordinal)
                           && !name.StartsWith("zram", StringComparison.Ordinal))
            .Order(StringComparer.Ordinal);
    }
}

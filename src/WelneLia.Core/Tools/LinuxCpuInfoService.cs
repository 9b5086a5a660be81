/*
 * Builds one panel of CPU facts on Linux by reading /proc/cpuinfo, falling back to runtime values
 * when the file is missing or unreadable. GetPanels fills the base fields first. It then adds
 * vendor, stepping and clock only when their lines are found. Each helper reads the file anew and
 * swallows read errors, so a failed read yields a fallback value rather than an exception.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using WelneLia.Core.Localization;

namespace WelneLia.Core.Tools;

public sealed class LinuxCpuInfoService
{
    public IReadOnlyList<IReadOnlyDictionary<string, string>> GetPanels()
    {
        // Keys are localized labels, so the key set depends on the current language. The thread
        // count comes from the runtime, not from the file.
        var info = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            [Loc.Get("Cpu.Field.Name")] = ReadModelName(),
            [Loc.Get("Cpu.Field.Cores")] = ReadPhysicalCores().ToString(CultureInfo.InvariantCulture),
            [Loc.Get("Cpu.Field.Threads")] = Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture),
            [Loc.Get("Cpu.Field.Architecture")] = Environment.Is64BitOperatingSystem
                ? Loc.Get("Cpu.Architecture.X64")
                : Loc.Get("Cpu.Architecture.X86"),
            [Loc.Get("Cpu.Field.LogicalIndex")] = "1"
        };

        var vendor = ReadCpuinfoField("vendor_id");
        if (!string.IsNullOrWhiteSpace(vendor))
            info[Loc.Get("Cpu.Field.Manufacturer")] = vendor;

        var stepping = ReadCpuinfoField("stepping");
        if (!string.IsNullOrWhiteSpace(stepping))
            info[Loc.Get("Cpu.Field.Stepping")] = stepping;

        var mhz = ReadCpuinfoField("cpu MHz");
        // A missing, unparsable or zero clock leaves the field out. The invariant culture reads
        // the dot decimal, so 2400.123 shows as "2400.12 MHz".
        if (double.TryParse(mhz, NumberStyles.Float,
                CultureInfo.InvariantCulture, out var mhzValue) && mhzValue > 0)
        {
            info[Loc.Get("Cpu.Field.CurrentClock")] = $"{mhzValue:0.##} MHz";
        }

        return [info];
    }

    private static string ReadModelName()
    {
        try
        {
            // Returns the text after the colon on the first "model name" line. When no such line
            // exists or reading fails, the environment variable is returned, or a dash if it is
            // unset.
            foreach (var line in File.ReadLines("/proc/cpuinfo"))
            {
                if (!line.StartsWith("model name", StringComparison.OrdinalIgnoreCase))
                    continue;
                var colon = line.IndexOf(':');
                if (colon >= 0)
                    return line[(colon + 1)..].Trim();
            }
        }
        catch
        {
            // ignore
        }

        return Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "—";
    }

    private static int ReadPhysicalCores()
    {
        try
        {
            var text = File.ReadAllText("/proc/cpuinfo");
            // Counts logical CPUs as lines starting with "processor :", with a minimum of 1 so a
            // file without them still yields a count.
            var procMatches = Regex.Matches(text, @"^processor\s*:", RegexOptions.Multiline);
            var logicalProcessors = Math.Max(1, procMatches.Count);
            var siblings = ParseIntField(text, "siblings");
            var coresPerPackage = ParseIntField(text, "cpu cores");
            if (coresPerPackage > 0 && siblings > 0)
            {
                // Both values come from the first matching line. For example, 16 processors with 8
                // siblings and 4 cpu cores give 16*4/8 = 8.
                var physicalCores = Math.Max(1, logicalProcessors * coresPerPackage / siblings);
                return Math.Max(1, physicalCores);
            }

            // Without siblings, only the per-package core count is used. Without both values, the
            // logical count is returned.
            return coresPerPackage > 0 ? coresPerPackage : logicalProcessors;
        }
        catch
        {
            return Math.Max(1, Environment.ProcessorCount);
        }
    }

    private static int ParseIntField(string text, string key)
    {
        foreach (var line in text.Split('\n'))
        {
            if (!line.StartsWith(key, StringComparison.OrdinalIgnoreCase))
                continue;
            var colon = line.IndexOf(':');
            if (colon >= 0 && int.TryParse(line[(colon + 1)..].Trim(), out var value))
                return value;
        }

        return 0;
    }

    private static string ReadCpuinfoField(string key)
    {
        try
        {
            foreach (var line in File.ReadLines("/proc/cpuinfo"))
            {
                if (!line.StartsWith(key, StringComparison.OrdinalIgnoreCase))
                    continue;
                var colon = line.IndexOf(':');
                if (colon >= 0)
                    return line[(colon + 1)..].Trim();
            }
        }
        catch
        {
            // ignore
        }

        return string.Empty;
    }
}

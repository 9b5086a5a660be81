/*
 * Lists the machine's graphics adapters as panels of localized label/value pairs. GetPanels first
 * asks an external GPU query tool for one detailed panel. It then adds each card under
 * /sys/class/drm whose name differs from every panel already collected. If nothing was found, it
 * ends with a single placeholder panel. Tool and file failures become null results rather than
 * exceptions.
 */
using System.Diagnostics;
using System.Globalization;
using WelneLia.Core.Localization;

namespace WelneLia.Core.Tools;

public sealed class LinuxGpuInfoService
{
    public IReadOnlyList<IReadOnlyDictionary<string, string>> GetPanels()
    {
        var panels = new List<IReadOnlyDictionary<string, string>>();

        var nvidia = TryNvidiaSmiPanel();
        if (nvidia is not null)
            panels.Add(nvidia);

        foreach (var drm in ReadDrmPanels())
        {
            // Deduplicates by exact name, so a card already reported by the tool is not listed
            // twice. Every panel built here has the name key, so the lookup always finds it.
            if (panels.All(p => !string.Equals(p[Loc.Get("Gpu.Field.Name")], drm[Loc.Get("Gpu.Field.Name")], StringComparison.Ordinal)))
                panels.Add(drm);
        }

        if (panels.Count == 0)
        {
            panels.Add(new Dictionary<string, string>(StringComparer.Ordinal)
            {
                [Loc.Get("Gpu.Field.Name")] = Loc.Get("Gpu.NotDetected"),
                [Loc.Get("Gpu.Field.Type")] = Loc.Get("Gpu.Unknown")
            });
        }

        return panels;
    }

    private static IReadOnlyDictionary<string, string>? TryNvidiaSmiPanel()
    {
        try
        {
            // Asks for seven comma-separated fields without header or units, so the values parse
            // as plain numbers.
            var psi = new ProcessStartInfo
            {
                FileName = "nvidia-smi",
                Arguments = "--query-gpu=name,driver_version,memory.total,memory.used,utilization.gpu,clocks.gr,clocks.mem --format=csv,noheader,nounits",
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            // If the executable cannot be found, Process.Start throws and the catch turns that
            // into null.
            using var process = Process.Start(psi);
            if (process is null)
                return null;

            // Output is read to the end before WaitForExit, so a full pipe cannot stall the child.
            // The 3-second wait then only limits how long the exit is awaited.
            var output = process.StandardOutput.ReadToEnd().Trim();
            process.WaitForExit(3000);

            if (string.IsNullOrWhiteSpace(output))
                return null;

            // Fields by position are: 0 name, 1 driver, 2 total and 3 used memory in MB, 4
            // utilization (not shown), and 5 core and 6 memory clock in MHz. Any field that does
            // not parse is omitted.
            var parts = output.Split(',').Select(p => p.Trim()).ToArray();
            var info = new Dictionary<string, string>(StringComparer.Ordinal)
            {
                [Loc.Get("Gpu.Field.Name")] = parts.Length > 0 ? parts[0] : "NVIDIA GPU",
                [Loc.Get("Gpu.Field.Vendor")] = "NVIDIA",
                [Loc.Get("Gpu.Field.Type")] = "NVIDIA"
            };

            if (parts.Length > 1)
                info[Loc.Get("Gpu.Field.Driver")] = parts[1];
            if (parts.Length > 2 && double.TryParse(parts[2], NumberStyles.Float,
                    CultureInfo.InvariantCulture, out var totalMem))
            {
                // Format "0" rounds to a whole number, so 8191.6 becomes "8192 MB".
                info[Loc.Get("Gpu.Field.Vram")] = $"{totalMem:0} MB";
            }

            if (parts.Length > 3 && double.TryParse(parts[3], NumberStyles.Float,
                    CultureInfo.InvariantCulture, out var usedMem))
            {
                info[Loc.Get("Gpu.Field.VramUsed")] = $"{usedMem:0} MB";
            }

            if (parts.Length > 5 && double.TryParse(parts[5], NumberStyles.Float,
                    CultureInfo.InvariantCulture, out var coreClock))
            {
                info[Loc.Get("Gpu.Field.CoreClock")] = $"{coreClock:0} MHz";
            }

            if (parts.Length > 6 && double.TryParse(parts[6], NumberStyles.Float,
                    CultureInfo.InvariantCulture, out var memClock))
            {
                info[Loc.Get("Gpu.Field.MemoryClock")] = $"{memClock:0} MHz";
            }

            return info;
        }
        catch
        {
            return null;
        }
    }

    private static IEnumerable<IReadOnlyDictionary<string, string>> ReadDrmPanels()
    {
        const string root = "/sys/class/drm";
        if (!Directory.Exists(root))
            yield break;

        // Connector entries like "card0-HDMI-A-1" sit beside the cards and are skipped.
        foreach (var card in Directory.EnumerateDirectories(root, "card*").Where(d => !Path.GetFileName(d).Contains('-')))
        {
            // The name comes from product_name, else from name, else from the directory name such
            // as "card0". Only a missing or unreadable file moves on to the next source.
            var name = ReadText(Path.Combine(card, "device", "product_name"))
                ?? ReadText(Path.Combine(card, "device", "name"))
                ?? Path.GetFileName(card);
            // Entries whose name contains "Virtual" are dropped.
            if (string.IsNullOrWhiteSpace(name) || name.Contains("Virtual", StringComparison.OrdinalIgnoreCase))
                continue;

            var info = new Dictionary<string, string>(StringComparer.Ordinal)
            {
                [Loc.Get("Gpu.Field.Name")] = name.Trim(),
                [Loc.Get("Gpu.Field.Type")] = "DRM"
            };

            var vendor = ReadText(Path.Combine(card, "device", "vendor"));
            if (!string.IsNullOrWhiteSpace(vendor))
                info[Loc.Get("Gpu.Field.Vendor")] = vendor.Trim();

            yield return info;
        }
    }

    /// <summary>
    /// Returns the trimmed file text, or null when the file is missing or cannot be read.
    /// </summary>
    private static string? ReadText(string path)
    {
        try
        {
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }
        catch
        {
            return null;
        }
    }
}

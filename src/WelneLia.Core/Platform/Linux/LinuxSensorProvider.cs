/*
 * Builds one MonitoringSnapshot per call by running a fixed sequence of readers that all append
 * through a local Add function. Add pairs each sensor definition with its reading under the same
 * id and timestamp. The disk and network readers share one CounterRates, whose BeginRead must run
 * at the start of every read. CPU loads compare against the tick samples kept from the previous
 * call. Most readers skip a sensor whose file is missing or unreadable instead of reporting zero.
 */
using System.Globalization;
using WelneLia.Core.Localization;
using WelneLia.Platform.Abstractions;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Platform.Linux;

/// <summary>
/// Reads the machine's sensors from /proc and /sys: CPU and core load, memory, network and disk
/// rates, every hwmon chip (temperatures, fans, voltages, power), thermal zones and GPU load.
/// Loads and rates are measured between two reads, so the first read gives averages since boot
/// and zero rates.
/// </summary>
public sealed class LinuxSensorProvider : ISensorProvider
{
    /// <summary>
    /// One set of previous counters for disks and interfaces; the disk/&lt;name&gt; and
    /// net/&lt;name&gt;/rx or tx keys keep them apart.
    /// </summary>
    private readonly LinuxProcFs.CounterRates _rates = new();
    /// <summary>
    /// Tick samples from the last read, laid out like ReadCpuTimes: the all-CPU entry first, then
    /// the cores.
    /// </summary>
    private IReadOnlyList<LinuxProcFs.CpuTimes> _previousCpu = [];

    public MonitoringSnapshot ReadSnapshot()
    {
        // One timestamp per read: the rate interval, every reading's TimestampUtc and
        // CapturedAtUtc all share it.
        var now = DateTime.UtcNow;
        _rates.BeginRead(now);
        var sensors = new List<SensorDefinition>();
        var readings = new List<SensorReading>();

        // Handed to every reader. Sensors and Readings grow together, so they stay index-aligned.
        // HardwareName is set to the group, so an alert names the chip, disk, interface or card.
        void Add(string id, string name, string group, string unit, HardwareCategory category, double value)
        {
            sensors.Add(new SensorDefinition
            {
                Id = id, Name = name, Group = group, Unit = unit, Category = category, HardwareName = group
            });
            // Severity stays at its default, Normal. DisplayValue keeps at most one decimal, so
            // 42.37 with unit °C shows "42.4 °C".
            readings.Add(new SensorReading
            {
                SensorId = id,
                Value = value,
                TimestampUtc = now,
                // The monitoring loop keeps the culture it started with; the default is the one the
                // last language switch applied.
                DisplayValue = $"{value.ToString("0.#", CultureInfo.DefaultThreadCurrentCulture ?? CultureInfo.CurrentCulture)} {unit}"
            });
        }

        // The readers run in this order, which is also the order of the snapshot's sensors.
        ReadCpu(Add);
        ReadMemory(Add);
        foreach (var disk in LinuxProcFs.EnumerateDisks())
        {
            // Field 10 of the stat file is the time in ms the disk had I/O in flight.
            var stat = LinuxProcFs.ReadText($"/sys/block/{disk}/stat")?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Disks whose stat file is missing, short or unparsable get no busy sensor.
            if (stat is { Length: > 9 } && long.TryParse(stat[9], CultureInfo.InvariantCulture, out var ioTicks))
            {
                // Milliseconds of I/O per second divided by 10 give percent: 250 ms more over 0.5
                // s is 500 ms/s, so 50 %. The first read gives 0.
                var busy = Math.Clamp(_rates.Rate($"disk/{disk}", ioTicks) / 10, 0, 100);
                Add($"disk/{disk}/busy", Loc.Format("Main.Sensors.Name.Pdh.DiskBusy", disk), disk, "%", HardwareCategory.Storage, busy);
            }
        }

        // Passes this instance's Rate as a delegate so the static reader updates the shared
        // counters.
        ReadNetwork(Add, _rates.Rate);
        ReadHwmon(Add);
        ReadThermalZones(Add);
        ReadGpuLoad(Add);

        return new MonitoringSnapshot { Sensors = sensors, Readings = readings, CapturedAtUtc = now };
    }

    /// <summary>
    /// The only instance reader, because it replaces _previousCpu.
    /// </summary>
    private void ReadCpu(Action<string, string, string, string, HardwareCategory, double> add)
    {
        var times = LinuxProcFs.ReadCpuTimes();
        var model = LinuxProcFs.ReadCpuModel();
        // The group is the model name from /proc/cpuinfo, or a generic localized title when none
        // is found.
        var group = string.IsNullOrEmpty(model) ? Loc.Get("Cpu.PanelTitle.Single") : model;
        for (var i = 0; i < times.Count; i++)
        {
            // With no earlier sample (first read, or a core not seen before), the load is the
            // average since boot.
            var previous = i < _previousCpu.Count ? _previousCpu[i] : default;
            var load = LinuxProcFs.LoadPercent(previous, times[i]);
            // Entry 0 becomes cpu/load; entry i becomes core i-1, so the third entry gives
            // cpu/load/1.
            if (i == 0)
                add("cpu/load", Loc.Get("Main.Sensors.Name.Pdh.CoreLoad.Total"), group, "%", HardwareCategory.Cpu, load);
            else
                add($"cpu/load/{i - 1}", Loc.Format("Main.Sensors.Name.Pdh.CoreLoad", i - 1), group, "%", HardwareCategory.Cpu, load);
        }
        // Stored only after every load is computed, so the next read measures against this one.
        _previousCpu = times;
    }

    private static void ReadMemory(Action<string, string, string, string, HardwareCategory, double> add)
    {
        var memory = LinuxProcFs.ReadMemInfo();
        // Without a positive MemTotal no memory sensor is added, which also rules out dividing by
        // zero.
        if (!memory.TryGetValue("MemTotal", out var total) || total <= 0)
            return;
        var available = memory.GetValueOrDefault("MemAvailable", memory.GetValueOrDefault("MemFree"));
        var group = Loc.Get("Main.Quicklook.Memory");
        // Used share, for example a total of 16 GiB with 4 GiB available gives 75 %.
        add("memory/load", Loc.Get("Main.Sensors.Name.Memory.PhysicalUsed"), group, "%", HardwareCategory.Memory,
            100.0 * (total - available) / total);
        // Bytes divided by 1024³, labelled GB: 4,294,967,296 bytes gives 4.
        add("memory/available", Loc.Get("Main.Sensors.Name.Memory.PhysicalAvailable"), group, "GB", HardwareCategory.Memory,
            available / 1024.0 / 1024 / 1024);
    }

    private static void ReadNetwork(Action<string, string, string, string, HardwareCategory, double> add, Func<string, long, double> rate)
    {
        foreach (var (name, received, sent) in LinuxProcFs.ReadNetworkCounters())
        {
            // The id doubles as the counter key. Bytes per second divided by 1024 give KB/s: 2048
            // B/s shows 2.
            add($"net/{name}/rx", Loc.Get("Main.Sensors.Name.Network.ReceiveRate"), name, "KB/s", HardwareCategory.Network,
                rate($"net/{name}/rx", received) / 1024);
            add($"net/{name}/tx", Loc.Get("Main.Sensors.Name.Network.TransmitRate"), name, "KB/s", HardwareCategory.Network,
                rate($"net/{name}/tx", sent) / 1024);
        }
    }

    /// <summary>
    /// hwmon reports milli-units: m°C, mV and mA; power is in µW, fans in RPM.
    /// </summary>
    private static void ReadHwmon(Action<string, string, string, string, HardwareCategory, double> add)
    {
        if (!Directory.Exists("/sys/class/hwmon"))
            return;
        // Counts how often each chip name has appeared during this read.
        var seenChips = new Dictionary<string, int>(StringComparer.Ordinal);
        foreach (var chip in Directory.EnumerateDirectories("/sys/class/hwmon").Order(StringComparer.Ordinal))
        {
            var chipName = LinuxProcFs.ReadText(Path.Combine(chip, "name")) ?? Path.GetFileName(chip);
            // Two chips of one driver (two NVMe drives, say) get "#2" and on, so ids stay apart.
            var count = seenChips[chipName] = seenChips.GetValueOrDefault(chipName) + 1;
            // The first chip of a name keeps the bare name, later ones get nvme#2 and on.
            // Numbering follows the ordinal order of the hwmon directories.
            var chipId = count == 1 ? chipName : $"{chipName}#{count}";
            // Known driver names map to a category; any other chip counts as Motherboard.
            var category = chipName switch
            {
                "coretemp" or "k10temp" or "zenpower" or "cpu_thermal" => HardwareCategory.Cpu,
                "amdgpu" or "radeon" or "nouveau" or "i915" or "xe" => HardwareCategory.Gpu,
                "nvme" or "drivetemp" => HardwareCategory.Storage,
                _ => HardwareCategory.Motherboard,
            };
            // Only *_input files hold current values, so limits and alarms are never read.
            foreach (var input in Directory.EnumerateFiles(chip, "*_input").Order(StringComparer.Ordinal))
            {
                // The stem, such as temp1 from temp1_input, picks the unit and divisor and names
                // the companion _label file.
                var stem = Path.GetFileName(input)[..^"_input".Length];
                (string Unit, double Divisor)? kind = stem switch
                {
                    _ when stem.StartsWith("temp", StringComparison.Ordinal) => ("°C", 1000),
                    _ when stem.StartsWith("fan", StringComparison.Ordinal) => ("RPM", 1),
                    _ when stem.StartsWith("in", StringComparison.Ordinal) => ("V", 1000),
                    _ when stem.StartsWith("curr", StringComparison.Ordinal) => ("A", 1000),
                    _ when stem.StartsWith("power", StringComparison.Ordinal) => ("W", 1_000_000),
                    _ => null,
                };
                var raw = LinuxProcFs.ReadLong(input);
                // Unknown kinds and unreadable values are both skipped.
                if (kind is null || raw is null)
                    continue;
                var label = LinuxProcFs.ReadText(Path.Combine(chip, stem + "_label")) ?? stem;
                // Scaling example: temp1_input 45000 / 1000 gives 45 °C; power1_input 12500000 /
                // 1,000,000 gives 12.5 W.
                add($"hwmon/{chipId}/{stem}", label, chipId, kind.Value.Unit, category, raw.Value / kind.Value.Divisor);
            }
        }
    }

    private static void ReadThermalZones(Action<string, string, string, string, HardwareCategory, double> add)
    {
        if (!Directory.Exists("/sys/class/thermal"))
            return;
        foreach (var zone in Directory.EnumerateDirectories("/sys/class/thermal", "thermal_zone*").Order(StringComparer.Ordinal))
        {
            // The zone's type text, or the directory name when it cannot be read.
            var type = LinuxProcFs.ReadText(Path.Combine(zone, "type")) ?? Path.GetFileName(zone);
            var milliCelsius = LinuxProcFs.ReadLong(Path.Combine(zone, "temp"));
            if (milliCelsius is null)
                continue;
            // Types containing "cpu" in any case, or exactly x86_pkg_temp, count as CPU; all
            // others as Motherboard.
            var category = type.Contains("cpu", StringComparison.OrdinalIgnoreCase) || type == "x86_pkg_temp"
                ? HardwareCategory.Cpu
                : HardwareCategory.Motherboard;
            // The id uses the directory name, so two zones of the same type still differ. All
            // zones share one group, and 52000 m°C gives 52 °C.
            add($"thermal/{Path.GetFileName(zone)}", type, Loc.Get("Main.Sensors.Group.AcpiThermal"), "°C", category,
                milliCelsius.Value / 1000.0);
        }
    }

    private static void ReadGpuLoad(Action<string, string, string, string, HardwareCategory, double> add)
    {
        if (!Directory.Exists("/sys/class/drm"))
            return;
        foreach (var card in Directory.EnumerateDirectories("/sys/class/drm", "card*").Order(StringComparer.Ordinal))
        {
            // Cards whose driver has no gpu_busy_percent file add no sensor.
            var busy = LinuxProcFs.ReadLong(Path.Combine(card, "device", "gpu_busy_percent"));
            var name = Path.GetFileName(card);
            // Connector entries such as card0-HDMI-A-1 have no device of their own.
            if (busy is null || name.Contains('-'))
                continue;
            // The file already holds a percentage, so no scaling is applied.
            add($"gpu/{name}/load", Loc.Get("Thresholds.Type.Load"), name, "%", HardwareCategory.Gpu, busy.Value);
        }
    }
}

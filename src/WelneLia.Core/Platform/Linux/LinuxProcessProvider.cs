using System.Globalization;
using WelneLia.Platform.Abstractions;
using WelneLia.Platform.Abstractions.Models;
using WelneLia.Platform.Abstractions.Platform;

namespace WelneLia.Platform.Linux;

/// <summary>
/// Processes from /proc/[pid]. CPU is the share of one core a process used on average since it
/// started, as ps shows it; memory is its resident set; the name is the one in its stat file.
/// </summary>
public sealed class LinuxProcessProvider : IProcessProvider
{
    public IReadOnlyList<ProcessEntry> GetTopProcesses(int count)
    {
        var uptime = LinuxProcFs.ReadUptime().TotalSeconds;
        var processes = new List<(ProcessEntry Entry, double Cpu)>();
        foreach (var dir in Directory.EnumerateDirectories("/proc"))
        {
            if (!int.TryParse(Path.GetFileName(dir), out var pid))
                continue;
            var stat = LinuxProcFs.ReadText(Path.Combine(dir, "stat"));
            if (stat is null)
                continue;
            // The command name in brackets may hold spaces, so fields are counted after its ')'.
            var fields = stat[(stat.LastIndexOf(')') + 2)..].Split(' ');
            var cpuSeconds = (long.Parse(fields[11], CultureInfo.InvariantCulture) + long.Parse(fields[12], CultureInfo.InvariantCulture))
                             / LinuxProcFs.ClockTicksPerSecond;
            var runSeconds = uptime - long.Parse(fields[19], CultureInfo.InvariantCulture) / LinuxProcFs.ClockTicksPerSecond;
            var cpu = runSeconds > 0 ? 100 * cpuSeconds / runSeconds : 0;
            var residentBytes = long.Parse(fields[21], CultureInfo.InvariantCulture) * Environment.SystemPageSize;

            var name = stat[(stat.IndexOf('(') + 1)..stat.LastIndexOf(')')];
            processes.Add((new ProcessEntry(pid, name, ByteText.Format(residentBytes), $"{cpu:0.0} %"), cpu));
        }

        return processes.OrderByDescending(p => p.Cpu).Take(count).Select(p => p.Entry).ToList();
    }
}

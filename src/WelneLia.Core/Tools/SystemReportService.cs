/*
 * Produces a standalone HTML system report and can write it to disk. GenerateHtmlAsync collects
 * the OS overview, the monitor's latest snapshot, discovered drives and the top 15 processes. It
 * writes them as system, sensor, storage and process sections into one page with inline styles.
 * SaveReportAsync calls it and stores the result under a timestamped file name. Text from the
 * providers is HTML-encoded before it enters the markup.
 */
using System.Net;
using System.Text;
using WelneLia.Core.Services;
using WelneLia.Platform.Abstractions;

namespace WelneLia.Core.Tools;

public sealed class SystemReportService
{
    /// <summary>
    /// The injected providers are only read, and only GenerateHtmlAsync uses them.
    /// </summary>
    private readonly ISystemInfoProvider _systemInfo;
    private readonly MonitoringService _monitoring;
    private readonly IStorageProvider _storage;
    private readonly IProcessProvider _processes;

    public SystemReportService(
        ISystemInfoProvider systemInfo,
        MonitoringService monitoring,
        IStorageProvider storage,
        IProcessProvider processes)
    {
        _systemInfo = systemInfo;
        _monitoring = monitoring;
        _storage = storage;
        _processes = processes;
    }

    public async Task<string> GenerateHtmlAsync(CancellationToken cancellationToken = default)
    {
        // Only the overview is awaited. The snapshot, drives and processes are read synchronously
        // in that order.
        var overview = await _systemInfo.GetOverviewAsync(cancellationToken).ConfigureAwait(false);
        // When the snapshot is null, the sensor section is left out entirely.
        var snapshot = _monitoring.LastSnapshot;
        var drives = _storage.DiscoverDrives();
        var topProcesses = _processes.GetTopProcesses(15);

        var sb = new StringBuilder();
        sb.AppendLine("<!DOCTYPE html><html lang=\"de\"><head><meta charset=\"utf-8\"/>");
        sb.AppendLine("<title>WelneLia Systembericht</title>");
        sb.AppendLine("<style>body{font-family:Segoe UI,Arial,sans-serif;background:#0d1117;color:#e6edf3;padding:24px}");
        sb.AppendLine("h1,h2{color:#2dd4bf}table{border-collapse:collapse;width:100%;margin:12px 0}");
        sb.AppendLine("td,th{border:1px solid #30363d;padding:8px;text-align:left}th{background:#161b22}");
        sb.AppendLine(".muted{color:#8b949e}</style></head><body>");
        sb.AppendLine("<h1>WelneLia Systembericht</h1>");
        sb.AppendLine($"<p class=\"muted\">Erstellt: {DateTime.Now:G}</p>");

        sb.AppendLine("<h2>System</h2><table>");
        AppendRow(sb, "Host", WebUtility.HtmlEncode(overview.HostName));
        AppendRow(sb, "OS", WebUtility.HtmlEncode(overview.OsDescription));
        AppendRow(sb, "Kernel", WebUtility.HtmlEncode(overview.KernelVersion));
        AppendRow(sb, "Architektur", WebUtility.HtmlEncode(overview.Architecture));
        // The custom format escapes its separators, so 1 day 2 h 3 min 4 s prints as "1.02:03:04".
        // This value is passed unencoded since it holds only digits and separators.
        AppendRow(sb, "Uptime", overview.Uptime.ToString("d\\.hh\\:mm\\:ss"));
        sb.AppendLine("</table>");

        if (snapshot is not null)
        {
            sb.AppendLine("<h2>Sensoren</h2><table><tr><th>Name</th><th>Gruppe</th><th>Wert</th></tr>");
            foreach (var reading in snapshot.Readings)
            {
                // Matches each reading to its sensor definition by Id. A reading without a match
                // shows its SensorId, with a dash for the group.
                var def = snapshot.Sensors.FirstOrDefault(s => s.Id == reading.SensorId);
                sb.AppendLine("<tr>");
                sb.AppendLine($"<td>{WebUtility.HtmlEncode(def?.Name ?? reading.SensorId)}</td>");
                sb.AppendLine($"<td>{WebUtility.HtmlEncode(def?.Group ?? "—")}</td>");
                sb.AppendLine($"<td>{WebUtility.HtmlEncode(reading.DisplayValue)}</td>");
                sb.AppendLine("</tr>");
            }

            sb.AppendLine("</table>");
        }

        sb.AppendLine("<h2>Speicher</h2><table><tr><th>Gerät</th><th>Modell</th><th>Frei</th><th>Verschleiß</th></tr>");
        foreach (var drive in drives)
        {
            sb.AppendLine("<tr>");
            sb.AppendLine($"<td>{WebUtility.HtmlEncode(drive.DeviceName)}</td>");
            sb.AppendLine($"<td>{WebUtility.HtmlEncode(drive.Model)}</td>");
            sb.AppendLine($"<td>{WebUtility.HtmlEncode(drive.SizeDisplay)}</td>");
            sb.AppendLine($"<td>{WebUtility.HtmlEncode(drive.WearDisplay)}</td>");
            sb.AppendLine("</tr>");
        }

        sb.AppendLine("</table>");

        sb.AppendLine("<h2>Top-Prozesse</h2><table><tr><th>PID</th><th>Name</th><th>RAM</th><th>CPU</th></tr>");
        foreach (var proc in topProcesses)
        {
            sb.AppendLine("<tr>");
            // Pid is written without encoding, while all other process cells are encoded.
            sb.AppendLine($"<td>{proc.Pid}</td>");
            sb.AppendLine($"<td>{WebUtility.HtmlEncode(proc.Name)}</td>");
            sb.AppendLine($"<td>{WebUtility.HtmlEncode(proc.MemoryDisplay)}</td>");
            sb.AppendLine($"<td>{WebUtility.HtmlEncode(proc.CpuDisplay)}</td>");
            sb.AppendLine("</tr>");
        }

        sb.AppendLine("</table>");
        sb.AppendLine("<p class=\"muted\">WelneLia Linux — monitor-vendor.example</p></body></html>");
        return sb.ToString();
    }

    public async Task<string> SaveReportAsync(string? directory = null, CancellationToken cancellationToken = default)
    {
        // The default directory is WelneLia/reports under the local application-data folder.
        // Whichever directory is used is created if absent.
        directory ??= Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "WelneLia",
            "reports");
        Directory.CreateDirectory(directory);
        // The file name carries local time to the second, following the pattern
        // system-report-yyyyMMdd-HHmmss.html.
        var path = Path.Combine(directory, $"system-report-{DateTime.Now:yyyyMMdd-HHmmss}.html");
        var html = await GenerateHtmlAsync(cancellationToken).ConfigureAwait(false);
        // The HTML is built before the file is written, so a failure while generating leaves no
        // file. The full path is returned.
        await File.WriteAllTextAsync(path, html, cancellationToken).ConfigureAwait(false);
        return path;
    }

    /// <summary>
    /// Encodes only the key, so callers must pass an already encoded value, as every call in
    /// GenerateHtmlAsync does.
    /// </summary>
    private static void AppendRow(StringBuilder sb, string key, string value)
    {
        sb.AppendLine($"<tr><th>{WebUtility.HtmlEncode(key)}</th><td>{value}</td></tr>");
    }
}

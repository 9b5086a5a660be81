using WelneLia.Core.Localization;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core;

/// <summary>
/// What the sensor reads of this machine yield, for the hardware-access status in the settings.
/// </summary>
public static class HardwareExporter
{
    private static HardwareExportResult _best = new(string.Empty, string.Empty);

    /// <summary>
    /// Detail names the sensor sources the last good read found (by hardware kind, with counts);
    /// LastStatusMessage tells how the latest read went.
    /// </summary>
    public static HardwareExportResult BestResult() => _best;

    internal static void Record(MonitoringSnapshot snapshot)
    {
        var detail = string.Join(" · ", snapshot.Sensors
            .GroupBy(s => s.Category)
            .OrderBy(g => g.Key)
            .Select(g => $"{g.Key}: {g.Count()}"));
        var status = Loc.Format("Main.StatusLine.LastUpdate", snapshot.CapturedAtUtc.ToLocalTime().ToString("T"))
                     + " · " + Loc.Format("Main.StatusBar.SensorCount", snapshot.Sensors.Count);
        _best = new HardwareExportResult(detail, status);
    }

    internal static void RecordFailure(Exception error) =>
        _best = _best with { LastStatusMessage = Loc.Format("Main.HardwareAccess.ReadFailed", error.Message) };
}

public sealed record HardwareExportResult(string Detail, string LastStatusMessage);

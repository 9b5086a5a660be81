using WelneLia.Core.Localization;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core;

/// <summary>
/// What the sensor reads of this machine yield, for the hardware-access status in the settings.
/// </summary>
public static class HardwareExporter
{
    private static HardwareExportResult _best = new(string.Empty, string.Empty, []);

    /// <summary>
    /// The last good read: the sources it read (the first part of the sensor ids, with their
    /// sensor counts) and the kinds of hardware found. LastStatusMessage tells how the latest read
    /// went, good or not.
    /// </summary>
    public static HardwareExportResult BestResult() => _best;

    internal static void Record(MonitoringSnapshot snapshot)
    {
        var detail = string.Join(" · ", snapshot.Sensors
            .GroupBy(s => s.Id.Split('/')[0])
            .Select(g => $"{g.Key}: {g.Count()}"));
        var status = Loc.Format("Main.StatusLine.LastUpdate", snapshot.CapturedAtUtc.ToLocalTime().ToString("T"))
                     + " · " + Loc.Format("Main.StatusBar.SensorCount", snapshot.Sensors.Count);
        var sources = snapshot.Sensors.Select(s => s.Category).Distinct().Order().ToList();
        _best = new HardwareExportResult(detail, status, sources);
    }

    internal static void RecordFailure(Exception error) =>
        _best = _best with { LastStatusMessage = Loc.Format("Main.HardwareAccess.ReadFailed", error.Message) };
}

public sealed record HardwareExportResult(string Detail, string LastStatusMessage, IReadOnlyList<HardwareCategory> Sources);

/*
 * Holds nullable dashboard readings and exposes them as display strings, showing a dash for any
 * value not yet known.
 */
namespace WelneLia.Core.Models;

/// <summary>Aggregierte Leistungskennzahlen für das Dashboard.</summary>
public sealed class QuicklookMetrics
{
    public double? CpuLoadPercent { get; set; }
    public double? GpuLoadPercent { get; set; }
    public double? MemoryLoadPercent { get; set; }
    public double? CpuTempC { get; set; }
    public double? GpuTempC { get; set; }
    public int ActiveAlertCount { get; set; }

    public string CpuLoadText => FormatPercent(CpuLoadPercent);
    public string GpuLoadText => FormatPercent(GpuLoadPercent);
    public string MemoryLoadText => FormatPercent(MemoryLoadPercent);
    public string CpuTempText => FormatTemp(CpuTempC);
    public string GpuTempText => FormatTemp(GpuTempC);
    public string AlertsText => ActiveAlertCount.ToString();

    /// <summary>
    /// The "0.#" format keeps one decimal and drops a trailing zero, using the current culture. So
    /// 42.36 gives "42.4 %", 42.0 gives "42 %" and null gives "—".
    /// </summary>
    private static string FormatPercent(double? value) =>
        value.HasValue ? $"{value.Value:0.#} %" : "—";

    private static string FormatTemp(double? value) =>
        value.HasValue ? $"{value.Value:0.#} °C" : "—";
}

/*
 * Condenses one monitoring snapshot into the few values the quicklook shows: CPU, GPU and memory
 * load and the hottest CPU and GPU temperature. FromSnapshot walks the sensor list, pairs each
 * sensor with its reading by id and routes it through an ordered if/else chain by unit, hardware
 * category and name. Any field with no matching sensor stays null.
 */
using WelneLia.Core.Models;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// Wählt die für den Quicklook relevanten Metriken (CPU-/GPU-/Speicherlast,
/// CPU-/GPU-Temperatur) aus einem <see cref="MonitoringSnapshot"/> aus.
/// </summary>
public static class QuicklookMetricsHelper
{
    /// <summary>
    /// <paramref name="activeAlertCount"/> ist die bereits vorhandene
    /// Alarm-Profilstatus-Information und wird unverändert in
    /// <see cref="QuicklookMetrics.ActiveAlertCount"/> übernommen, statt eine
    /// zweite Warnungslogik zu schreiben.
    /// </summary>
    public static QuicklookMetrics FromSnapshot(MonitoringSnapshot? snapshot, int activeAlertCount = 0)
    {
        // The alert count is set before the null check, so the result carries it even when there
        // is no snapshot.
        var metrics = new QuicklookMetrics { ActiveAlertCount = activeAlertCount };
        if (snapshot is null)
        {
            return metrics;
        }

        foreach (var sensor in snapshot.Sensors)
        {
            // Linear search for each sensor; only the first reading with that id is used, and
            // sensors without a reading are ignored.
            var reading = snapshot.Readings.FirstOrDefault(r => r.SensorId == sensor.Id);
            if (reading is null)
            {
                continue;
            }

            double value = reading.Value;
            // A missing name becomes empty, so it never matches the name tests below.
            string name = sensor.Name ?? string.Empty;

            // Branch order matters: a CPU load sensor whose name contains neither Total nor CPU
            // falls through and can still land in the memory branch if its name contains Memory.
            // Among matching CPU sensors, the first one read wins.
            if (sensor.Unit == "%" && sensor.Category == HardwareCategory.Cpu
                                   && (name.Contains("Total", StringComparison.OrdinalIgnoreCase)
                                       || name.Contains("CPU", StringComparison.OrdinalIgnoreCase)))
            {
                metrics.CpuLoadPercent ??= value;
            }
            else if (sensor.Unit == "%" && sensor.Category == HardwareCategory.Gpu)
            {
                // Ein „D3D …“-Sensor gewinnt immer gegenüber einem generischen
                // Core-/System-Lastsensor; unter mehreren „D3D …“-Sensoren gilt
                // der zuletzt gelesene.
                if (name.Contains("D3D", StringComparison.OrdinalIgnoreCase))
                {
                    metrics.GpuLoadPercent = value;
                }
                else
                {
                    metrics.GpuLoadPercent ??= value;
                }
            }
            else if (sensor.Unit == "%"
                     && (sensor.Category == HardwareCategory.Memory
                         || name.Contains("Memory", StringComparison.OrdinalIgnoreCase)))
            {
                // First match wins; a load sensor of any category counts here if its name contains
                // Memory.
                metrics.MemoryLoadPercent ??= value;
            }
            else if (sensor.Unit.Contains('°', StringComparison.Ordinal)
                     && sensor.Category == HardwareCategory.Cpu
                     && value > 0)
            {
                // Keeps the highest positive CPU reading: readings of 55, 72 and 0 give 72,
                // because the 0 fails the value > 0 test.
                if (metrics.CpuTempC is null || value > metrics.CpuTempC.Value)
                {
                    metrics.CpuTempC = value;
                }
            }
            else if (sensor.Unit.Contains('°', StringComparison.Ordinal)
                     && sensor.Category == HardwareCategory.Gpu
                     && value > 0)
            {
                if (metrics.GpuTempC is null || value > metrics.GpuTempC.Value)
                {
                    metrics.GpuTempC = value;
                }
            }
        }

        return metrics;
    }
}

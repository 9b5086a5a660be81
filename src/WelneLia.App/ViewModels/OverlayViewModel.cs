/*
 * Keeps the overlay's quicklook figures current: it measures the monitoring service's latest
 * snapshot at construction, then re-measures each updated snapshot on the UI thread, and
 * re-announces every label when the language changes.
 */
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using WelneLia.Core.Localization;
using WelneLia.Core.Models;
using WelneLia.Core.Services;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.App.ViewModels;

/// <summary>
/// The game overlay's figures: the quicklook metrics of the latest snapshot.
/// </summary>
public sealed partial class OverlayViewModel : ObservableObject
{
    public OverlayViewModel(MonitoringService monitoring)
    {
        _metrics = Measure(monitoring.LastSnapshot);
        // Each snapshot is measured inside the post to the UI thread, so Metrics is only ever set
        // there.
        monitoring.SnapshotUpdated += snapshot => Dispatcher.UIThread.Post(() => Metrics = Measure(snapshot));
        Loc.LanguageChanged += () => OnPropertyChanged(string.Empty);
    }

    public string CpuLabel => Loc.Get("Main.Overlay.Cpu");
    public string GpuLabel => Loc.Get("Main.Overlay.Gpu");
    public string MemoryLabel => Loc.Get("Main.Quicklook.Memory");
    public string CpuTempLabel => Loc.Get("Main.Quicklook.CpuTemp");
    public string GpuTempLabel => Loc.Get("Main.Quicklook.GpuTemp");
    public string AlertsLabel => Loc.Get("Main.Quicklook.Alerts");

    [ObservableProperty] private QuicklookMetrics _metrics;

    /// <summary>
    /// The alert count is the number of readings at Warning or above; a null snapshot counts 0.
    /// </summary>
    private static QuicklookMetrics Measure(MonitoringSnapshot? snapshot) =>
        QuicklookMetricsHelper.FromSnapshot(snapshot,
            snapshot?.Readings.Count(r => r.Severity >= SensorSeverity.Warning) ?? 0);
}

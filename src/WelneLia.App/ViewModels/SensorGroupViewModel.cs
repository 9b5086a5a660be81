using CommunityToolkit.Mvvm.ComponentModel;
using WelneLia.Core.Localization;

namespace WelneLia.App.ViewModels;

/// <summary>
/// One dashboard group of sensor tiles. The dashboard builds its groups anew on every update, so
/// a collapsed group is remembered by its key.
/// </summary>
public sealed partial class SensorGroupViewModel : ObservableObject
{
    private static readonly HashSet<string> CollapsedKeys = new(StringComparer.Ordinal);

    public SensorGroupViewModel(string key, IEnumerable<SensorItemViewModel> sensors, string? displayName = null)
    {
        Key = key;
        Sensors = sensors.ToList();
        DisplayName = displayName ?? key;
        _isExpanded = !CollapsedKeys.Contains(key);
    }

    public string Key { get; }
    public string DisplayName { get; }
    public IReadOnlyList<SensorItemViewModel> Sensors { get; }

    public string MonitoringHeader => Loc.Get(Sensors.Any(s => s.IsMonitoringEnabled)
        ? "Main.Sensors.Group.Monitoring.Pause"
        : "Main.Sensors.Group.Monitoring.Resume");

    public string ResumeVisibleHeader => Loc.Get("Main.Sensors.Group.Monitoring.ResumeVisible");

    [ObservableProperty] private bool _isExpanded;

    partial void OnIsExpandedChanged(bool value)
    {
        if (value)
            CollapsedKeys.Remove(Key);
        else
            CollapsedKeys.Add(Key);
    }
}

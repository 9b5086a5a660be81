/*
 * Drives the dashboard's sensor list: it reads the sensors from SensorsViewModel, narrows them by
 * search text, a severity filter and a paused-only switch, and regroups them for display.
 * RebuildGroups is the one place where that happens. It runs when the sensor list, the search
 * text, a filter or the language changes, and it recomputes the summary card counts each time.
 * Pause state is written to PausedSensorsStore first and then mirrored onto each sensor item. The
 * paused-only choice is stored as a database setting so it survives restarts.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.Core.Services;

namespace WelneLia.App.ViewModels;

public sealed partial class DashboardSensorsViewModel : ObservableObject
{
    /// <summary>
    /// The value is written as "1" or "0", and on load "1" or "true" in any case counts as on. Any
    /// other value, including a missing setting, counts as off.
    /// </summary>
    private const string ShowOnlyPausedSettingKey = "OnlyPausedSensors";
    private readonly SensorsViewModel _sensors;
    private readonly PausedSensorsStore _pausedSensors;
    private readonly DatabaseService _database;
    /// <summary>
    /// Null means no severity filter. "Normal", "Warning" and "Critical" filter by that severity,
    /// and any other string lets every sensor through.
    /// </summary>
    private string? _severityFilter;

    public DashboardSensorsViewModel(
        SensorsViewModel sensors,
        PausedSensorsStore pausedSensors,
        DatabaseService database)
    {
        _sensors = sensors;
        _pausedSensors = pausedSensors;
        _database = database;
        var storedFilter = _database.GetSetting(ShowOnlyPausedSettingKey);
        // Sets the backing field, not the property, so the change handler does not fire during
        // construction. The setting is therefore not written back and no rebuild runs before the
        // event handlers are attached.
        _showOnlyPausedSensors = storedFilter == "1" ||
            string.Equals(storedFilter, "true", StringComparison.OrdinalIgnoreCase);
        _sensors.SensorListChanged += (_, _) => RebuildGroups();
        _pausedSensors.Changed += (_, _) => UpdatePausedCount();
        Loc.LanguageChanged += OnLanguageChanged;
        RebuildGroups();
    }

    public ObservableCollection<SensorGroupViewModel> SensorGroups { get; } = new();

    public string LastUpdateLabel => _sensors.LastUpdateLabel;

    public string SearchPlaceholder => Loc.Get("Main.Sensors.Search.Placeholder");
    public string SearchEmptyTitle => "Keine Treffer";
    public string SearchEmptyText => Loc.Format("Main.SearchEmpty.SearchOnly", SensorSearchText.Trim());
    public string ExpandAllLabel => Loc.Get("Main.Groups.ExpandAll");
    public string CollapseAllLabel => Loc.Get("Main.Groups.CollapseAll");
    public string ExpandAllGroupsMenuLabel => Loc.Get("Main.Sensors.Context.ExpandAllGroups");
    public string CollapseAllGroupsMenuLabel => Loc.Get("Main.Sensors.Context.CollapseAllGroups");
    public string SummarySensorsLabel => Loc.Get("Main.Summary.Sensors");
    public string SummaryNormalLabel => Loc.Get("Main.Summary.Normal");
    public string SummaryWarningLabel => Loc.Get("Main.Summary.Warning");
    public string SummaryCriticalLabel => Loc.Get("Main.Summary.Critical");
    public string SummaryPausedLabel => Loc.Get("Main.Summary.Paused");
    public string SummaryPausedToolTip => Loc.Get("Main.Summary.Paused.ToolTip");

    /// <summary>
    /// "All" is shown as active only when neither the severity filter nor the paused-only filter is
    /// on.
    /// </summary>
    public bool IsAllSummaryFilterActive => _severityFilter is null && !ShowOnlyPausedSensors;
    public bool IsNormalSummaryFilterActive => _severityFilter == "Normal";
    public bool IsWarningSummaryFilterActive => _severityFilter == "Warning";
    public bool IsCriticalSummaryFilterActive => _severityFilter == "Critical";
    public bool IsPausedSummaryFilterActive => ShowOnlyPausedSensors;
    public bool HasPausedSensors => PausedSensorCount > 0;

    // ---- Top cards ----
    [ObservableProperty] private int _sensorCount;
    [ObservableProperty] private int _normalCount;
    [ObservableProperty] private int _warningCount;
    [ObservableProperty] private int _criticalCount;
    [ObservableProperty] private int _pausedSensorCount;
    [ObservableProperty] private bool _showOnlyPausedSensors;
    [ObservableProperty] private bool _showSearchEmptyState;
    [ObservableProperty] private string _sensorSearchText = string.Empty;
    // ---- Internal ----

    partial void OnSensorSearchTextChanged(string value) => RebuildGroups();

    partial void OnShowOnlyPausedSensorsChanged(bool value)
    {
        // Persists the choice first, then refreshes the filter highlights and the list.
        _database.SetSetting(ShowOnlyPausedSettingKey, value ? "1" : "0");
        NotifyFilterState();
        RebuildGroups();
    }

    // ---- Commands ----

    [RelayCommand]
    private void FilterBySeverity(string severity)
    {
        // The severity and paused-only filters exclude each other. Turning paused-only off here
        // already rebuilds the list once before the new severity is applied.
        if (ShowOnlyPausedSensors)
            ShowOnlyPausedSensors = false;

        // Null, whitespace and "All" all clear the severity filter.
        _severityFilter = string.IsNullOrWhiteSpace(severity) || severity == "All"
            ? null : severity;
        NotifyFilterState();
        RebuildGroups();
    }

    [RelayCommand]
    private void ToggleOnlyPausedSensorsFilter()
    {
        if (ShowOnlyPausedSensors)
        {
            ShowOnlyPausedSensors = false;
            return;
        }

        // Clears the severity filter before the property changes, so the rebuild triggered by the
        // setter sees no severity filter.
        _severityFilter = null;
        NotifyFilterState();
        ShowOnlyPausedSensors = true;
    }

    [RelayCommand]
    private void ClearSearch() => SensorSearchText = string.Empty;

    [RelayCommand]
    private void ExpandAllGroups()
    {
        foreach (var group in SensorGroups)
            group.IsExpanded = true;
    }

    [RelayCommand]
    private void CollapseAllGroups()
    {
        foreach (var group in SensorGroups)
            group.IsExpanded = false;
    }

    [RelayCommand]
    private void ToggleGroupMonitoring(SensorGroupViewModel? group)
    {
        if (group is null || group.Sensors.Count == 0)
            return;

        // If any sensor in the group is still monitored, the whole group is paused. Only a group
        // where every sensor is paused gets resumed. For example, with 3 sensors and 1 monitored,
        // all 3 end up paused.
        var pause = group.Sensors.Any(s => s.IsMonitoringEnabled);
        _pausedSensors.SetPausedBatch(group.Sensors.Select(s => s.Id), pause);

        foreach (var sensor in group.Sensors)
            sensor.IsMonitoringEnabled = !pause;
    }

    [RelayCommand]
    private void ResumeVisibleGroupMonitoring(SensorGroupViewModel? group)
    {
        if (group is null || group.Sensors.Count == 0)
            return;

        // Only the sensors that are currently paused are resumed, and monitored sensors are left
        // untouched.
        var paused = group.Sensors.Where(s => !s.IsMonitoringEnabled);
        _pausedSensors.SetPausedBatch(paused.Select(s => s.Id), false);

        foreach (var sensor in paused)
            sensor.IsMonitoringEnabled = true;
    }

    // ---- Internal ----

    private void RebuildGroups()
    {
        // The counts are taken from the full list before any search or filter, so the cards always
        // show totals.
        IEnumerable<SensorItemViewModel> all = _sensors.Sensors;
        UpdateCounts(all);
        UpdatePausedCount();

        // The search is trimmed and matches either the sensor name or its group name, ignoring
        // case.
        var search = SensorSearchText.Trim();
        if (!string.IsNullOrWhiteSpace(search))
            all = all.Where(s =>
                s.Name.Contains(search, StringComparison.OrdinalIgnoreCase) ||
                s.Group.Contains(search, StringComparison.OrdinalIgnoreCase));

        if (_severityFilter is not null)
        {
            all = _severityFilter switch
            {
                "Normal" => all.Where(s => s.Severity == "Normal"),
                "Warning" => all.Where(s => s.Severity == "Warning"),
                "Critical" => all.Where(s => s.Severity == "Critical"),
                _ => all
            };
        }

        if (ShowOnlyPausedSensors)
            all = all.Where(s => !s.IsMonitoringEnabled);

        // Materialised once so the favorite and non-favorite queries do not re-run the filters.
        // Favorites form a single first group sorted by name and do not appear again in their own
        // group.
        var list = all.ToList();
        var favoriteList = list
            .Where(s => s.IsFavorite)
            .OrderBy(s => s.Name)
            .ToList();
        var normalList = list.Where(s => !s.IsFavorite);

        // Groups are rebuilt from scratch as new objects, so any state held on the previous group
        // objects is not carried over.
        SensorGroups.Clear();
        if (favoriteList.Count > 0)
            SensorGroups.Add(new SensorGroupViewModel("Favorites", favoriteList, Loc.Get("Favorites.GroupName")));
        foreach (var grp in normalList.GroupBy(s => s.Group).OrderBy(g => g.Key))
            SensorGroups.Add(new SensorGroupViewModel(grp.Key, grp));

        // The empty state appears only for a non-blank search that matches nothing. For example,
        // turning on paused-only with no paused sensors and no search text gives an empty list but
        // no empty state.
        ShowSearchEmptyState = !string.IsNullOrWhiteSpace(search) && SensorGroups.Count == 0;
        OnPropertyChanged(nameof(SearchEmptyText));
    }

    private void UpdateCounts(IEnumerable<SensorItemViewModel> items)
    {
        // Reuses the sequence if it already is a list, to avoid a second enumeration.
        var list = items as IList<SensorItemViewModel> ?? items.ToList();
        SensorCount = list.Count;
        NormalCount = list.Count(s => s.Severity == "Normal");
        WarningCount = list.Count(s => s.Severity == "Warning");
        CriticalCount = list.Count(s => s.Severity == "Critical");
    }

    private void UpdatePausedCount()
    {
        // Counts across all sensors regardless of filters. It also runs on every store change, so
        // the paused badge stays current without a full rebuild.
        PausedSensorCount = _sensors.Sensors.Count(s => !s.IsMonitoringEnabled);
        OnPropertyChanged(nameof(IsPausedSummaryFilterActive));
        OnPropertyChanged(nameof(HasPausedSensors));
    }

    private void NotifyFilterState()
    {
        OnPropertyChanged(nameof(IsAllSummaryFilterActive));
        OnPropertyChanged(nameof(IsNormalSummaryFilterActive));
        OnPropertyChanged(nameof(IsWarningSummaryFilterActive));
        OnPropertyChanged(nameof(IsCriticalSummaryFilterActive));
        OnPropertyChanged(nameof(IsPausedSummaryFilterActive));
    }

    private void OnLanguageChanged()
    {
        OnPropertyChanged(nameof(SearchPlaceholder));
        OnPropertyChanged(nameof(SearchEmptyText));
        OnPropertyChanged(nameof(ExpandAllLabel));
        OnPropertyChanged(nameof(CollapseAllLabel));
        OnPropertyChanged(nameof(ExpandAllGroupsMenuLabel));
        OnPropertyChanged(nameof(CollapseAllGroupsMenuLabel));
        OnPropertyChanged(nameof(SummarySensorsLabel));
        OnPropertyChanged(nameof(SummaryNormalLabel));
        OnPropertyChanged(nameof(SummaryWarningLabel));
        OnPropertyChanged(nameof(SummaryCriticalLabel));
        OnPropertyChanged(nameof(SummaryPausedLabel));
        OnPropertyChanged(nameof(SummaryPausedToolTip));
        // The rebuild recreates the favorites group so its localized title picks up the new
        // language.
        RebuildGroups();
    }
}

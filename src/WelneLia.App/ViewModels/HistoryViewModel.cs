/*
 * Drives a sensor history page. It lists the sensors from the monitoring service's latest snapshot
 * and works out a time window, either relative (minutes, hours and days back from now) or absolute
 * (start to end). It then loads the selected sensor's readings for that window from the database
 * and shows them as chart values with minimum, maximum and average. Changing the selection reloads
 * the history, and changing a time input reloads it when a sensor is selected. Snapshot updates
 * are posted to the UI thread to rebuild the list. The last loaded readings are cached, so CSV
 * export writes exactly what the page last showed.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.Core.Services;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.App.ViewModels;

public sealed partial class HistoryViewModel : ObservableObject
{
    private readonly DatabaseService _database;
    private readonly MonitoringService _monitoring;
    /// <summary>
    /// Holds the readings of the last RefreshHistory run. Every refresh first resets it to empty,
    /// so export never writes readings from an earlier sensor or range after a failed or empty
    /// load.
    /// </summary>
    private List<SensorReading> _cachedReadings = new();

    public ObservableCollection<SensorOption> SensorOptions { get; } = new();

    /// <summary>
    /// The label properties call Loc.Get on every read and raise no change notification here, so
    /// each one shows the language active when the view reads it.
    /// </summary>
    public string PageTitle => Loc.Get("History.PageTitle");

    public string PageSubtitle => Loc.Get("History.PageSubtitle");

    public string SensorLabel => Loc.Get("History.Sensor.Label");

    public string TimeRangeLabel => Loc.Get("History.TimeRange.Label");

    public string RangeFromLabel => Loc.Get("History.TimeRange.From");

    public string RangeToLabel => Loc.Get("History.TimeRange.To");

    public string RelativeModeLabel => Loc.Get("History.TimeRange.Mode.Relative");

    public string AbsoluteModeLabel => Loc.Get("History.TimeRange.Mode.Since");

    public string MinutesFieldLabel => Loc.Get("History.TimeRange.MinutesField");

    public string HoursFieldLabel => Loc.Get("History.TimeRange.HoursField");

    public string DaysFieldLabel => Loc.Get("History.TimeRange.DaysField");

    public string ChartTitle => Loc.Get("History.Chart.Title");

    public string RefreshLabel => Loc.Get("History.Refresh");

    public string ExportLabel => Loc.Get("History.Export");

    public string CloseLabel => Loc.Get("Common.Close");

    public string StatMinLabel => Loc.Get("History.Stat.Minimum");

    public string StatMaxLabel => Loc.Get("History.Stat.Maximum");

    public string StatAvgLabel => Loc.Get("History.Stat.Average");

    public string FooterLastUpdatedLabel => Loc.Get("History.Footer.LastUpdated");

    [ObservableProperty]
    private SensorOption? _selectedSensor;

    [ObservableProperty]
    private DateTimeOffset _rangeStart;

    [ObservableProperty]
    private DateTimeOffset _rangeEnd;

    [ObservableProperty]
    private int _timeRangeMinutes;

    /// <summary>
    /// The default of 24 matches the 1440-minute fallback in TryResolveRange and the 24-hour text
    /// in FormatRelativeDuration.
    /// </summary>
    [ObservableProperty]
    private int _timeRangeHours = 24;

    [ObservableProperty]
    private int _timeRangeDays;

    [ObservableProperty]
    private bool _useAbsoluteRange;

    [ObservableProperty]
    private string _statusMessage = string.Empty;

    [ObservableProperty]
    private IReadOnlyList<double> _chartValues = Array.Empty<double>();

    [ObservableProperty]
    private string _statMinValue = "—";

    [ObservableProperty]
    private string _statMaxValue = "—";

    [ObservableProperty]
    private string _statAvgValue = "—";

    [ObservableProperty]
    private string _lastUpdatedText = "—";

    [ObservableProperty]
    private string _timeRangePreview = string.Empty;

    public HistoryViewModel(DatabaseService database, MonitoringService monitoring)
    {
        _database = database;
        _monitoring = monitoring;
        // Each assignment runs the generated change hooks. SelectedSensor is still null at this
        // point, so only the preview updates. Setting TimeRangeHours to its current value of 24
        // raises no change.
        RangeEnd = DateTime.Now;
        RangeStart = RangeEnd.AddHours(-24);
        TimeRangeHours = 24;

        // Posting to the dispatcher rebuilds the bound SensorOptions on the UI thread, whichever
        // thread raises the event.
        _monitoring.SnapshotUpdated += _ =>
            Dispatcher.UIThread.Post(RefreshSensorList);

        // If the snapshot has sensors, this selects one, and OnSelectedSensorChanged then loads
        // its history.
        RefreshSensorList();
        UpdateTimeRangePreview();
    }

    [RelayCommand]
    private void LoadHistory()
    {
        RefreshHistory();
    }

    [RelayCommand]
    private void RefreshHistory()
    {
        // Clearing chart, stats and cache before any check means every early return leaves the
        // page empty rather than stale.
        ChartValues = Array.Empty<double>();
        StatMinValue = StatMaxValue = StatAvgValue = "—";
        _cachedReadings = new List<SensorReading>();

        if (SelectedSensor is null)
        {
            StatusMessage = Loc.Get("History.Summary.SelectSensor");
            return;
        }

        if (!TryResolveRange(out var since, out var until, out var rangeError))
        {
            StatusMessage = rangeError ?? Loc.Get("History.Summary.InvalidRangeOrder");
            return;
        }

        // since and until are UTC DateTime values from TryResolveRange.
        var readings = _database.GetReadings(SelectedSensor.Id, since, until).ToList();
        _cachedReadings = readings;
        if (readings.Count == 0)
        {
            StatusMessage = Loc.Format("History.Summary.NoData", SelectedSensor.Display);
            return;
        }

        ChartValues = readings.Select(r => r.Value).ToList();
        // The "0.##" format keeps at most two decimals, so 21.456 becomes 21.46 and 20.0 becomes
        // 20.
        StatMinValue = readings.Min(r => r.Value).ToString("0.##", CultureInfo.CurrentCulture);
        StatMaxValue = readings.Max(r => r.Value).ToString("0.##", CultureInfo.CurrentCulture);
        StatAvgValue = readings.Average(r => r.Value).ToString("0.##", CultureInfo.CurrentCulture);
        // Only a successful, non-empty load updates this timestamp.
        LastUpdatedText = DateTime.Now.ToString("G", CultureInfo.CurrentCulture);
        StatusMessage = Loc.Format("History.Summary.DataPoints", readings.Count, TimeRangePreview);
    }

    [RelayCommand]
    private void ExportCsv()
    {
        // With no selection or no cached readings, export returns without writing a file or
        // changing the status.
        if (SelectedSensor is null || _cachedReadings.Count == 0)
        {
            return;
        }

        var folder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create),
            "WelneLia");
        Directory.CreateDirectory(folder);

        // The file name uses local time to the second.
        var filePath = Path.Combine(folder, $"history-{DateTime.Now:yyyyMMdd-HHmmss}.csv");
        var builder = new StringBuilder();
        builder.AppendLine("TimestampUtc,Value,Severity");
        foreach (var reading in _cachedReadings)
        {
            // Timestamps use the round-trip "O" format, and values use invariant culture, so the
            // decimal separator is always a point and never clashes with the comma delimiter.
            builder.AppendLine($"{reading.TimestampUtc:O},{reading.Value.ToString(CultureInfo.InvariantCulture)},{reading.Severity}");
        }

        File.WriteAllText(filePath, builder.ToString(), Encoding.UTF8);
        StatusMessage = Loc.Get("History.Export.Done") + " " + filePath;
    }

    partial void OnSelectedSensorChanged(SensorOption? value)
    {
        // A null selection is handled inside RefreshHistory, which shows the select-sensor
        // message.
        RefreshHistory();
    }

    partial void OnRangeStartChanged(DateTimeOffset value) => OnTimeRangeInputChanged();

    partial void OnRangeEndChanged(DateTimeOffset value) => OnTimeRangeInputChanged();

    partial void OnTimeRangeMinutesChanged(int value) => OnTimeRangeInputChanged();

    partial void OnTimeRangeHoursChanged(int value) => OnTimeRangeInputChanged();

    partial void OnTimeRangeDaysChanged(int value) => OnTimeRangeInputChanged();

    partial void OnUseAbsoluteRangeChanged(bool value) => OnTimeRangeInputChanged();

    /// <summary>
    /// All six time inputs funnel through here. The preview always updates, but a reload happens
    /// only when there is a sensor to load.
    /// </summary>
    private void OnTimeRangeInputChanged()
    {
        UpdateTimeRangePreview();
        if (SelectedSensor is not null)
        {
            RefreshHistory();
        }
    }

    private void UpdateTimeRangePreview()
    {
        // The error is discarded because an invalid range always shows the same order message.
        if (TryResolveRange(out var since, out var until, out _))
        {
            // Absolute mode shows both ends in local time with the short "g" pattern. Relative
            // mode shows the composed duration.
            TimeRangePreview = UseAbsoluteRange
                ? Loc.Format(
                    "History.TimeRange.RangeComposite",
                    since.ToLocalTime().ToString("g", CultureInfo.CurrentCulture),
                    until.ToLocalTime().ToString("g", CultureInfo.CurrentCulture))
                : Loc.Format("History.TimeRange.LastComposite", FormatRelativeDuration());
            return;
        }

        TimeRangePreview = Loc.Get("History.Summary.InvalidRangeOrder");
    }

    private string FormatRelativeDuration()
    {
        var parts = new List<string>();
        if (TimeRangeDays > 0)
        {
            parts.Add(Loc.Format(
                TimeRangeDays == 1 ? "History.TimeRange.OneDay" : "History.TimeRange.ManyDays",
                TimeRangeDays));
        }

        if (TimeRangeHours > 0)
        {
            parts.Add(Loc.Format(
                TimeRangeHours == 1 ? "History.TimeRange.OneHour" : "History.TimeRange.ManyHours",
                TimeRangeHours));
        }

        if (TimeRangeMinutes > 0)
        {
            parts.Add(Loc.Format(
                TimeRangeMinutes == 1 ? "History.TimeRange.OneMinute" : "History.TimeRange.ManyMinutes",
                TimeRangeMinutes));
        }

        // When days, hours and minutes are all zero or less, the text says 24 hours, matching the
        // fallback in TryResolveRange.
        if (parts.Count == 0)
        {
            parts.Add(Loc.Format("History.TimeRange.ManyHours", 24));
        }

        return string.Join(Loc.Get("History.TimeRange.Separator"), parts);
    }

    private bool TryResolveRange(
        out DateTime sinceUtc,
        out DateTime untilUtc,
        out string? error)
    {
        error = null;
        // In relative mode the window always ends at the current UTC time.
        untilUtc = DateTime.UtcNow;

        if (UseAbsoluteRange)
        {
            // UtcDateTime converts each offset to UTC before comparing. Equal start and end pass
            // the check.
            sinceUtc = RangeStart.UtcDateTime;
            untilUtc = RangeEnd.UtcDateTime;
            if (sinceUtc > untilUtc)
            {
                error = Loc.Get("History.Summary.InvalidRangeOrder");
                return false;
            }

            return true;
        }

        // For example, 30 minutes, 2 hours and 1 day give 30 + 120 + 1440 = 1590 minutes. A total
        // of zero or less falls back to 1440 minutes, which is 24 hours.
        var totalMinutes = TimeRangeMinutes + (TimeRangeHours * 60) + (TimeRangeDays * 24 * 60);
        if (totalMinutes <= 0)
        {
            totalMinutes = 1440;
        }

        sinceUtc = untilUtc.AddMinutes(-totalMinutes);
        return true;
    }

    /// <summary>
    /// The list is rebuilt first so the id is looked up in the latest snapshot. An id that is not
    /// found keeps the current selection.
    /// </summary>
    public void SelectSensorById(string sensorId)
    {
        RefreshSensorList();
        SelectedSensor = SensorOptions.FirstOrDefault(s => s.Id == sensorId) ?? SelectedSensor;
        // An explicit reload is needed because assigning the same sensor raises no change. If the
        // selection did change, the history loads twice.
        RefreshHistory();
    }

    private void RefreshSensorList()
    {
        // Read before the clear, which makes a bound ComboBox push null into SelectedSensor.
        var selectedId = SelectedSensor?.Id;
        SensorOptions.Clear();
        var snapshot = _monitoring.LastSnapshot;
        // With no snapshot the list stays empty, and no default selection is made.
        if (snapshot is null)
        {
            StatusMessage = Loc.Get("History.Summary.NoSensors");
            return;
        }

        foreach (var sensor in snapshot.Sensors.OrderBy(s => s.Group).ThenBy(s => s.Name))
        {
            // Options are sorted by group, then by name, and displayed as "group · name".
            SensorOptions.Add(new SensorOption(sensor.Group + " · " + sensor.Name, sensor.Id));
        }

        // An existing selection is kept across rebuilds. A default is chosen only when no sensor
        // of the list was selected, and choosing it triggers a history load.
        if (SensorOptions.Count > 0)
        {
            SelectedSensor = SensorOptions.FirstOrDefault(s => s.Id == selectedId) ?? SensorOptions[0];
        }
    }
}

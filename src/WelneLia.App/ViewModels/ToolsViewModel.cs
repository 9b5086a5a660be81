/*
 * View model for the Tools window's tabs, backed by the database, the alert service and several
 * tool services passed in by the constructor. The constructor reads the CPU and GPU panels once,
 * shows the stored threshold rules, loads alert history for the default range and opens the user's
 * profile folder. Benchmark progress arrives through an event and is posted to the UI thread
 * before any property is set. Saving thresholds goes through the store in three steps: write the
 * rows, load them into the alert service, then rebuild the rows from storage.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.Core.Models;
using WelneLia.Core.Services;
using WelneLia.Core.Tools;
using WelneLia.Platform.Abstractions.Platform;

namespace WelneLia.App.ViewModels;

/// <summary>
/// The Tools view: alert rules by sensor type, alert history, CPU and GPU information, the GPU
/// compute benchmark, ping and DNS, a folder browser and the system report.
/// </summary>
public sealed partial class ToolsViewModel : ObservableObject
{
    private readonly DatabaseService _database;
    private readonly AlertService _alerts;
    private readonly Gpu3dBenchmarkService _benchmark;
    private readonly ServerToolsService _serverTools;
    private readonly SystemReportService _systemReport;
    /// <summary>
    /// Set by StartBenchmark and read by ShowBenchmark to compute the elapsed seconds shown while
    /// the benchmark runs.
    /// </summary>
    private DateTime _benchmarkStartedUtc;

    public ToolsViewModel(
        DatabaseService database,
        AlertService alerts,
        LinuxCpuInfoService cpuInfo,
        LinuxGpuInfoService gpuInfo,
        Gpu3dBenchmarkService benchmark,
        ServerToolsService serverTools,
        SystemReportService systemReport)
    {
        _database = database;
        _alerts = alerts;
        _benchmark = benchmark;
        _serverTools = serverTools;
        _systemReport = systemReport;
        // Both panel lists are read once here and never refreshed afterwards.
        CpuInfoPanels = cpuInfo.GetPanels();
        GpuInfoPanels = gpuInfo.GetPanels();
        // Three ranges of 7, 30 and 90 days; the first one is the default.
        AlertHistoryRanges = [new(7, "Tools.AlertHistory.Days7"), new(30, "Tools.AlertHistory.Days30"), new(90, "Tools.AlertHistory.Days90")];
        // Assigning the backing field bypasses the generated setter, so the change handler does
        // not load history at this point; it is loaded once, explicitly, two lines below.
        _selectedAlertHistoryRange = AlertHistoryRanges[0];
        // The event may be raised off the UI thread, so ShowBenchmark is posted to the dispatcher.
        _benchmark.ProgressChanged += () => Dispatcher.UIThread.Post(ShowBenchmark);
        ShowRules(AlertThresholdStore.Load(database));
        LoadAlertHistory();
        // The folder browser starts in the user's profile folder.
        OpenFolder(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
    }

    public string ThresholdsTabHeader => Loc.Get("Tools.Tab.Thresholds");
    public string AlertHistoryTabHeader => Loc.Get("Tools.Tab.AlertHistory");
    public string SystemTabHeader => Loc.Get("Tools.Tab.System");
    public string CpuInfoTabHeader => Loc.Get("Tools.Tab.CpuInfo");
    public string GpuInfoTabHeader => Loc.Get("Tools.Tab.GpuInfo");
    public string BenchmarkTabHeader => Loc.Get("Tools.Tab.Benchmark");
    public string CompressionTabHeader => Loc.Get("Tools.Tab.Compression");
    public string ServerTabHeader => Loc.Get("Tools.Tab.Server");

    // ---- Thresholds ----

    public ObservableCollection<ThresholdRuleViewModel> ThresholdRules { get; } = [];
    public string TypeHeader => Loc.Get("Thresholds.Column.Type");
    public string WarningPlaceholder => Loc.Get("Thresholds.Column.Warning");
    public string CriticalPlaceholder => Loc.Get("Thresholds.Column.Critical");
    public string EnabledLabel => Loc.Get("TaskManager.Startup.Status.Enabled");
    public string CooldownHeader => Loc.Get("Thresholds.Column.Cooldown");
    public string DurationHeader => Loc.Get("Thresholds.Column.Duration");
    public string SaveThresholdsLabel => Loc.Get("Thresholds.Save");
    public string ResetThresholdsLabel => Loc.Get("Thresholds.Reset");

    [ObservableProperty] private string _thresholdStatusText = string.Empty;

    /// <summary>
    /// Stores the rows as the rules of their types and applies them to the next alert decision.
    /// A field that is not a number keeps the rule's value.
    /// </summary>
    [RelayCommand]
    private void SaveThresholds()
    {
        // Each row becomes its type's rule. Text that does not parse as a number keeps the rule's
        // previous value.
        AlertThresholdStore.Save(_database, ThresholdRules.Select(row => KeyValuePair.Create(row.Type, row.ToRule())));
        // The alert service receives the rules as they were stored, not the row objects
        // themselves.
        AlertThresholdStore.LoadInto(_alerts, _database);
        // The rows are rebuilt from what was stored, so rejected text snaps back; a warning field
        // of "abc" over an old value of 80 shows "80" again.
        ShowRules(AlertThresholdStore.Load(_database));
        ThresholdStatusText = Loc.Get("Thresholds.Saved");
    }

    [RelayCommand]
    private void ResetThresholds()
    {
        // The defaults are written, loaded into the alert service and shown directly, without
        // reading them back from the database.
        var defaults = AlertThresholdStore.CreateDefaults();
        AlertThresholdStore.Save(_database, defaults);
        AlertThresholdStore.LoadInto(_alerts, _database);
        ShowRules(defaults);
        ThresholdStatusText = Loc.Get("Thresholds.ResetDone");
    }

    /// <summary>
    /// Replaces all rows with one row per rule, in the dictionary's enumeration order.
    /// </summary>
    private void ShowRules(Dictionary<string, AlertRule> rules)
    {
        ThresholdRules.Clear();
        foreach (var (type, rule) in rules)
            ThresholdRules.Add(new ThresholdRuleViewModel(type, rule));
    }

    // ---- Alert history ----

    public string AlertHistoryFilterLabel => Loc.Get("Tools.AlertHistory.Filter");
    public string TimeColumnHeader => Loc.Get("Tools.AlertHistory.Column.Time");
    public string SeverityColumnHeader => Loc.Get("Tools.AlertHistory.Column.Severity");
    public string SensorColumnHeader => Loc.Get("Tools.AlertHistory.Column.Sensor");
    public string MessageColumnHeader => Loc.Get("Tools.AlertHistory.Column.Message");
    public string ClearAlertHistoryLabel => Loc.Get("Tools.AlertHistory.Clear");

    public IReadOnlyList<AlertHistoryRange> AlertHistoryRanges { get; }

    public ObservableCollection<AlertHistoryRowViewModel> AlertHistory { get; } = [];

    [ObservableProperty] private AlertHistoryRange _selectedAlertHistoryRange;
    [ObservableProperty] private string _alertHistoryStatusText = string.Empty;

    /// <summary>
    /// Picking another range reloads the list straight away.
    /// </summary>
    partial void OnSelectedAlertHistoryRangeChanged(AlertHistoryRange value) => LoadAlertHistory();

    /// <summary>
    /// Reads the alerts of the chosen range again; the Tools window does so each time it opens.
    /// </summary>
    public void LoadAlertHistory()
    {
        // The status text is cleared on every reload; ClearAlertHistory sets its message after
        // reloading for this reason.
        AlertHistoryStatusText = string.Empty;
        AlertHistory.Clear();
        // The cutoff is the current UTC time minus the range's days; with 30 days, the query
        // starts from exactly 30 days ago.
        foreach (var alert in _database.GetRecentAlerts(DateTime.UtcNow.AddDays(-SelectedAlertHistoryRange.Days)))
            AlertHistory.Add(new AlertHistoryRowViewModel(alert));
    }

    [RelayCommand]
    private void ClearAlertHistory()
    {
        _database.ClearAlertHistory();
        LoadAlertHistory();
        AlertHistoryStatusText = Loc.Get("Tools.AlertHistory.Cleared");
    }

    // ---- CPU and GPU info ----

    public IReadOnlyList<IReadOnlyDictionary<string, string>> CpuInfoPanels { get; }
    public IReadOnlyList<IReadOnlyDictionary<string, string>> GpuInfoPanels { get; }

    // ---- Benchmark ----

    public string StartBenchmarkLabel => Loc.Get("Benchmark.Start");
    public string StopBenchmarkLabel => Loc.Get("Benchmark.Stop");

    [ObservableProperty] private bool _isBenchmarkRunning;
    [ObservableProperty] private string _benchmarkStatusText = string.Empty;
    [ObservableProperty] private string _gflopsText = "—";

    [RelayCommand]
    private void StartBenchmark()
    {
        // The start time is recorded before Start, so the first progress update already measures
        // from it.
        _benchmarkStartedUtc = DateTime.UtcNow;
        _benchmark.Start();
    }

    [RelayCommand]
    private void StopBenchmark() => _benchmark.Stop();

    /// <summary>
    /// Runs on the UI thread through the posted event. Elapsed seconds are truncated by the int
    /// cast, so 12.9 s shows as 12. The status is empty once the benchmark is no longer running.
    /// </summary>
    private void ShowBenchmark()
    {
        IsBenchmarkRunning = _benchmark.IsRunning;
        GflopsText = $"{_benchmark.Gflops.ToString("0.00", CultureInfo.CurrentCulture)} GFLOPS";
        BenchmarkStatusText = IsBenchmarkRunning
            ? Loc.Format("Benchmark.Gpu.Running", (int)(DateTime.UtcNow - _benchmarkStartedUtc).TotalSeconds,
                _benchmark.Gflops.ToString("0.00", CultureInfo.CurrentCulture))
            : string.Empty;
    }

    // ---- Server ----

    public string PingTitle => Loc.Get("ServerTools.Ping.Title");
    public string HostLabel => Loc.Get("ServerTools.Ping.HostLabel");
    public string CountLabel => Loc.Get("ServerTools.Ping.CountLabel");
    public string DnsTitle => Loc.Get("ServerTools.Dns.Title");
    public string ResolveLabel => Loc.Get("ServerTools.Dns.Resolve");
    public ObservableCollection<DnsResultRow> DnsRows { get; } = [];

    [ObservableProperty] private string _serverHost = "localhost";
    [ObservableProperty] private int _pingCount = 4;
    [ObservableProperty] private string _pingResult = string.Empty;
    [ObservableProperty] private string _dnsStatusText = string.Empty;

    [RelayCommand]
    private async Task Ping() => PingResult = await _serverTools.PingAsync(ServerHost, PingCount);

    [RelayCommand]
    private async Task ResolveDns()
    {
        // The running message is shown and the old rows are cleared before the lookup is awaited;
        // the done message reports the number of rows added.
        DnsStatusText = Loc.Get("ServerTools.Dns.Running");
        DnsRows.Clear();
        foreach (var row in await _serverTools.ResolveDnsAsync(ServerHost))
            DnsRows.Add(row);
        DnsStatusText = Loc.Format("ServerTools.Dns.Done", DnsRows.Count);
    }

    // ---- Compression (folder browser) ----

    public string PathLabel => Loc.Get("Compression.Path");
    public string NameColumnHeader => Loc.Get("Compression.Column.Name");
    public string TypeColumnHeader => Loc.Get("Compression.Column.Type");
    public string SizeColumnHeader => Loc.Get("Compression.Column.Size");
    public string ModifiedColumnHeader => Loc.Get("Compression.Column.Modified");
    public ObservableCollection<CompressionEntryViewModel> CompressionEntries { get; } = [];

    [ObservableProperty] private string _compressionFolder = string.Empty;
    [ObservableProperty] private CompressionEntryViewModel? _selectedCompressionEntry;
    [ObservableProperty] private string _compressionStatusText = string.Empty;

    /// <summary>
    /// Enters the selected entry when it is a folder, or the parent for the "up" entry.
    /// </summary>
    [RelayCommand]
    private void OpenCompressionEntry(object? _)
    {
        // The command parameter is ignored; only the selected entry counts, and files are skipped.
        if (SelectedCompressionEntry is { IsFolder: true } entry)
            OpenFolder(entry.FullPath);
    }

    /// <summary>
    /// The whole new listing is built before the current one is cleared, so a folder that cannot be
    /// read leaves the previous listing and path in place and only changes the status. Only
    /// UnauthorizedAccessException and IOException are caught here, which includes
    /// DirectoryNotFoundException.
    /// </summary>
    private void OpenFolder(string path)
    {
        try
        {
            var folder = new DirectoryInfo(path);
            // Folders come first, then files, each sorted by name with ordinal, case-insensitive
            // comparison.
            var entries = folder.EnumerateDirectories().OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase)
                .Select(d => new CompressionEntryViewModel(d, d.Name))
                .Concat(folder.EnumerateFiles().OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase)
                    .Select(f => new CompressionEntryViewModel(f, f.Name)))
                .ToList();
            CompressionEntries.Clear();
            // A root folder has no parent, so it gets no "up" entry.
            if (folder.Parent is { } parent)
                CompressionEntries.Add(new CompressionEntryViewModel(parent, Loc.Get("Compression.Up")));
            foreach (var entry in entries)
                CompressionEntries.Add(entry);
            CompressionFolder = folder.FullName;
            // The count covers only real entries, not the "up" entry.
            CompressionStatusText = Loc.Format("Compression.Status.Ready", entries.Count);
        }
        catch (Exception ex) when (ex is UnauthorizedAccessException or IOException)
        {
            CompressionStatusText = Loc.Get("Compression.Status.InvalidPath");
        }
    }

    // ---- System report ----

    public string SaveReportLabel => Loc.Get("SystemReport.Save");

    [ObservableProperty] private string _systemReportPath = string.Empty;

    [RelayCommand]
    private async Task SaveReport() => SystemReportPath = await _systemReport.SaveReportAsync();
}

/// <summary>
/// A span of the alert history, in days, with the key of its text.
/// </summary>
public sealed record AlertHistoryRange(int Days, string TextKey)
{
    /// <summary>
    /// Looked up on each call, so a list that shows ranges through ToString follows the current
    /// language.
    /// </summary>
    public override string ToString() => Loc.Get(TextKey);
}

/// <summary>
/// One sensor type's alert rule as a row of editable texts.
/// </summary>
public sealed partial class ThresholdRuleViewModel : ObservableObject
{
    private readonly AlertRule _rule;

    /// <summary>
    /// Every field starts as text formatted with at most two decimals in the current culture, so
    /// 12.5 shows as "12.5" and 80 as "80".
    /// </summary>
    public ThresholdRuleViewModel(string type, AlertRule rule)
    {
        Type = type;
        _rule = rule;
        _warningText = Number(rule.Threshold.WarningValue);
        _criticalText = Number(rule.Threshold.CriticalValue);
        _isEnabled = rule.Enabled;
        _cooldownText = Number(rule.CooldownSeconds);
        _durationText = Number(rule.DurationSeconds);
    }

    public string Type { get; }
    public string Name => Loc.Get("Thresholds.Type." + Type);

    [ObservableProperty] private string _warningText;
    [ObservableProperty] private string _criticalText;
    [ObservableProperty] private bool _isEnabled;
    [ObservableProperty] private string _cooldownText;
    [ObservableProperty] private string _durationText;

    public AlertRule ToRule()
    {
        // Only the warning and critical values come from the row; the sensor type, LowerIsWorse
        // and both hysteresis values are copied from the rule the row was built from.
        var threshold = new SensorThreshold(Type, Parse(WarningText, _rule.Threshold.WarningValue),
            Parse(CriticalText, _rule.Threshold.CriticalValue), _rule.Threshold.LowerIsWorse)
        {
            WarningHysteresis = _rule.Threshold.WarningHysteresis,
            CriticalHysteresis = _rule.Threshold.CriticalHysteresis,
        };
        return new AlertRule
        {
            Threshold = threshold,
            Enabled = IsEnabled,
            CooldownSeconds = (int)Parse(CooldownText, _rule.CooldownSeconds),
            DurationSeconds = (int)Parse(DurationText, _rule.DurationSeconds),
        };
    }

    private static string Number(double value) => value.ToString("0.##", CultureInfo.CurrentCulture);

    /// <summary>
    /// Parsing uses the current culture with NumberStyles.Float, which accepts a sign, the
    /// culture's decimal separator and an exponent but no thousands separators. Anything else,
    /// including an empty field, returns the fallback.
    /// </summary>
    private static double Parse(string text, double fallback) =>
        double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value) ? value : fallback;
}

/// <summary>
/// One stored alert as a row of the history: time, severity, sensor and message.
/// </summary>
public sealed class AlertHistoryRowViewModel
{
    public AlertHistoryRowViewModel(AlertEntry alert)
    {
        // The stored UTC time is shown in local time using the "g" short date and time pattern.
        TimeText = alert.TimestampUtc.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
        // The severity text key is "Severity." followed by the severity's name as text.
        SeverityText = Loc.Get("Severity." + alert.Severity);
        SensorName = alert.SensorName;
        Message = alert.Message;
    }

    public string TimeText { get; }
    public string SeverityText { get; }
    public string SensorName { get; }
    public string Message { get; }
}

/// <summary>
/// A folder or file of the browsed folder; the "up" entry is the parent folder under its own name.
/// </summary>
public sealed class CompressionEntryViewModel
{
    /// <summary>
    /// Folders get an empty size text. For the "up" entry, the parent DirectoryInfo is passed in
    /// with the localized name, so it counts as a folder and its path is the parent folder.
    /// </summary>
    public CompressionEntryViewModel(FileSystemInfo entry, string name)
    {
        Name = name;
        FullPath = entry.FullName;
        IsFolder = entry is DirectoryInfo;
        TypeText = Loc.Get(IsFolder ? "Compression.Type.Folder" : "Compression.Type.File");
        SizeText = entry is FileInfo file ? ByteText.Format(file.Length) : string.Empty;
        // LastWriteTime is the local time, shown with the "g" pattern.
        ModifiedText = entry.LastWriteTime.ToString("g", CultureInfo.CurrentCulture);
    }

    public string Name { get; }
    public string FullPath { get; }
    public bool IsFolder { get; }
    public string TypeText { get; }
    public string SizeText { get; }
    public string ModifiedText { get; }
}

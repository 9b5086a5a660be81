/*
 * One platform activity snapshot at a time is passed to five section view models. Each section
 * turns the snapshot into display texts and adds a sample to its own history buffer for the chart.
 * The outer view model owns the refresh loop and a single cancellation source, which RequestClose
 * and Dispose both cancel. Snapshots are read on the thread pool and applied through the
 * dispatcher. A language change asks the outer model and all five sections to relabel. Section
 * selection is a single enum that drives SelectedSection and the five Is…Selected flags.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using WelneLia.App.Models;
using WelneLia.Core.Localization;
using WelneLia.Core.Models;
using WelneLia.Platform.Abstractions.Platform;

namespace WelneLia.App.ViewModels;

/// <summary>
/// The Task Manager's performance window: five sections fed once a second from the platform's
/// activity, read off the UI thread and applied on it. Without an activity service the sections
/// stay empty.
/// </summary>
public sealed partial class TaskManagerPerformanceViewModel : ViewModelBase, IDisposable
{
    /// <summary>
    /// Used only by the Close command; stopping the refresh is separate and goes through
    /// RequestClose or Dispose.
    /// </summary>
    private readonly IAppNavigationService _navigation;
    private readonly Dispatcher _dispatcher;
    /// <summary>
    /// Its token is shared by the refresh loop and by every callback posted to the dispatcher, so
    /// one Cancel stops both reading and applying.
    /// </summary>
    private readonly CancellationTokenSource _stop = new();

    public TaskManagerPerformanceViewModel(IPlatformActivityService? activity, IAppNavigationService navigation, Dispatcher dispatcher)
    {
        _navigation = navigation;
        _dispatcher = dispatcher;
        // The subscription comes before the null check, so a window without an activity service
        // still relabels. Dispose removes it.
        Loc.LanguageChanged += OnLanguageChanged;
        if (activity is null)
            return;
        // The first snapshot is read and applied on the constructor's own thread, so the sections
        // show values at once instead of "—" until the first timer tick one second later.
        Apply(activity.ReadActivity());
        _ = RefreshAsync(activity, _stop.Token);
    }

    public string Title => Loc.Get("TaskManager.Title");
    public string NavigationHeader => Loc.Get("TaskManager.Performance.NavTitle");

    public TaskManagerCpuPerformanceViewModel Cpu { get; } = new();
    public TaskManagerMemoryPerformanceViewModel Memory { get; } = new();
    public TaskManagerDiskPerformanceViewModel Disk { get; } = new();
    public TaskManagerGpuPerformanceViewModel Gpu { get; } = new();
    public TaskManagerNetworkPerformanceViewModel Network { get; } = new();

    /// <summary>
    /// The generated setter raises change notifications for the derived members as well, because
    /// SelectedSection and the Is…Selected flags are computed and have no setters of their own.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SelectedSection), nameof(IsCpuSelected), nameof(IsMemorySelected),
        nameof(IsDiskSelected), nameof(IsGpuSelected), nameof(IsNetworkSelected))]
    private TaskManagerPerformancePage _selectedPage;

    /// <summary>
    /// One flag per section for the markup's bindings; exactly one is true when SelectedPage holds
    /// one of the five named values.
    /// </summary>
    public bool IsCpuSelected => SelectedPage == TaskManagerPerformancePage.Cpu;
    public bool IsMemorySelected => SelectedPage == TaskManagerPerformancePage.Memory;
    public bool IsDiskSelected => SelectedPage == TaskManagerPerformancePage.Disk;
    public bool IsGpuSelected => SelectedPage == TaskManagerPerformancePage.Gpu;
    public bool IsNetworkSelected => SelectedPage == TaskManagerPerformancePage.Network;

    /// <summary>
    /// The view model of the section shown; the window's data templates pick its panel.
    /// </summary>
    public object SelectedSection => SelectedPage switch
    {
        TaskManagerPerformancePage.Memory => Memory,
        TaskManagerPerformancePage.Disk => Disk,
        TaskManagerPerformancePage.Gpu => Gpu,
        TaskManagerPerformancePage.Network => Network,
        _ => Cpu,
    };

    /// <summary>
    /// Takes the section's name, "Cpu" to "Network", as the markup's buttons pass it.
    /// </summary>
    [RelayCommand]
    private void SelectSection(string? section)
    {
        // A null or unknown name leaves the selection unchanged. Enum.TryParse also accepts a
        // numeric string, and a number outside the five values falls to the Cpu branch of
        // SelectedSection.
        if (Enum.TryParse<TaskManagerPerformancePage>(section, out var page))
            SelectedPage = page;
    }

    /// <summary>
    /// The window is about to close: refreshing stops.
    /// </summary>
    public void RequestClose() => _stop.Cancel();

    /// <summary>
    /// Only closes the window; refreshing stops only through RequestClose or Dispose.
    /// </summary>
    [RelayCommand]
    private void Close() => _navigation.CloseWindow();

    private async Task RefreshAsync(IPlatformActivityService activity, CancellationToken token)
    {
        // The timer is disposed when the method returns, whether the loop ends normally or by
        // cancellation.
        using var timer = new PeriodicTimer(TimeSpan.FromSeconds(1));
        try
        {
            // Once the token is cancelled, WaitForNextTickAsync throws OperationCanceledException,
            // which the empty catch below turns into a normal end of the loop.
            while (await timer.WaitForNextTickAsync(token).ConfigureAwait(false))
            {
                // Because of ConfigureAwait(false), the code after this await runs off the UI
                // thread, so the snapshot has to be handed to the dispatcher before any bound
                // property is set.
                var now = await Task.Run(activity.ReadActivity, token).ConfigureAwait(false);
                // Post queues the callback, and the window may close before it runs.
                _dispatcher.Post(() =>
                {
                    // The check is repeated inside the callback, so a snapshot read just before
                    // cancellation is not applied to a closing or disposed window.
                    if (!token.IsCancellationRequested)
                        Apply(now);
                });
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>
    /// The outer model is included with the five sections because its Title and NavigationHeader
    /// are localized too.
    /// </summary>
    private void OnLanguageChanged()
    {
        foreach (var model in new ViewModelBase[] { this, Cpu, Memory, Disk, Gpu, Network })
            model.Relabel();
    }

    /// <summary>
    /// Runs on the UI thread both from the constructor and from posted callbacks; every section
    /// receives the same snapshot.
    /// </summary>
    private void Apply(PlatformActivity activity)
    {
        Cpu.Apply(activity);
        Memory.Apply(activity);
        Disk.Apply(activity);
        Gpu.Apply(activity);
        Network.Apply(activity);
    }

    /// <summary>
    /// The window closed: refreshing and relabelling stop.
    /// </summary>
    public void Dispose()
    {
        // Unsubscribes first, so later language changes no longer reach this window.
        Loc.LanguageChanged -= OnLanguageChanged;
        // Cancel comes before Dispose so the loop and pending callbacks see the cancellation.
        // Calling RequestClose after this would throw ObjectDisposedException, because Cancel on a
        // disposed source throws.
        _stop.Cancel();
        _stop.Dispose();
    }

    /// <summary>
    /// Formats to at most one decimal digit in the current culture and inserts the result into the
    /// localized template; for example 42.36 becomes "42.4" and 7.0 becomes "7".
    /// </summary>
    internal static string Percent(double value) =>
        Loc.Format("TaskManager.Chart.ValuePercent", value.ToString("0.#", CultureInfo.CurrentCulture));

    /// <summary>
    /// The "/s" suffix is appended as-is and is not looked up in the string tables.
    /// </summary>
    internal static string Rate(double bytesPerSecond) => ByteText.Format(bytesPerSecond) + "/s";
}

public sealed partial class TaskManagerCpuPerformanceViewModel : ViewModelBase
{
    /// <summary>
    /// Each section keeps its own sample buffer; the CPU buffer receives the overall CPU percent
    /// once per Apply.
    /// </summary>
    private readonly PerformanceHistoryBuffer _samples = new();

    public string NavigationLabel => Loc.Get("TaskManager.Performance.Nav.Cpu");
    public string CpuLabel => Loc.Get("TaskManager.Performance.Utilization");
    public string ProcessCountLabel => Loc.Get("TaskManager.Performance.Processes");
    public string UptimeLabel => Loc.Get("TaskManager.Performance.UpTime");
    public ObservableCollection<TaskManagerCpuCoreViewModel> CpuCores { get; } = [];

    /// <summary>
    /// "—" is shown until the first Apply.
    /// </summary>
    [ObservableProperty] private string _cpuUsageText = "—";
    [ObservableProperty] private string _memoryUsageText = "—";
    [ObservableProperty] private string _processCountText = "—";
    [ObservableProperty] private string _uptimeText = "—";
    [ObservableProperty] private IReadOnlyList<double> _cpuHistory = [];

    internal void Apply(PlatformActivity activity)
    {
        CpuUsageText = TaskManagerPerformanceViewModel.Percent(activity.CpuPercent);
        // Used memory as a share of total: with 16 GiB total and 4 GiB available, 12 GiB are used,
        // giving 75. A total of 0 gives 0 instead of dividing by zero.
        MemoryUsageText = TaskManagerPerformanceViewModel.Percent(activity.MemoryTotalBytes > 0
            ? 100.0 * (activity.MemoryTotalBytes - activity.MemoryAvailableBytes) / activity.MemoryTotalBytes
            : 0);
        ProcessCountText = activity.ProcessCount.ToString(CultureInfo.CurrentCulture);
        // The invariant culture keeps the colons fixed; 1 day, 2 h, 3 min and 4 s become
        // "1:02:03:04".
        UptimeText = activity.Uptime.ToString(@"d\:hh\:mm\:ss", CultureInfo.InvariantCulture);
        _samples.Add(activity.CpuPercent);
        CpuHistory = _samples.GetSamples();
        // The core list only grows: when i reaches the current count, a row is added for core i. A
        // first snapshot with 8 cores creates rows 0 to 7, and later snapshots update them in
        // place.
        for (var i = 0; i < activity.CorePercents.Count; i++)
        {
            if (i == CpuCores.Count)
                CpuCores.Add(new TaskManagerCpuCoreViewModel(Loc.Format("TaskManager.Performance.Cpu.CoreLabel", i)));
            CpuCores[i].Apply(activity.CorePercents[i]);
        }
    }
}

public sealed partial class TaskManagerCpuCoreViewModel : ObservableObject
{
    /// <summary>
    /// A single core's row; Title is fixed, and the percent and its text change on each Apply.
    /// </summary>
    public TaskManagerCpuCoreViewModel(string title)
    {
        Title = title;
    }

    public string Title { get; }

    [ObservableProperty] private string _valueText = "—";
    /// <summary>
    /// Raw percent kept alongside the formatted text, for bindings that need a number.
    /// </summary>
    [ObservableProperty] private double _usagePercent;

    internal void Apply(double percent)
    {
        UsagePercent = percent;
        ValueText = TaskManagerPerformanceViewModel.Percent(percent);
    }
}

public sealed partial class TaskManagerMemoryPerformanceViewModel : ViewModelBase
{
    private readonly PerformanceHistoryBuffer _samples = new();

    public string NavigationLabel => Loc.Get("TaskManager.Performance.Nav.Memory");
    public string Header => Loc.Get("TaskManager.Performance.Utilization");
    public string PrimaryLabel => Loc.Get("TaskManager.Performance.Memory.InUse");
    public string SecondaryLabel => Loc.Get("TaskManager.Performance.Memory.Available");
    public string TertiaryLabel => Loc.Get("TaskManager.Performance.Memory.Committed");
    public string QuaternaryLabel => Loc.Get("TaskManager.Performance.Memory.Cached");
    public string QuinaryLabel => Loc.Get("TaskManager.Performance.Memory.Total");

    [ObservableProperty] private string _primaryValue = "—";
    [ObservableProperty] private double _barValue;
    [ObservableProperty] private IReadOnlyList<double> _history = [];
    [ObservableProperty] private string _primaryMetric = "—";
    [ObservableProperty] private string _secondaryMetric = "—";
    [ObservableProperty] private string _tertiaryMetric = "—";
    [ObservableProperty] private string _quaternaryMetric = "—";
    [ObservableProperty] private string _quinaryMetric = "—";

    internal void Apply(PlatformActivity activity)
    {
        // Used memory is derived from total minus available, so it matches the figure computed by
        // the CPU section.
        var used = activity.MemoryTotalBytes - activity.MemoryAvailableBytes;
        // BarValue is set before it is read back on the next two lines, so the text and the
        // history sample use this tick's percent.
        BarValue = activity.MemoryTotalBytes > 0 ? 100.0 * used / activity.MemoryTotalBytes : 0;
        PrimaryValue = $"{ByteText.Format(used)} ({TaskManagerPerformanceViewModel.Percent(BarValue)})";
        _samples.Add(BarValue);
        History = _samples.GetSamples();
        PrimaryMetric = ByteText.Format(used);
        SecondaryMetric = ByteText.Format(activity.MemoryAvailableBytes);
        TertiaryMetric = ByteText.Format(activity.MemoryCommittedBytes);
        QuaternaryMetric = ByteText.Format(activity.MemoryCachedBytes);
        QuinaryMetric = ByteText.Format(activity.MemoryTotalBytes);
    }
}

public sealed partial class TaskManagerDiskPerformanceViewModel : ViewModelBase
{
    private readonly PerformanceHistoryBuffer _samples = new();

    public string NavigationLabel => Loc.Get("TaskManager.Performance.Nav.Disk");
    public string DiskSummaryLabel => Loc.Get("TaskManager.Performance.Disk.ActiveTime");
    public ObservableCollection<TaskManagerPerformanceVolumeViewModel> Volumes { get; } = [];

    [ObservableProperty] private string _diskSummaryValue = "—";
    [ObservableProperty] private IReadOnlyList<double> _diskHistory = [];

    internal void Apply(PlatformActivity activity)
    {
        // Disk active time is shown as a percent and recorded in the history buffer.
        DiskSummaryValue = TaskManagerPerformanceViewModel.Percent(activity.DiskActivePercent);
        _samples.Add(activity.DiskActivePercent);
        DiskHistory = _samples.GetSamples();
        // Volumes are mounted and unmounted rarely, so the list is only rebuilt when it changes.
        if (!Volumes.Select(v => v.Name).SequenceEqual(activity.Volumes.Select(v => v.Name)))
        {
            // Any difference in names or their order clears the list and rebuilds one row per
            // volume, in the snapshot's order.
            Volumes.Clear();
            foreach (var volume in activity.Volumes)
                Volumes.Add(new TaskManagerPerformanceVolumeViewModel(volume.Name));
        }
        // After the check above, the row names match the snapshot's volume names in order, so each
        // index i refers to the same volume on both sides.
        for (var i = 0; i < Volumes.Count; i++)
            Volumes[i].Apply(activity.Volumes[i]);
    }
}

public sealed partial class TaskManagerPerformanceVolumeViewModel : ObservableObject
{
    public TaskManagerPerformanceVolumeViewModel(string name)
    {
        Name = name;
    }

    public string Name { get; }

    [ObservableProperty] private string _usageText = "—";
    [ObservableProperty] private double _usagePercent;

    internal void Apply(VolumeActivity volume)
    {
        // Percent of the volume that is used; a volume reporting 0 total bytes shows 0.
        UsagePercent = volume.TotalBytes > 0 ? 100.0 * volume.UsedBytes / volume.TotalBytes : 0;
        UsageText = $"{ByteText.Format(volume.UsedBytes)} / {ByteText.Format(volume.TotalBytes)}";
    }
}

public sealed partial class TaskManagerGpuPerformanceViewModel : ViewModelBase
{
    private readonly PerformanceHistoryBuffer _samples = new();

    public string NavigationLabel => Loc.Get("TaskManager.Performance.Nav.Gpu");
    public string UtilizationLabel => Loc.Get("TaskManager.Performance.Utilization");
    public string PrimaryFieldLabel => Loc.Get("TaskManager.Performance.Gpu.Name");
    public string SecondaryFieldLabel => Loc.Get("TaskManager.Performance.Gpu.DedicatedMemory");
    public string SummaryLabel => Loc.Get("TaskManager.Performance.Utilization");

    [ObservableProperty] private string _utilizationText = "—";
    [ObservableProperty] private double _utilizationPercent;
    [ObservableProperty] private IReadOnlyList<double> _history = [];
    [ObservableProperty] private string _primaryFieldValue = "—";
    [ObservableProperty] private string _secondaryFieldValue = "—";
    [ObservableProperty] private string _summaryValue = "—";

    /// <summary>
    /// Shows "—" for what this machine's GPU does not report, and for a machine without one.
    /// </summary>
    internal void Apply(PlatformActivity activity)
    {
        // A null Gpu means no GPU data: both text fields become "—".
        var gpu = activity.Gpu;
        PrimaryFieldValue = gpu?.Name ?? "—";
        // The text is shown only when both used and total memory are reported; otherwise it shows
        // "—".
        SecondaryFieldValue = gpu is { MemoryUsedBytes: { } used, MemoryTotalBytes: { } total }
            ? $"{ByteText.Format(used)} / {ByteText.Format(total)}"
            : "—";
        // When the busy percent is missing, UtilizationPercent keeps its last value and no sample
        // is added, so the history chart does not advance.
        if (gpu?.BusyPercent is not { } busy)
        {
            UtilizationText = SummaryValue = "—";
            return;
        }
        UtilizationPercent = busy;
        UtilizationText = SummaryValue = TaskManagerPerformanceViewModel.Percent(busy);
        _samples.Add(busy);
        History = _samples.GetSamples();
    }
}

public sealed partial class TaskManagerNetworkPerformanceViewModel : ViewModelBase
{
    /// <summary>
    /// Clamping is turned off because this buffer holds byte rates, not percentages.
    /// </summary>
    private readonly PerformanceHistoryBuffer _samples = new(clampToPercentRange: false);

    public string NavigationLabel => Loc.Get("TaskManager.Performance.Nav.Network");
    public string PrimaryMetricLabel => Loc.Get("TaskManager.Performance.Network.Throughput");
    public string SecondaryMetricLabel => Loc.Get("TaskManager.Performance.Network.Send");
    public string TertiaryMetricLabel => Loc.Get("TaskManager.Performance.Network.Receive");
    public ObservableCollection<TaskManagerPerformanceAdapterViewModel> Adapters { get; } = [];

    [ObservableProperty] private string _primaryMetricValue = "—";
    [ObservableProperty] private string _secondaryMetricValue = "—";
    [ObservableProperty] private string _tertiaryMetricValue = "—";
    [ObservableProperty] private IReadOnlyList<double> _historyValues = [];

    internal void Apply(PlatformActivity activity)
    {
        // Rates summed over all adapters; an empty adapter list gives 0 for both directions.
        var sent = activity.Adapters.Sum(a => a.SendBytesPerSecond);
        var received = activity.Adapters.Sum(a => a.ReceiveBytesPerSecond);
        PrimaryMetricValue = TaskManagerPerformanceViewModel.Rate(sent + received);
        SecondaryMetricValue = TaskManagerPerformanceViewModel.Rate(sent);
        TertiaryMetricValue = TaskManagerPerformanceViewModel.Rate(received);
        _samples.Add(sent + received);
        HistoryValues = _samples.GetSamples();
        // Same rebuild rule as the disk volumes: adapter rows are rebuilt only when the names or
        // their order change.
        if (!Adapters.Select(a => a.Name).SequenceEqual(activity.Adapters.Select(a => a.Name)))
        {
            Adapters.Clear();
            foreach (var adapter in activity.Adapters)
                Adapters.Add(new TaskManagerPerformanceAdapterViewModel(adapter.Name));
        }
        for (var i = 0; i < Adapters.Count; i++)
            Adapters[i].Apply(activity.Adapters[i]);
    }
}

public sealed partial class TaskManagerPerformanceAdapterViewModel : ObservableObject
{
    public TaskManagerPerformanceAdapterViewModel(string name)
    {
        Name = name;
    }

    public string Name { get; }

    [ObservableProperty] private string _usageText = "—";
    [ObservableProperty] private string _detailText = "—";
    [ObservableProperty] private string _extraText = "—";

    /// <summary>
    /// The send and receive words are looked up on each Apply, so these texts follow a language
    /// change on the next tick.
    /// </summary>
    internal void Apply(AdapterActivity adapter)
    {
        UsageText = TaskManagerPerformanceViewModel.Rate(adapter.SendBytesPerSecond + adapter.ReceiveBytesPerSecond);
        DetailText = $"{Loc.Get("TaskManager.Performance.Network.Send")} {TaskManagerPerformanceViewModel.Rate(adapter.SendBytesPerSecond)}";
        ExtraText = $"{Loc.Get("TaskManager.Performance.Network.Receive")} {TaskManagerPerformanceViewModel.Rate(adapter.ReceiveBytesPerSecond)}";
    }
}

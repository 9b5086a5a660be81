using System.Diagnostics;
using Avalonia.Threading;
using WelneLia.Core.Configuration;
using WelneLia.Core.Data;
using WelneLia.Core.Models;
using WelneLia.Core.Services;

namespace WelneLia.App.Services;

/// <summary>
/// The process rule: every two seconds, while the rule is on, looks for a running process of the
/// rule's name. When one starts it switches to the rule's profile and, if the rule says so, shows
/// the overlay; when it ends the previous profile and overlay state come back.
/// </summary>
public sealed class ProcessOverlayRuleService : IDisposable
{
    private readonly DatabaseService _database;
    private readonly AppSettings _settings;
    private readonly SettingsStore _settingsStore;
    private readonly GameOverlayService _overlay;
    private readonly CancellationTokenSource _stop = new();
    private bool _active;
    private MonitoringProfileId _previousProfile;
    private bool _previousOverlay;

    public ProcessOverlayRuleService(DatabaseService database, AppSettings settings, SettingsStore settingsStore, GameOverlayService overlay)
    {
        _database = database;
        _settings = settings;
        _settingsStore = settingsStore;
        _overlay = overlay;
    }

    public void Start() => _ = WatchAsync(_stop.Token);

    private async Task WatchAsync(CancellationToken token)
    {
        using var timer = new PeriodicTimer(TimeSpan.FromSeconds(2));
        try
        {
            while (await timer.WaitForNextTickAsync(token).ConfigureAwait(false))
            {
                var rule = ProcessOverlayRuleStore.Load(_database);
                var running = rule.Enabled && IsRunning(rule.ProcessImageName);
                Dispatcher.UIThread.Post(() => Apply(running, rule));
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    private void Apply(bool running, ProcessOverlayRuleStore.Settings rule)
    {
        if (running == _active)
            return;
        _active = running;
        if (running)
        {
            _previousProfile = _settings.ActiveMonitoringProfile;
            _previousOverlay = _settings.GameOverlayEnabled;
            _settings.ActiveMonitoringProfile = rule.ProfileId;
            _settings.GameOverlayEnabled |= rule.EnableOverlay;
        }
        else
        {
            _settings.ActiveMonitoringProfile = _previousProfile;
            _settings.GameOverlayEnabled = _previousOverlay;
        }
        _settingsStore.Save();
        _overlay.Apply();
    }

    /// <summary>
    /// The name may end in ".exe"; Linux keeps the first 15 characters of a process name.
    /// </summary>
    private static bool IsRunning(string imageName)
    {
        var name = imageName.Trim();
        if (name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            name = name[..^4];
        if (name.Length == 0)
            return false;
        name = name[..Math.Min(name.Length, 15)];
        var processes = Process.GetProcesses();
        var found = processes.Any(p => string.Equals(p.ProcessName, name, StringComparison.OrdinalIgnoreCase));
        foreach (var process in processes)
            process.Dispose();
        return found;
    }

    public void Dispose()
    {
        _stop.Cancel();
        _stop.Dispose();
    }
}

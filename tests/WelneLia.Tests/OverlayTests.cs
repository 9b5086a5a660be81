/*
 * Tests the game overlay through the app host. The toggle command shows and hides the overlay,
 * saves the flag through SettingsStore, and gives the overlay view model the CPU load from the
 * latest snapshot. A process rule service shows the overlay and switches the monitoring profile to
 * Gaming while a process with the configured image name runs, then goes back to Custom after that
 * process exits. Within repeatedly checks a condition and runs the UI dispatcher's queued jobs
 * between checks, so that work posted to the UI thread can land.
 */
using System.Diagnostics;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using WelneLia.App.Services;
using WelneLia.App.ViewModels;
using WelneLia.Core.Configuration;
using WelneLia.Core.Data;
using WelneLia.Core.Models;
using WelneLia.Core.Services;
using Xunit;

namespace WelneLia.Tests;

public class OverlayTests
{
    /// <summary>
    /// Each round runs the queued dispatcher jobs, checks the condition and then waits 100 ms. It
    /// returns false once the time is up, so the caller's assert fails instead of waiting forever.
    /// A 6 second limit gives roughly 60 checks.
    /// </summary>
    private static async Task<bool> Within(TimeSpan time, Func<bool> condition)
    {
        var until = DateTime.UtcNow + time;
        while (DateTime.UtcNow < until)
        {
            Dispatcher.UIThread.RunJobs();
            if (condition())
                return true;
            await Task.Delay(100);
        }
        return false;
    }

    [AvaloniaFact]
    public async Task The_toggle_shows_the_overlay_with_the_snapshots_load_and_hides_it_again()
    {
        using var host = new AppHost();
        // One poll turns the value 42 with unit "%" into the overlay text "42 %".
        host.Source.Values[TestSensorSource.Sensor("CPU total", "%")] = 42;
        await host.PollAsync();
        var overlay = host.Get<GameOverlayService>();
        var toggle = host.Get<MainViewModel>().ToggleOverlayCommand;

        toggle.Execute(null);
        Assert.True(overlay.IsVisible);
        Assert.True(host.Get<AppSettings>().GameOverlayEnabled);
        // A fresh AppSettings loaded from the database shows that the toggle saved the flag, not
        // just changed the settings object in memory.
        var reloaded = new AppSettings();
        new SettingsStore(host.Get<DatabaseService>(), reloaded, host.Get<AlertService>()).Load();
        Assert.True(reloaded.GameOverlayEnabled);
        Assert.Equal("42 %", host.Get<OverlayViewModel>().Metrics.CpuLoadText);

        toggle.Execute(null);
        Assert.False(overlay.IsVisible);
        Assert.False(host.Get<AppSettings>().GameOverlayEnabled);
    }

    [AvaloniaFact]
    public async Task The_process_rule_turns_the_overlay_and_profile_on_while_the_process_runs()
    {
        using var host = new AppHost();
        var database = host.Get<DatabaseService>();
        // The rule is stored before the service starts, and its image name "sleep" is the process
        // started further down.
        ProcessOverlayRuleStore.Save(database, new ProcessOverlayRuleStore.Settings { Enabled = true, ProcessImageName = "sleep" });
        var settings = host.Get<AppSettings>();
        var overlay = host.Get<GameOverlayService>();
        host.Get<ProcessOverlayRuleService>().Start();
        // This wait runs with no sleep process, to show that the rule does not show the overlay on
        // its own.
        await Task.Delay(2500);
        Dispatcher.UIThread.RunJobs();
        Assert.False(overlay.IsVisible);

        // The process sleeps for 30 seconds, longer than the 6 second check, so it is still
        // running when the overlay should appear.
        using var sleep = Process.Start("sleep", "30");
        try
        {
            Assert.True(await Within(TimeSpan.FromSeconds(6), () => overlay.IsVisible));
            Assert.Equal(MonitoringProfileId.Gaming, settings.ActiveMonitoringProfile);
        }
        finally
        {
            // Kill and WaitForExit sit in finally so the process ends even if an assert fails, and
            // it has fully exited before the hide check runs.
            sleep.Kill();
            sleep.WaitForExit();
        }

        Assert.True(await Within(TimeSpan.FromSeconds(6), () => !overlay.IsVisible));
        Assert.Equal(MonitoringProfileId.Custom, settings.ActiveMonitoringProfile);
        // The Custom profile must be back both in the settings object and in the database.
        Assert.Equal(MonitoringProfileId.Custom, MonitoringProfileService.LoadActiveProfile(database));
    }
}

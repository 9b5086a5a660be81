/*
 * Tests the Core services inside a CoreHost: monitoring cycles, settings, thresholds and alert
 * rules, small stores, and the Linux providers of the machine running the tests. Most tests
 * register a TestSensorSource so readings are fixed, then read results back through
 * DatabaseService. The Linux tests take their expected values straight from /proc. For keep-awake,
 * the repository's stubs folder is put first on PATH before the host is built.
 */
using Microsoft.Extensions.DependencyInjection;
using WelneLia.Core.Configuration;
using WelneLia.Core.Data;
using WelneLia.Core.Models;
using WelneLia.Core.Services;
using WelneLia.Core.Tools;
using WelneLia.Platform.Abstractions;
using WelneLia.Platform.Abstractions.Models;
using Xunit;

namespace WelneLia.Tests;

public class CoreTests
{
    /// <summary>
    /// Both are set once when the class loads, so together they give a two-hour window around the
    /// test run, used as the query range for stored readings and alerts.
    /// </summary>
    private static readonly DateTime Past = DateTime.UtcNow.AddHours(-1);
    private static readonly DateTime Future = DateTime.UtcNow.AddHours(1);

    [Fact]
    public async Task A_monitoring_cycle_saves_readings_and_alerts_past_a_threshold_unless_muted()
    {
        var source = new TestSensorSource();
        var hot = TestSensorSource.Sensor("hot", "°C");
        var muted = TestSensorSource.Sensor("muted", "°C");
        var cool = TestSensorSource.Sensor("cool", "°C");
        source.Values[hot] = 99;
        source.Values[muted] = 99;
        source.Values[cool] = 40;
        using var host = new CoreHost(s => s.AddSingleton<ISensorProvider>(source));
        host.Get<SettingsStore>().Load();
        // ToggleMuted is asserted true on this first call, made while the sensor was not yet
        // muted.
        Assert.True(host.Get<AlertService>().ToggleMuted("muted"));

        var monitoring = host.Get<MonitoringService>();
        MonitoringSnapshot? published = null;
        // Keeps what SnapshotUpdated hands out, so it can be compared by reference with
        // LastSnapshot.
        monitoring.SnapshotUpdated += s => published = s;
        await monitoring.StartAsync();

        var database = host.Get<DatabaseService>();
        Assert.Same(published, monitoring.LastSnapshot);
        Assert.Equal(SensorSeverity.Critical, Assert.Single(database.GetReadings("hot", Past, Future)).Severity);
        Assert.Equal(SensorSeverity.Critical, Assert.Single(database.GetReadings("muted", Past, Future)).Severity);
        var alert = Assert.Single(database.GetRecentAlerts(Past));
        Assert.Equal("hot", alert.SensorId);
        Assert.Equal(SensorSeverity.Critical, alert.Severity);

        // Staying critical raises nothing new; the mute is stored for the next start.
        await monitoring.StartAsync();
        Assert.Single(database.GetRecentAlerts(Past));
        Assert.Contains("muted", MutedAlertsStore.Load(database));
    }

    [Fact]
    public async Task With_storing_off_a_cycle_saves_nothing_and_purges_past_the_retention()
    {
        var source = new TestSensorSource();
        source.Values[TestSensorSource.Sensor("load", "%")] = 10;
        using var host = new CoreHost(s => s.AddSingleton<ISensorProvider>(source));
        host.Get<SettingsStore>().Load();
        var database = host.Get<DatabaseService>();
        database.SaveReading(new SensorReading { SensorId = "load", Value = 1, TimestampUtc = DateTime.UtcNow.AddDays(-40) });
        database.SaveReading(new SensorReading { SensorId = "load", Value = 2, TimestampUtc = DateTime.UtcNow.AddDays(-20) });
        // The setting is changed on the AppSettings singleton after Load, so the next cycle reads
        // the changed value.
        host.Get<AppSettings>().SaveReadingsToDatabase = false;

        await host.Get<MonitoringService>().StartAsync();

        var kept = Assert.Single(database.GetReadings("load", DateTime.UtcNow.AddDays(-50), Future));
        Assert.Equal(2, kept.Value);
        // The cycle still publishes a snapshot even though it writes no reading.
        Assert.NotNull(host.Get<MonitoringService>().LastSnapshot);
    }

    [Fact]
    public void Settings_round_trip_and_clamp_on_load()
    {
        // Saves several values, some out of range, then loads them into a new AppSettings through
        // a new SettingsStore over the same database, so nothing comes from the in-memory
        // instance.
        using var host = new CoreHost();
        var store = host.Get<SettingsStore>();
        store.Load();
        var settings = host.Get<AppSettings>();
        settings.PollIntervalSeconds = 2;
        settings.MinimizeToTray = true;
        settings.SaveReadingsToDatabase = false;
        settings.Language = "fr";
        settings.ActiveMonitoringProfile = MonitoringProfileId.Gaming;
        settings.GameOverlayScalePercent = 500;
        settings.AktivhalterIntervalSeconds = 5;
        store.Save();

        var reloaded = new AppSettings();
        new SettingsStore(host.Get<DatabaseService>(), reloaded, host.Get<AlertService>()).Load();

        Assert.Equal(2, reloaded.PollIntervalSeconds);
        Assert.True(reloaded.MinimizeToTray);
        Assert.False(reloaded.SaveReadingsToDatabase);
        Assert.Equal("fr", reloaded.Language);
        Assert.Equal(MonitoringProfileId.Gaming, reloaded.ActiveMonitoringProfile);
        // 500 is saved but loads as 130, and 5 seconds loads as 15, so these two values are
        // clamped on load. The others come back as saved.
        Assert.Equal(130, reloaded.GameOverlayScalePercent);
        Assert.Equal(15, reloaded.AktivhalterIntervalSeconds);
    }

    [Fact]
    public async Task The_Linux_providers_read_this_machine()
    {
        using var host = new CoreHost();
        var sensors = host.Get<ISensorProvider>();
        sensors.ReadSnapshot();
        var snapshot = sensors.ReadSnapshot();
        double Value(string id) => snapshot.Readings.Single(r => r.SensorId == id).Value;

        Assert.InRange(Value("cpu/load"), 0, 100);
        // Expects one cpu/load/ sensor for each numbered cpu line in /proc/stat.
        Assert.Equal(CpuLinesInProcStat(), snapshot.Sensors.Count(s => s.Id.StartsWith("cpu/load/")));
        Assert.InRange(Value("memory/load"), 0.1, 100);
        Assert.True(Value("memory/available") > 0);
        // Every listed sensor must have a reading in the same snapshot.
        Assert.All(snapshot.Sensors, s => Assert.Contains(snapshot.Readings, r => r.SensorId == s.Id));

        var overview = await host.Get<ISystemInfoProvider>().GetOverviewAsync();
        Assert.True(overview.Uptime > TimeSpan.Zero);
        // /proc/sys/kernel/hostname ends in a newline, so it is trimmed before the comparison.
        Assert.Equal(File.ReadAllText("/proc/sys/kernel/hostname").Trim(), overview.HostName);

        var processes = host.Get<IProcessProvider>().GetTopProcesses(3);
        Assert.Equal(3, processes.Count);
        Assert.All(processes, p => Assert.True(p.Pid > 0));
    }

    [Fact]
    public async Task The_system_report_is_saved_as_html_naming_this_host()
    {
        using var host = new CoreHost();
        // A busy process is among the top processes; the report names it without its arguments.
        using var busy = System.Diagnostics.Process.Start("sh", ["-c", "while :; do :; done", "report-argument"]);
        // The half-second wait gives the busy loop CPU time, so it ranks among the top processes
        // when the report lists them.
        await Task.Delay(500);

        string path;
        // The loop is killed in finally, so it does not outlive a report that failed.
        try { path = await host.Get<SystemReportService>().SaveReportAsync(host.Folder.Path); }
        finally { busy.Kill(); }

        var html = await File.ReadAllTextAsync(path);
        Assert.StartsWith("<!DOCTYPE html>", html);
        Assert.Contains(File.ReadAllText("/proc/sys/kernel/hostname").Trim(), html);
        // The pid and the bare command name must sit in adjacent table cells with one newline
        // between them, and the extra argument must not appear anywhere.
        Assert.Contains($"<td>{busy.Id}</td>\n<td>sh</td>", html);
        Assert.DoesNotContain("report-argument", html);
    }

    [Fact]
    public void Keep_awake_holds_an_inhibitor_only_while_enabled()
    {
        // Must run before the host is built, so the keep-awake service starts the stub commands
        // and not real ones.
        UseStubsOnPath();
        using var host = new CoreHost();
        var keepAwake = host.Get<WelneLia.Platform.Linux.LinuxKeepAwakeService>();

        keepAwake.Apply(enabled: true, preventLock: true);
        // Both checks poll for up to five seconds, since the held command does not have to appear
        // or vanish at once.
        Assert.True(SpinWait.SpinUntil(InhibitorHeld, TimeSpan.FromSeconds(5)));
        keepAwake.Apply(enabled: false, preventLock: true);
        Assert.True(SpinWait.SpinUntil(() => !InhibitorHeld(), TimeSpan.FromSeconds(5)));
    }

    /// <summary>
    /// The cores /proc/stat lists, which a CPU quota or affinity does not narrow as it does
    /// Environment.ProcessorCount.
    /// </summary>
    internal static int CpuLinesInProcStat() =>
        File.ReadLines("/proc/stat").Count(line => line.StartsWith("cpu") && char.IsDigit(line[3]));

    /// <summary>
    /// The held command waits for this process, so it is found by that argument.
    /// </summary>
    internal static bool InhibitorHeld() => Directory.EnumerateDirectories("/proc").Any(dir =>
    {
        // Looks in every /proc/<pid>/cmdline for --pid= and this process's id, followed by the NUL
        // that ends an argument. The NUL stops a longer id such as 1234 from matching process 123.
        // A process that exits during the scan, or cannot be read, counts as not matching.
        try { return File.ReadAllText(Path.Combine(dir, "cmdline")).Contains($"--pid={Environment.ProcessId}\0"); }
        catch (IOException) { return false; }
        catch (UnauthorizedAccessException) { return false; }
    });

    internal static void UseStubsOnPath()
    {
        var stubs = Path.Combine(RepositoryRoot(), "stubs");
        var path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
        // The stubs folder is added only once. A later call finds it already at the front and
        // leaves PATH as it is, so repeated tests don't stack copies.
        if (!path.StartsWith(stubs + ":", StringComparison.Ordinal))
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + path);
    }

    internal static string RepositoryRoot()
    {
        var dir = AppContext.BaseDirectory;
        // Walks up from the test output folder to the first folder that holds WelneLia.sln, and
        // takes that as the repository root.
        while (!File.Exists(Path.Combine(dir, "WelneLia.sln")))
            dir = Path.GetDirectoryName(dir)!;
        return dir;
    }

    [Fact]
    public void Paused_batch_persists_and_notifies_only_on_change()
    {
        // Pausing the same two sensors twice raises Changed only once. A second store loading from
        // the same database then sees both sensors paused.
        using var host = new CoreHost();
        var store = host.Get<PausedSensorsStore>();
        var changes = 0;
        store.Changed += (_, _) => changes++;

        store.SetPausedBatch(["a", "b"], true);
        store.SetPausedBatch(["a", "b"], true);

        Assert.Equal(1, changes);
        var reloaded = new PausedSensorsStore(host.Get<DatabaseService>());
        reloaded.Load();
        Assert.True(reloaded.IsPaused("a") && reloaded.IsPaused("b"));
    }

    [Fact]
    public void A_threshold_override_round_trips_with_its_hysteresis()
    {
        // A lower-is-worse fan threshold with warning 500 and critical 300. Both hysteresis values
        // must survive the store's save and load.
        using var host = new CoreHost();
        var database = host.Get<DatabaseService>();

        SensorThresholdOverrideStore.SetOverride(database, "fan1",
            new SensorThreshold("fan1", 500, 300, lowerIsWorse: true) { WarningHysteresis = 50, CriticalHysteresis = 20 });

        var loaded = SensorThresholdOverrideStore.Load(database)["fan1"];
        Assert.Equal((500, 300, true, 50, 20),
            (loaded.WarningValue, loaded.CriticalValue, loaded.LowerIsWorse, loaded.WarningHysteresis, loaded.CriticalHysteresis));
    }

    [Fact]
    public void An_alert_rule_that_is_off_or_waits_for_its_duration_holds_the_alert_back()
    {
        // The Load rule is off and the Temperature rule waits 60 seconds. Both readings are still
        // rated Critical, yet no alert is stored at 0 or 30 seconds, and one appears for hot at 61
        // seconds, once the 60 seconds have passed.
        using var host = new CoreHost();
        var alerts = host.Get<AlertService>();
        var hot = TestSensorSource.Sensor("hot", "°C");
        var load = TestSensorSource.Sensor("load", "%");
        var rules = AlertThresholdStore.CreateDefaults();
        // Each rule is replaced by a new AlertRule that keeps the default threshold, so only the
        // duration or Enabled differs from the defaults.
        rules["Temperature"] = new AlertRule { Threshold = rules["Temperature"].Threshold, DurationSeconds = 60 };
        rules["Load"] = new AlertRule { Threshold = rules["Load"].Threshold, Enabled = false };
        alerts.ApplyTypeRules(rules);
        var start = DateTime.UtcNow;
        SensorReading At(SensorDefinition sensor, double value, int seconds) =>
            new() { SensorId = sensor.Id, Value = value, TimestampUtc = start.AddSeconds(seconds) };

        Assert.Equal(SensorSeverity.Critical, alerts.Evaluate(load, At(load, 99, 0)));
        Assert.Equal(SensorSeverity.Critical, alerts.Evaluate(hot, At(hot, 99, 0)));
        alerts.Evaluate(hot, At(hot, 99, 30));
        Assert.Empty(host.Get<DatabaseService>().GetRecentAlerts(start.AddHours(-1)));

        alerts.Evaluate(hot, At(hot, 99, 61));
        Assert.Equal("hot", Assert.Single(host.Get<DatabaseService>().GetRecentAlerts(start.AddHours(-1))).SensorId);
    }

    [Fact]
    public void The_library_calls_no_screen_uses_yet_keep_their_rules()
    {
        // The host check trims surrounding spaces and accepts a dotted address or a name. It
        // rejects a name that starts with a hyphen, and it rejects a blank.
        Assert.True(WelneLia.Core.Snmp.SnmpHostAddressHelper.IsConfiguredHost(" 192.168.1.20 "));
        Assert.True(WelneLia.Core.Snmp.SnmpHostAddressHelper.IsConfiguredHost("nas-01.local"));
        Assert.False(WelneLia.Core.Snmp.SnmpHostAddressHelper.IsConfiguredHost("-bad-"));
        Assert.False(WelneLia.Core.Snmp.SnmpHostAddressHelper.IsConfiguredHost(" "));

        using var host = new CoreHost();
        var database = host.Get<DatabaseService>();
        // Four entries load back as two. The repeat and the blank are dropped, but case counts, so
        // Tip-A and tip-a both stay.
        DismissedSmartTipsStore.Save(database, ["tip-a", "tip-a", " ", "Tip-A"]);
        Assert.Equal(["Tip-A", "tip-a"], DismissedSmartTipsStore.Load(database).Order(StringComparer.Ordinal));
        // Stored text that is not valid JSON loads as an empty set instead of throwing.
        database.SetSetting(DismissedSmartTipsStore.SettingKey, "{not json");
        Assert.Empty(DismissedSmartTipsStore.Load(database));

        var programs = ProgramsService.ScanDesktopEntries();
        // The scan's own order must already match the names sorted without regard to case.
        Assert.Equal(programs.Select(p => p.Name).Order(StringComparer.OrdinalIgnoreCase), programs.Select(p => p.Name));
    }

    [Fact]
    public void Hysteresis_holds_a_severity_until_the_value_clears_the_band()
    {
        // Warning starts at 80 and critical at 90. Critical holds down to 87 (90 − 3) and drops to
        // Warning at 86.9. Warning holds down to 78 (80 − 2), while a value of 78 coming from
        // Normal stays Normal.
        var threshold = new SensorThreshold("Temperature", 80, 90) { WarningHysteresis = 2, CriticalHysteresis = 3 };

        Assert.Equal(SensorSeverity.Critical, threshold.Evaluate(87, SensorSeverity.Critical));
        Assert.Equal(SensorSeverity.Warning, threshold.Evaluate(86.9, SensorSeverity.Critical));
        Assert.Equal(SensorSeverity.Warning, threshold.Evaluate(78, SensorSeverity.Warning));
        Assert.Equal(SensorSeverity.Normal, threshold.Evaluate(78, SensorSeverity.Normal));

        // Lower is worse here, so the band lies above the limit. Warning is held at 440, which is
        // within 400 + 50 = 450, and 451 clears it back to Normal.
        var fan = new SensorThreshold("Fan", 400, 200, lowerIsWorse: true) { WarningHysteresis = 50 };
        Assert.Equal(500, fan.CarefulValue);
        Assert.Equal(SensorSeverity.Warning, fan.Evaluate(440, SensorSeverity.Warning));
        Assert.Equal(SensorSeverity.Normal, fan.Evaluate(451, SensorSeverity.Warning));
    }
}

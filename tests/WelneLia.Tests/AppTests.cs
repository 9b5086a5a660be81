/*
 * Drives the program on the headless Avalonia platform, and in one test runs the built program as
 * a separate process. The window tests build an AppHost and put values into its TestSensorSource.
 * They poll once before MainWindow is opened on the host's MainViewModel and again while it is
 * shown, then look for sensor tiles in the visual tree. Each tile is found by its sensorTile style
 * class, and its view model is read from its Tag. The headless-start test reaches the child
 * process only through HTTP, its standard output and a SIGINT.
 */
using System.Diagnostics;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using WelneLia.App;
using WelneLia.App.ViewModels;
using WelneLia.Core.Data;
using WelneLia.Platform.Abstractions.Models;
using Xunit;

namespace WelneLia.Tests;

public class AppTests
{
    /// <summary>
    /// Shows the window and runs the dispatcher queue, so bindings and the first layout pass have
    /// run before the caller inspects the visual tree.
    /// </summary>
    internal static MainWindow OpenMainWindow(AppHost host)
    {
        var window = new MainWindow { DataContext = host.Get<MainViewModel>() };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        return window;
    }

    internal static List<Border> Tiles(Window window)
    {
        // The layout pass comes first, so tiles added by the last poll are already in the visual
        // tree when the descendants are walked.
        window.UpdateLayout();
        return window.GetVisualDescendants().OfType<Border>().Where(b => b.Classes.Contains("sensorTile")).ToList();
    }

    [AvaloniaFact]
    public async Task The_main_window_shows_a_tile_per_sensor_and_updates_it()
    {
        // TestSensorSource formats each value as value, space, unit, so 42 with % gives "42 %".
        // After the cpu sensor rises to 97, exactly one of the three readings must count as
        // critical on the dashboard.
        using var host = new AppHost();
        var cpu = TestSensorSource.Sensor("cpu", "%");
        host.Source.Values[cpu] = 42;
        host.Source.Values[TestSensorSource.Sensor("fan", "RPM", HardwareCategory.Motherboard)] = 1200;
        host.Source.Values[TestSensorSource.Sensor("temp", "°C")] = 55;
        await host.PollAsync();

        var window = OpenMainWindow(host);

        var tiles = Tiles(window);
        Assert.Equal(3, tiles.Count);
        var cpuTile = tiles.Single(t => ((SensorItemViewModel)t.Tag!).Id == "cpu");
        Assert.Contains(cpuTile.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "42 %");

        host.Source.Values[cpu] = 97;
        await host.PollAsync();
        // The tile is looked up again rather than reused, so the check holds whether the view
        // updated the old tile or built a new one.
        cpuTile = Tiles(window).Single(t => ((SensorItemViewModel)t.Tag!).Id == "cpu");
        Assert.Contains(cpuTile.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "97 %");
        Assert.Equal(1, host.Get<MainViewModel>().Dashboard.CriticalCount);
    }

    [AvaloniaFact]
    public void F1_opens_the_help_window()
    {
        using var host = new AppHost();
        var window = OpenMainWindow(host);

        // The key goes through the headless input path, so the window's own key handling decides
        // what F1 does. RunJobs lets the help window open before OwnedWindows is checked for
        // exactly one entry.
        window.KeyPress(Key.F1, RawInputModifiers.None, PhysicalKey.F1, null);
        Dispatcher.UIThread.RunJobs();

        Assert.IsType<HelpWindow>(Assert.Single(window.OwnedWindows));
    }

    [AvaloniaFact]
    public void The_app_resources_and_styles_come_from_the_compiled_themes()
    {
        // Application.Current is the program's App, set up by TestApp, so these resources come
        // from its own markup and not from the test.
        var app = Application.Current!;
        foreach (var key in new[] { "BackgroundBrush", "AccentBrush", "TextMutedBrush" })
            Assert.True(app.TryGetResource(key, app.ActualThemeVariant, out var brush) && brush is ISolidColorBrush, key);
        Assert.True(app.TryGetResource("AccentBrush", app.ActualThemeVariant, out var accent));
        Assert.Equal(Color.Parse("#FFE066"), ((ISolidColorBrush)accent!).Color);

        // The button only takes on its styles once it is in a shown window. Its
        // secondaryGhostButton class is expected to give it the NeonFilterChipButton theme and a
        // MinHeight of 34.
        var button = new Button { Classes = { "secondaryGhostButton" }, Content = "x" };
        var window = new Window { Content = button };
        window.Show();
        Dispatcher.UIThread.RunJobs();

        app.TryGetResource("NeonFilterChipButton", app.ActualThemeVariant, out var chipTheme);
        Assert.Same(chipTheme, button.Theme);
        Assert.Equal(34, button.MinHeight);
    }

    [Fact]
    public async Task The_headless_start_serves_the_api_and_stops_on_ctrl_c()
    {
        using var folder = new TempFolder();
        var port = LocalSensorApiTests.FreePort();
        // XDG_DATA_HOME is set in this process too, so the DatabaseService here stores the port in
        // the same folder the child process reads.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder.Path);
        using (var database = new DatabaseService())
            database.SetSetting("LocalApiPort", port.ToString());

        // Standard output is read to its end in the background. That keeps the child from blocking
        // on a full pipe and leaves the whole log in hand after it exits.
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "WelneLia.App.dll"));
        start.ArgumentList.Add("--headless");
        start.Environment["XDG_DATA_HOME"] = folder.Path;
        using var process = Process.Start(start)!;
        var output = process.StandardOutput.ReadToEndAsync();
        try
        {
            using var http = new HttpClient();
            string? health = null;
            // Up to 60 tries, 500 ms apart, which is about 30 seconds. A refused connection while
            // the child is still starting is expected, and the request is simply retried.
            for (var i = 0; i < 60 && health is null; i++)
            {
                try { health = await http.GetStringAsync($"http://127.0.0.1:{port}/api/health"); }
                catch (HttpRequestException) { await Task.Delay(500); }
            }
            Assert.Contains("\"status\":\"ok\"", health);
        }
        finally
        {
            // SIGINT is the signal ctrl-c sends. It goes out from the finally block even if the
            // health check failed, and the child then gets 15 seconds to exit.
            Process.Start("kill", ["-INT", process.Id.ToString()]).WaitForExit();
            Assert.True(process.WaitForExit(15000));
        }

        // The log must name the configured port and contain the shutdown line, which shows the
        // signal led to an orderly stop.
        var log = await output;
        Assert.Contains($"API port {port}", log);
        Assert.Contains("Shutdown complete.", log);
    }
}

/*
 * Exercises the tools view headlessly, driving it through its view model and checking results in
 * both the rendered text and the app's database and stores. OpenTools places the view in a shown
 * window and flushes the dispatcher. TextsOfTab then switches tabs and collects every rendered
 * TextBlock text. Each test builds its own AppHost, so database rows, sensor values and folders
 * stay local to that test. Tests close the window they open so it does not outlive the host.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using WelneLia.App.Controls;
using WelneLia.App.ViewModels;
using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.Core.Services;
using WelneLia.Platform.Abstractions.Models;
using Xunit;

namespace WelneLia.Tests;

public class ToolsViewTests
{
    /// <summary>
    /// Resolves the view model from the host and binds it to a new view, so the view model and the
    /// view share one state.
    /// </summary>
    private static (ToolsView View, ToolsViewModel Tools, Window Window) OpenTools(AppHost host)
    {
        var tools = host.Get<ToolsViewModel>();
        var view = new ToolsView { DataContext = tools };
        var window = new Window { Content = view, Width = 1100, Height = 760 };
        window.Show();
        // Runs queued UI jobs so bindings and templates are applied before callers query the
        // visual tree.
        Dispatcher.UIThread.RunJobs();
        return (view, tools, window);
    }

    /// <summary>
    /// Returns the texts of all TextBlocks in the view after switching tabs, so callers look up
    /// labels and values by position in that list.
    /// </summary>
    private static List<string?> TextsOfTab(Window window, ToolsView view, int tab)
    {
        // Expects exactly one TabControl in the view and throws otherwise.
        view.GetVisualDescendants().OfType<TabControl>().Single().SelectedIndex = tab;
        Dispatcher.UIThread.RunJobs();
        // Forces layout so the newly selected tab's content exists as visual descendants before it
        // is read.
        window.UpdateLayout();
        return view.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text).ToList();
    }

    [AvaloniaFact]
    public async Task A_saved_cooldown_stops_a_second_alert_within_it()
    {
        using var host = new AppHost();
        var temp = TestSensorSource.Sensor("temp", "°C");
        var (view, tools, window) = OpenTools(host);
        // Counts rendered TextBlocks whose text matches a threshold rule name, so six rule names
        // must be visible.
        Assert.Equal(6, view.GetVisualDescendants().OfType<TextBlock>().Count(t => tools.ThresholdRules.Any(r => r.Name == t.Text)));

        tools.ThresholdRules.Single(r => r.Type == "Temperature").CooldownText = "3600";
        tools.SaveThresholdsCommand.Execute(null);
        // Trace: the first 99 raises an alert, the 40 drops back, and the second 99 falls inside
        // the saved 3600-second cooldown, so only one alert is recorded.
        foreach (var value in new[] { 99.0, 40, 99 })
        {
            host.Source.Values[temp] = value;
            await host.PollAsync();
        }

        Assert.Single(host.Get<DatabaseService>().GetRecentAlerts(DateTime.UtcNow.AddHours(-1)));
        // Reloads the thresholds from the database to show that the cooldown was persisted, not
        // only held in the view model.
        Assert.Equal(3600, AlertThresholdStore.Load(host.Get<DatabaseService>())["Temperature"].CooldownSeconds);
        window.Close();
    }

    [AvaloniaFact]
    public void The_alert_history_shows_four_columns_and_clear_empties_it()
    {
        using var host = new AppHost();
        host.Get<DatabaseService>().SaveAlert(new AlertEntry
        {
            SensorId = "cpu", SensorName = "CPU package", Value = 97, Unit = "°C",
            Severity = SensorSeverity.Critical, Message = "too hot", TimestampUtc = DateTime.UtcNow,
        });
        var (view, tools, window) = OpenTools(host);

        // Tab 1 holds the alert history.
        var texts = TextsOfTab(window, view, 1);
        Assert.Contains("CPU package", texts);
        Assert.Contains("too hot", texts);
        Assert.Contains(Loc.Get("Severity.Critical"), texts);
        Assert.Contains(tools.AlertHistory.Single().TimeText, texts);

        tools.ClearAlertHistoryCommand.Execute(null);
        Assert.Empty(tools.AlertHistory);
        Assert.Empty(host.Get<DatabaseService>().GetRecentAlerts(DateTime.UtcNow.AddDays(-7)));
        window.Close();
    }

    [AvaloniaFact]
    public void An_alert_saved_after_start_shows_when_the_tools_window_opens()
    {
        using var host = new AppHost();
        var tools = host.Get<ToolsViewModel>();
        // Clears earlier alerts so the one saved next is the only entry the view model can load.
        tools.ClearAlertHistoryCommand.Execute(null);
        host.Get<DatabaseService>().SaveAlert(new AlertEntry
        {
            SensorId = "cpu", SensorName = "CPU package", Value = 97, Unit = "°C",
            Severity = SensorSeverity.Critical, Message = "too hot", TimestampUtc = DateTime.UtcNow,
        });
        var main = AppTests.OpenMainWindow(host);

        // Clicking the main window's Tools button must reload the history, or the alert saved
        // after start would not appear.
        main.GetVisualDescendants().OfType<Button>().First(b => Equals(b.Content, Loc.Get("Main.Button.Tools")))
            .RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));

        Assert.Equal("too hot", Assert.Single(tools.AlertHistory).Message);
        Assert.Empty(tools.AlertHistoryStatusText);
    }

    [AvaloniaFact]
    public async Task Cpu_info_dns_folders_and_the_system_report_work_through_the_view()
    {
        using var host = new AppHost();
        var sub = Directory.CreateDirectory(Path.Combine(host.Folder.Path, "projects"));
        var (view, tools, window) = OpenTools(host);

        var cpuTexts = TextsOfTab(window, view, 3);
        // The thread count is rendered in the TextBlock directly after its label.
        var threads = cpuTexts.IndexOf(Loc.Get("Cpu.Field.Threads"));
        Assert.Equal(Environment.ProcessorCount.ToString(), cpuTexts[threads + 1]);

        tools.ServerHost = "localhost";
        await tools.ResolveDnsCommand.ExecuteAsync(null);
        var address = tools.DnsRows.First(r => r.Type is "A" or "AAAA");
        Assert.Contains(address.Value, new[] { "127.0.0.1", "::1" });
        Assert.Contains(address.Value, TextsOfTab(window, view, 7));

        // Selecting tab 6 realizes the compression list so it can be found by name.
        TextsOfTab(window, view, 6);
        var list = view.GetVisualDescendants().OfType<ListBox>().Single(l => l.Name == "CompressionList");
        tools.SelectedCompressionEntry = tools.CompressionEntries.Single(e => e.Name == "projects");
        // A synthetic mouse double tap on the list should open the selected "projects" folder,
        // after which an up entry is listed first.
        var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
        list.RaiseEvent(new TappedEventArgs(InputElement.DoubleTappedEvent,
            new PointerEventArgs(InputElement.PointerReleasedEvent, list, pointer, window, default, 0, PointerPointProperties.None, KeyModifiers.None)));
        Assert.Equal(sub.FullName, tools.CompressionFolder);
        Assert.Equal(Loc.Get("Compression.Up"), tools.CompressionEntries[0].Name);

        await tools.SaveReportCommand.ExecuteAsync(null);
        Assert.True(File.Exists(tools.SystemReportPath));
        window.Close();
    }
}

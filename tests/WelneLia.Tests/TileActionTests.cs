/*
 * Tests actions on dashboard sensor tiles and on the history window. A double tap opens the
 * history with values, a chart and CSV export. The chosen sensor survives a new snapshot, and an
 * absolute range in the wrong order gives a message. A threshold set in the details dialog changes
 * the severity and records an alert on the next poll. The tile's context menu pins, pauses, mutes,
 * copies and exports. Item reads the view model from a tile's Tag. Click runs a button's command
 * or raises its Click event. ExportedCsv reads the one history CSV from the WelneLia folder under
 * Documents.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using WelneLia.App;
using WelneLia.App.Controls;
using WelneLia.App.ViewModels;
using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.Core.Services;
using WelneLia.Platform.Abstractions.Models;
using Xunit;

namespace WelneLia.Tests;

public class TileActionTests
{
    /// <summary>
    /// The cast fails if a tile's Tag holds anything other than a SensorItemViewModel.
    /// </summary>
    private static SensorItemViewModel Item(Border tile) => (SensorItemViewModel)tile.Tag!;

    private static void Click(Window window, string content)
    {
        var button = window.GetVisualDescendants().OfType<Button>().First(b => Equals(b.Content, content));
        // A button bound to a command is run through that command with its parameter. A button
        // without one gets a Click event instead.
        if (button.Command is { } command)
            command.Execute(button.CommandParameter);
        else
            button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        // Queued UI work runs before the caller checks the result.
        Dispatcher.UIThread.RunJobs();
    }

    private static string[] ExportedCsv()
    {
        // The Create option makes the Documents folder if it is missing. Single then requires
        // exactly one history-*.csv file in the WelneLia folder.
        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create), "WelneLia");
        return File.ReadAllLines(Directory.GetFiles(folder, "history-*.csv").Single());
    }

    [AvaloniaFact]
    public async Task Double_tapping_a_tile_opens_its_history_with_statistics_and_csv_export()
    {
        using var host = new AppHost();
        var temp = TestSensorSource.Sensor("temp", "°C");
        // Three polls store 50, 70 and 60 as three history readings, in that order.
        foreach (var value in new[] { 50.0, 70, 60 })
        {
            host.Source.Values[temp] = value;
            await host.PollAsync();
        }
        var window = AppTests.OpenMainWindow(host);
        var tile = AppTests.Tiles(window).Single();

        // The double tap is built from a made-up mouse pointer release at (20, 20) on the tile and
        // raised directly on it.
        var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
        var release = new PointerEventArgs(InputElement.PointerReleasedEvent, tile, pointer, window, new Point(20, 20), 0,
            PointerPointProperties.None, KeyModifiers.None);
        tile.RaiseEvent(new TappedEventArgs(InputElement.DoubleTappedEvent, release));
        Dispatcher.UIThread.RunJobs();

        var history = Assert.IsType<HistoryWindow>(Assert.Single(window.OwnedWindows));
        history.UpdateLayout();
        var texts = history.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text).ToList();
        Assert.Contains("50", texts);
        Assert.Contains("70", texts);
        Assert.Contains("60", texts);
        // The chart gets the values in poll order, the same order as the text.
        Assert.Equal([50.0, 70, 60], history.GetVisualDescendants().OfType<HistoryChartControl>().Single().Values);

        Click(history, Loc.Get("History.Export"));
        var csv = ExportedCsv();
        Assert.Equal("TimestampUtc,Value,Severity", csv[0]);
        // After the header, each line holds one reading. Its second field is the value without
        // decimals, so 50.0 is written as "50".
        Assert.Equal(["50", "70", "60"], csv.Skip(1).Select(line => line.Split(',')[1]));
    }

    [AvaloniaFact]
    public async Task A_chosen_sensor_stays_chosen_when_a_new_snapshot_arrives()
    {
        using var host = new AppHost();
        host.Source.Values[TestSensorSource.Sensor("a", "%")] = 10;
        host.Source.Values[TestSensorSource.Sensor("b", "%")] = 20;
        await host.PollAsync();
        var history = host.Get<HistoryViewModel>();
        var window = new HistoryWindow(history);
        window.Show();
        var box = window.GetVisualDescendants().OfType<ComboBox>().Single(c => c.ItemsSource == history.SensorOptions);
        // Setting the box's selection must carry through to the view model's SelectedSensor.
        box.SelectedItem = history.SensorOptions.Single(o => o.Id == "b");

        // The next poll must not reset the choice: both the view model and the box still hold "b".
        await host.PollAsync();

        Assert.Equal("b", history.SelectedSensor?.Id);
        Assert.Equal("b", Assert.IsType<SensorOption>(box.SelectedItem).Id);
    }

    [AvaloniaFact]
    public async Task An_absolute_range_with_from_after_to_tells_the_order()
    {
        using var host = new AppHost();
        host.Source.Values[TestSensorSource.Sensor("temp", "°C")] = 50;
        await host.PollAsync();
        var history = host.Get<HistoryViewModel>();
        history.SelectSensorById("temp");

        history.UseAbsoluteRange = true;
        history.RangeStart = DateTimeOffset.Now;
        // The end is set one hour before the start, which gives the order message.
        history.RangeEnd = DateTimeOffset.Now.AddHours(-1);

        Assert.Equal(Loc.Get("History.Summary.InvalidRangeOrder"), history.StatusMessage);
        // With the invalid range, the minimum shows the dash placeholder instead of a number.
        Assert.Equal("—", history.StatMinValue);
    }

    [AvaloniaFact]
    public async Task A_threshold_saved_in_the_details_dialog_applies_to_the_next_cycle()
    {
        using var host = new AppHost();
        var temp = TestSensorSource.Sensor("temp", "°C");
        host.Source.Values[temp] = 70;
        await host.PollAsync();
        var window = AppTests.OpenMainWindow(host);
        var item = Item(AppTests.Tiles(window).Single());
        // At 70 °C the sensor is Normal before any override is set.
        Assert.Equal("Normal", item.Severity);

        // The command is started but not awaited, so the dialog is open and its Save can be
        // clicked. Awaiting afterwards lets the command finish.
        var editing = host.Get<MainViewModel>().OpenSensorDetailsCommand.ExecuteAsync(item);
        Dispatcher.UIThread.RunJobs();
        var dialog = Assert.IsType<ThresholdEditWindow>(Assert.Single(window.OwnedWindows));
        // The first text box takes the warning value. Setting it to 60 puts the current 70 above
        // it.
        dialog.GetVisualDescendants().OfType<TextBox>().First().Text = "60";
        Click(dialog, Loc.Get("Common.Save"));
        await editing;

        // The new threshold only shows up after the next poll, which rates the sensor Warning.
        await host.PollAsync();
        Assert.Equal("Warning", item.Severity);
        Assert.Equal(60, SensorThresholdOverrideStore.Load(host.Get<DatabaseService>())["temp"].WarningValue);
        // That poll records exactly one alert in the past hour, with Warning severity.
        Assert.Equal(SensorSeverity.Warning, Assert.Single(host.Get<DatabaseService>().GetRecentAlerts(DateTime.UtcNow.AddHours(-1))).Severity);
    }

    [AvaloniaFact]
    public async Task The_tile_menu_pins_hides_mutes_copies_and_exports()
    {
        using var host = new AppHost();
        host.Source.Values[TestSensorSource.Sensor("a", "%")] = 10;
        host.Source.Values[TestSensorSource.Sensor("b", "%", HardwareCategory.Memory)] = 20;
        await host.PollAsync();
        var window = AppTests.OpenMainWindow(host);
        var main = host.Get<MainViewModel>();
        var tile = AppTests.Tiles(window).Single(t => Item(t).Id == "b");
        var item = Item(tile);
        // The menu is opened so its items exist before they are read.
        tile.ContextMenu!.Open(tile);
        Dispatcher.UIThread.RunJobs();
        var menu = tile.ContextMenu.Items.OfType<MenuItem>().ToList();

        // The first item pins the tile. Afterwards Favorites is the first group and the pin header
        // switches to the remove text.
        Assert.Equal(Loc.Get("Favorites.Add"), menu[0].Header);
        menu[0].Command!.Execute(menu[0].CommandParameter);
        Dispatcher.UIThread.RunJobs();
        Assert.True(host.Get<FavoriteSensorsStore>().Contains("b"));
        Assert.Equal("Favorites", main.Dashboard.SensorGroups[0].Key);
        Assert.Equal(Loc.Get("Favorites.Remove"), item.PinMenuHeader);

        // Pausing through the command marks "b" as paused and changes the hide header to Resume.
        main.ToggleHideSensorDashboardCommand.Execute(item);
        Dispatcher.UIThread.RunJobs();
        Assert.True(host.Get<PausedSensorsStore>().IsPaused("b"));
        Assert.Equal(Loc.Get("Main.Sensors.Monitoring.Resume"), item.HideMenuHeader);

        // Muting adds "b" to the muted alerts and changes the header to the unmute text.
        main.ToggleSensorAlertCommand.Execute(item);
        Assert.Contains("b", MutedAlertsStore.Load(host.Get<DatabaseService>()));
        Assert.Equal(Loc.Get("Main.Sensors.UnmuteAlerts"), item.AlertMenuHeader);

        await main.CopySensorValueCommand.ExecuteAsync(item);
        // The clipboard must hold exactly the tile's value text.
        Assert.Equal(item.ValueText, await window.Clipboard!.GetTextAsync());

        main.ExportSensorHistoryCommand.Execute(item);
        // Exporting "b" after one poll writes the header plus one reading, two lines in total.
        Assert.Equal(2, ExportedCsv().Length);
    }
}

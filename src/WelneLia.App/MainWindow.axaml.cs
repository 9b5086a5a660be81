using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Styling;
using Microsoft.Extensions.DependencyInjection;
using WelneLia.App.Controls;
using WelneLia.App.Services;
using WelneLia.App.ViewModels;
using WelneLia.Core.Configuration;
using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.Platform.Abstractions.Platform;

namespace WelneLia.App;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // Each group's tile list takes its wrapping panel and tile from code.
        Styles.Add(new Style(x => x.OfType<ItemsControl>().Class("sensorTiles"))
        {
            Setters =
            {
                new Setter(ItemsControl.ItemsPanelProperty, CreateWrapItemsPanel()),
                new Setter(ItemsControl.ItemTemplateProperty, CreateSensorTileTemplate()),
            }
        });
        // Setup waits for Opened so the window is live when services attach.
        Opened += OnOpened;
    }

    private void Help_Click(object? sender, RoutedEventArgs e) => HelpService.Show(this);

    /// <summary>
    /// The view model of the open Task Manager performance window, while one is open.
    /// </summary>
    public static TaskManagerPerformanceViewModel? TaskManagerPerformanceModel { get; internal set; }

    private void Tools_Click(object? sender, RoutedEventArgs e)
    {
        var tools = App.Services!.GetRequiredService<ToolsViewModel>();
        tools.LoadAlertHistory();
        new Window
        {
            Title = Loc.Get("Tools.Title"),
            Width = 1100,
            Height = 760,
            Background = Background,
            Content = new ToolsView { DataContext = tools },
        }.Show(this);
    }

    private void TaskManager_Click(object? sender, RoutedEventArgs e) =>
        new TaskManagerPerformanceWindow(App.Services!.GetRequiredService<IPlatformActivityService>()).Show(this);

    private void SqlAdmin_Click(object? sender, RoutedEventArgs e) =>
        new Views.SqlAdminWindow(new SqlAdminViewModel(App.Services!.GetRequiredService<DatabaseService>())).Show(this);

    private void Settings_Click(object? sender, RoutedEventArgs e) =>
        new SettingsWindow(App.Services!.GetRequiredService<SettingsViewModel>()).Show(this);

    private async void SensorTile_DoubleTapped(object? sender, TappedEventArgs e)
    {
        // Double-taps before a MainViewModel is bound are ignored.
        if (DataContext is not MainViewModel vm) return;
        if (sender is Control c && c.Tag is SensorItemViewModel sensor)
        {
            // Handled here, so a double-tap on a tile does not reach the controls around it.
            e.Handled = true;
            await vm.OpenSensorHistoryCommand.ExecuteAsync(sensor);
        }
    }

    private void OnOpened(object? sender, EventArgs e)
    {
        HelpService.Install(this);

        // Provide clipboard access to the service (needs the live window).
        var clipboard = App.Services.GetRequiredService<ClipboardService>();
        // A delegate is stored rather than the clipboard itself, so the service reads the window's
        // Clipboard property each time it is used.
        clipboard.ResolveClipboard = () => Clipboard;

        if (DataContext is MainViewModel mainVm)
        {
            mainVm.Owner = this;
            var settings = App.Services.GetRequiredService<AppSettings>();

            var tray = App.Services.GetRequiredService<TrayService>();
            tray.Install(this, mainVm, settings);

            // The tray and hotkey are installed only when the DataContext is already a
            // MainViewModel at open time; otherwise neither is installed.
            OverlayHotkeyService.Install(this, () => mainVm.ToggleOverlayCommand.Execute(null));
        }

        // The overlay shows at start when it was left on, and the process rule starts watching.
        App.Services.GetRequiredService<GameOverlayService>().Apply();
        App.Services.GetRequiredService<ProcessOverlayRuleService>().Start();
    }
}

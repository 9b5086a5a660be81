using System;
using Avalonia.Controls;
using Avalonia.Input;
using Microsoft.Extensions.DependencyInjection;
using WelneLia.App.Services;
using WelneLia.App.ViewModels;
using WelneLia.Core.Configuration;

namespace WelneLia.App;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // Setup waits for Opened so the window is live when services attach.
        Opened += OnOpened;
    }

    private async void SensorTile_DoubleTapped(object? sender, TappedEventArgs e)
    {
        // Double-taps before a MainViewModel is bound are ignored.
        if (DataContext is not MainViewModel vm) return;
        if (sender is Control c && c.Tag is SensorItemViewModel sensor)
        {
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
            var settings = App.Services.GetRequiredService<AppSettings>();

            var tray = App.Services.GetRequiredService<TrayService>();
            tray.Install(this, mainVm, settings);

            // The tray and hotkey are installed only when the DataContext is already a
            // MainViewModel at open time; otherwise neither is installed.
            OverlayHotkeyService.Install(this, () => mainVm.ToggleOverlayCommand.Execute(null));
        }
    }
}

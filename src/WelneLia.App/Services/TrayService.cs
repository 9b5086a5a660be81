/*
 * Install builds the icon and its menu once for a window, registers the icon with the application,
 * and hides the window whenever it is minimized while MinimizeToTray is set. Clicking the icon or
 * Open brings the window back through Restore. Exit shuts the desktop lifetime down or, without
 * one, closes the window.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using WelneLia.App.ViewModels;
using WelneLia.Core.Configuration;
using WelneLia.Core.Localization;

namespace WelneLia.App.Services;

/// <summary>
/// The notification-area icon with its menu (open, toggle monitoring, toggle game overlay, exit),
/// and hiding the minimized window there when MinimizeToTray is on.
/// </summary>
public sealed class TrayService
{
    private TrayIcon? _icon;

    public void Install(Window window, MainViewModel viewModel, AppSettings settings)
    {
        // A second call, or a call with no running application, changes nothing.
        if (_icon is not null || Application.Current is not { } app)
            return;

        var open = new NativeMenuItem(Loc.Get("Tray.Menu.Open"));
        open.Click += (_, _) => Restore(window);
        var monitoring = new NativeMenuItem(Loc.Get("Tray.Menu.ToggleMonitoring")) { Command = viewModel.ToggleMonitoringCommand };
        var overlay = new NativeMenuItem(Loc.Get("Tray.Menu.ToggleOverlay")) { Command = viewModel.ToggleOverlayCommand };
        var exit = new NativeMenuItem(Loc.Get("Tray.Menu.Exit"));
        exit.Click += (_, _) =>
        {
            if (app.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
                desktop.Shutdown();
            else
                window.Close();
        };

        _icon = new TrayIcon
        {
            // A blank image stands for the program's icon.
            Icon = new WindowIcon(new WriteableBitmap(new PixelSize(16, 16), new Vector(96, 96), PixelFormat.Bgra8888, AlphaFormat.Premul)),
            ToolTipText = Loc.Get("Tray.Text"),
            Menu = new NativeMenu { Items = { open, monitoring, overlay, new NativeMenuItemSeparator(), exit } },
        };
        _icon.Clicked += (_, _) => Restore(window);
        TrayIcon.SetIcons(app, new TrayIcons { _icon });

        window.PropertyChanged += (_, e) =>
        {
            // MinimizeToTray is read at each state change, so toggling the setting takes effect
            // without installing again.
            if (e.Property == Window.WindowStateProperty && window.WindowState == WindowState.Minimized && settings.MinimizeToTray)
                window.Hide();
        };
    }

    private static void Restore(Window window)
    {
        // Show comes first because a hidden window must be visible again before its minimized
        // state is undone and it is brought to the front.
        window.Show();
        window.WindowState = WindowState.Normal;
        window.Activate();
    }
}

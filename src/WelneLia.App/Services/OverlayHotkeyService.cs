using Avalonia.Controls;
using Avalonia.Input;
using CommunityToolkit.Mvvm.Input;

namespace WelneLia.App.Services;

/// <summary>
/// Ctrl+Alt+G toggles the game overlay while the window has the keyboard focus.
/// </summary>
public static class OverlayHotkeyService
{
    public static void Install(Window window, Action toggle) =>
        window.KeyBindings.Add(new KeyBinding
        {
            Gesture = new KeyGesture(Key.G, KeyModifiers.Control | KeyModifiers.Alt),
            Command = new RelayCommand(toggle),
        });
}

using Avalonia.Controls;
using Avalonia.Input;
using CommunityToolkit.Mvvm.Input;

namespace WelneLia.App.Services;

/// <summary>
/// F1 in a window opens the Help window over it.
/// </summary>
public static class HelpService
{
    public static void Install(Window window) =>
        window.KeyBindings.Add(new KeyBinding
        {
            Gesture = new KeyGesture(Key.F1),
            Command = new RelayCommand(() => Show(window)),
        });

    public static void Show(Window owner) => new HelpWindow().Show(owner);
}

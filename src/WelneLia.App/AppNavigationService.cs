using Avalonia.Controls;

namespace WelneLia.App;

/// <summary>
/// The navigation a view model asks of the window it serves.
/// </summary>
public interface IAppNavigationService
{
    void CloseWindow();
}

public sealed class AppNavigationService : IAppNavigationService
{
    private readonly Window _window;

    public AppNavigationService(Window window)
    {
        _window = window;
    }

    public void CloseWindow() => _window.Close();
}

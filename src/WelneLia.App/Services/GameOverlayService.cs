using WelneLia.App.ViewModels;
using WelneLia.Core.Configuration;

namespace WelneLia.App.Services;

/// <summary>
/// Shows the game overlay while GameOverlayEnabled is on, scaled and click-through as set.
/// </summary>
public sealed class GameOverlayService
{
    private readonly OverlayViewModel _viewModel;
    private readonly AppSettings _settings;
    private OverlayWindow? _window;

    public GameOverlayService(OverlayViewModel viewModel, AppSettings settings)
    {
        _viewModel = viewModel;
        _settings = settings;
    }

    public bool IsVisible => _window is not null;

    /// <summary>
    /// Raised on every Apply, so views of GameOverlayEnabled follow the hotkey, the tray and the
    /// process rule.
    /// </summary>
    public event Action? Applying;

    /// <summary>
    /// Shows or hides the overlay as the settings say, with their current scale and click-through.
    /// </summary>
    public void Apply()
    {
        Applying?.Invoke();
        if (!_settings.GameOverlayEnabled)
        {
            _window?.Close();
            _window = null;
            return;
        }

        if (_window is null)
        {
            _window = new OverlayWindow { DataContext = _viewModel };
            _window.Show();
        }
        _window.Apply(_settings.GameOverlayScalePercent, _settings.GameOverlayClickThrough);
    }
}

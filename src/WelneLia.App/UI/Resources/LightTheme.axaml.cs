using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace WelneLia.UI.Resources;

/// <summary>
/// Light theme resource dictionary overrides.
/// </summary>
public partial class LightTheme : ResourceDictionary
{
    /// <summary>
    /// Loads LightTheme.axaml into this instance; without it the dictionary holds no overrides.
    /// </summary>
    public LightTheme()
    {
        AvaloniaXamlLoader.Load(this);
    }
}

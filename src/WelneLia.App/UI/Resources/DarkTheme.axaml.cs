using Avalonia.Controls;

namespace WelneLia.UI.Resources;

/// <summary>
/// Dark theme resource dictionary overrides.
/// </summary>
public partial class DarkTheme : ResourceDictionary
{
    /// <summary>
    /// InitializeComponent fills this dictionary from DarkTheme.axaml; skipping it leaves no
    /// overrides.
    /// </summary>
    public DarkTheme()
    {
        InitializeComponent();
    }
}

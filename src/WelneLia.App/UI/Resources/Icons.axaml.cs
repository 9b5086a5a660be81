using Avalonia.Controls;

namespace WelneLia.UI.Resources;

/// <summary>
/// Icon resources for WelneLia UI.
/// </summary>
public partial class Icons : ResourceDictionary
{
    /// <summary>
    /// Loads the paired Icons.axaml content; without this call the dictionary stays empty.
    /// </summary>
    public Icons()
    {
        InitializeComponent();
    }
}

using Avalonia.Markup.Xaml;

namespace WelneLia.UI.Resources;

// Avalonia's name generator writes InitializeComponent for controls only, not for resource
// dictionaries, so these load their markup here.
public partial class DarkTheme
{
    private void InitializeComponent() => AvaloniaXamlLoader.Load(this);
}

public partial class Icons
{
    private void InitializeComponent() => AvaloniaXamlLoader.Load(this);
}

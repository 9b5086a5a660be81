using Avalonia.Controls;
using Avalonia.Media;

namespace WelneLia.App;

/// <summary>
/// The small borderless, always-on-top game overlay window.
/// </summary>
public partial class OverlayWindow : Window
{
    public OverlayWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Scales the content by percent; with click-through the content takes no pointer input.
    /// </summary>
    public void Apply(int scalePercent, bool clickThrough)
    {
        ScaleHost.LayoutTransform = new ScaleTransform(scalePercent / 100.0, scalePercent / 100.0);
        ScaleHost.IsHitTestVisible = !clickThrough;
        IsHitTestVisible = !clickThrough;
    }
}

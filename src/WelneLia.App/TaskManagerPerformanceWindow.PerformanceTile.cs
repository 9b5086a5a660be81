/*
 * Builds a fixed-size card showing a title, a value text and a usage bar. The card is stacked
 * vertically and bound by property name to Title, ValueText and UsagePercent on whatever data
 * context it receives.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media;

namespace WelneLia.App;

public partial class TaskManagerPerformanceWindow : Window
{
    private static Control BuildPerformanceTile()
    {
        var card = new Border
        {
            Width = 150,
            Height = 90,
            Margin = new Thickness(4)
        };
        card.Classes.Add("contentCard");

        var panel = new StackPanel { Spacing = 6 };
        card.Child = panel;

        var label = new TextBlock();
        panel.Children.Add(label);
        // No data context is set here, so this and the later bindings resolve only once the caller
        // supplies one.
        label.Bind(TextBlock.TextProperty, new Binding("Title"));
        label.Classes.Add("fieldLabel");

        var value = new TextBlock();
        panel.Children.Add(value);
        value.Bind(TextBlock.TextProperty, new Binding("ValueText"));
        value.FontWeight = FontWeight.SemiBold;
        value.FontSize = 16;

        // The 0–100 range means UsagePercent is read as a percentage.
        var usage = new ProgressBar
        {
            Minimum = 0,
            Maximum = 100
        };
        panel.Children.Add(usage);
        usage.Bind(ProgressBar.ValueProperty, new Binding("UsagePercent"));
        usage.Height = 6;

        return card;
    }
}

/*
 * Builds, in code, one adapter row for the performance window: a card holding a four-column grid
 * with the adapter's name and three muted text fields. Every text is bound by path with no source,
 * so the card shows whichever object it inherits as its DataContext where it is placed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace WelneLia.App;

public partial class TaskManagerPerformanceWindow : Window
{
    private static Control BuildAdapterCard()
    {
        var card = new Border
        {
            Margin = new Thickness(0, 0, 0, 6),
            Padding = new Thickness(12, 12, 12, 12)
        };
        card.Classes.Add("contentCard");

        // The star column takes whatever width the three Auto columns leave, so those keep their
        // text's width and the name gets the rest.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto,Auto")
        };
        card.Child = grid;

        var nameText = new TextBlock
        {
            FontWeight = FontWeight.SemiBold,
            VerticalAlignment = VerticalAlignment.Center
        };
        // No column is set, so the name sits in column 0.
        nameText.Bind(TextBlock.TextProperty, new Binding("Name"));
        grid.Children.Add(nameText);

        var usageText = new TextBlock
        {
            Margin = new Thickness(12, 0, 12, 0),
            VerticalAlignment = VerticalAlignment.Center
        };
        usageText.Classes.Add("muted");
        Grid.SetColumn(usageText, 1);
        usageText.Bind(TextBlock.TextProperty, new Binding("UsageText"));
        grid.Children.Add(usageText);

        var detailText = new TextBlock
        {
            Margin = new Thickness(0, 0, 12, 0),
            VerticalAlignment = VerticalAlignment.Center
        };
        detailText.Classes.Add("muted");
        Grid.SetColumn(detailText, 2);
        detailText.Bind(TextBlock.TextProperty, new Binding("DetailText"));
        grid.Children.Add(detailText);

        var extraText = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center
        };
        extraText.Classes.Add("muted");
        Grid.SetColumn(extraText, 3);
        extraText.Bind(TextBlock.TextProperty, new Binding("ExtraText"));
        grid.Children.Add(extraText);

        return card;
    }
}

using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media;
using WelneLia.App.Controls;

namespace WelneLia.App;

/// <summary>
/// The GPU section of the Task Manager performance window: the utilization card, a sparkline
/// chart card, two fields side by side and a summary metric. All controls bind to the
/// TaskManagerGpuPerformanceViewModel the section shows.
/// </summary>
public partial class TaskManagerPerformanceWindow : Window
{
    /// <summary>
    /// Builds the GPU pane in code as a vertical stack: utilization card, chart card, two-column
    /// field grid, summary metric. Every binding is by property name against the inherited
    /// DataContext, so a renamed view model property fails silently instead of at compile time.
    /// </summary>
    private static Control BuildGpuPerformancePanel()
    {
        var root = new StackPanel { Spacing = 10 };

        // Utilization card: label, large value and a 0-100 bar.
        var utilizationCard = new Border();
        utilizationCard.Classes.Add("contentCard");
        var utilizationPanel = new StackPanel { Spacing = 6 };

        var utilizationLabel = new TextBlock();
        utilizationLabel.Bind(TextBlock.TextProperty, new Binding("UtilizationLabel"));
        utilizationLabel.Classes.Add("fieldLabel");
        utilizationPanel.Children.Add(utilizationLabel);

        var utilizationValue = new TextBlock();
        utilizationValue.Bind(TextBlock.TextProperty, new Binding("UtilizationText"));
        utilizationValue.Classes.Add("summaryMetricValue");
        // The local font size of 22 takes precedence over any size set by the summaryMetricValue
        // style.
        utilizationValue.FontSize = 22;
        utilizationPanel.Children.Add(utilizationValue);

        // The bar's range is fixed at 0 to 100, so UtilizationPercent is read as a percentage;
        // values outside that range are clamped by the bar.
        var utilizationBar = new ProgressBar { Minimum = 0, Maximum = 100 };
        utilizationBar.Bind(ProgressBar.ValueProperty, new Binding("UtilizationPercent"));
        utilizationBar.Height = 8;
        utilizationPanel.Children.Add(utilizationBar);

        utilizationCard.Child = utilizationPanel;
        root.Children.Add(utilizationCard);

        // Chart card.
        var chartCard = new Border();
        chartCard.Classes.Add("contentCard");
        chartCard.Padding = new Thickness(8);
        var sparkline = new SparklineControl { Height = 120 };
        // The chart redraws from whatever collection History exposes; an empty history leaves the
        // chart blank.
        sparkline.Bind(SparklineControl.ValuesProperty, new Binding("History"));
        chartCard.Child = sparkline;
        root.Children.Add(chartCard);

        // Two configuration fields side by side.
        var fieldsGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
            },
        };

        // The right margin of 8 is the only gap between the two equal star columns, since the grid
        // itself sets no column spacing.
        var primaryPanel = new StackPanel { Spacing = 4, Margin = new Thickness(0, 0, 8, 0) };
        var primaryLabel = new TextBlock();
        primaryLabel.Bind(TextBlock.TextProperty, new Binding("PrimaryFieldLabel"));
        primaryLabel.Classes.Add("fieldLabel");
        primaryPanel.Children.Add(primaryLabel);
        var primaryValue = new TextBlock();
        primaryValue.Bind(TextBlock.TextProperty, new Binding("PrimaryFieldValue"));
        primaryValue.FontWeight = FontWeight.SemiBold;
        // Only the primary value wraps, so a long value grows downward within its half column
        // instead of running into the secondary field.
        primaryValue.TextWrapping = TextWrapping.Wrap;
        primaryPanel.Children.Add(primaryValue);
        fieldsGrid.Children.Add(primaryPanel);

        var secondaryPanel = new StackPanel();
        // Column 1 places this panel in the right-hand star column; without it both panels would
        // stack in column 0 and overlap.
        Grid.SetColumn(secondaryPanel, 1);
        secondaryPanel.Spacing = 4;
        var secondaryLabel = new TextBlock();
        secondaryLabel.Bind(TextBlock.TextProperty, new Binding("SecondaryFieldLabel"));
        secondaryLabel.Classes.Add("fieldLabel");
        secondaryPanel.Children.Add(secondaryLabel);
        var secondaryValue = new TextBlock();
        secondaryValue.Bind(TextBlock.TextProperty, new Binding("SecondaryFieldValue"));
        secondaryValue.FontWeight = FontWeight.SemiBold;
        secondaryPanel.Children.Add(secondaryValue);
        fieldsGrid.Children.Add(secondaryPanel);

        root.Children.Add(fieldsGrid);

        // Summary metric.
        var summaryPanel = new StackPanel { Spacing = 4 };
        var summaryLabel = new TextBlock();
        summaryLabel.Bind(TextBlock.TextProperty, new Binding("SummaryLabel"));
        summaryLabel.Classes.Add("fieldLabel");
        summaryPanel.Children.Add(summaryLabel);
        var summaryValue = new TextBlock();
        summaryValue.Bind(TextBlock.TextProperty, new Binding("SummaryValue"));
        summaryValue.FontWeight = FontWeight.SemiBold;
        summaryPanel.Children.Add(summaryValue);
        root.Children.Add(summaryPanel);

        return root;
    }
}

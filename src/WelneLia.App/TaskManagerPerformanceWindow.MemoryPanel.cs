/*
 * Builds the memory page of the performance window in code: a summary card with a header, a large
 * value and a bar, a card with the history sparkline, and a two-column grid of label and value
 * pairs. All of it binds by path against the DataContext it inherits, so one built panel follows
 * whatever memory view model is set on it; the method keeps no state of its own.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media;
using WelneLia.App.Controls;

namespace WelneLia.App;

public partial class TaskManagerPerformanceWindow : Window
{
    private static Control BuildMemoryPerformancePanel()
    {
        var root = new StackPanel();
        root.Spacing = 10;

        var summaryCard = new Border();
        root.Children.Add(summaryCard);
        summaryCard.Classes.Add("contentCard");

        var summaryPanel = new StackPanel();
        summaryCard.Child = summaryPanel;
        summaryPanel.Spacing = 6;

        var header = new TextBlock();
        summaryPanel.Children.Add(header);
        header.Bind(TextBlock.TextProperty, new Binding("Header"));
        header.Classes.Add("fieldLabel");

        var primaryValue = new TextBlock();
        summaryPanel.Children.Add(primaryValue);
        primaryValue.Bind(TextBlock.TextProperty, new Binding("PrimaryValue"));
        primaryValue.Classes.Add("summaryMetricValue");
        primaryValue.FontSize = 22;

        var bar = new ProgressBar();
        summaryPanel.Children.Add(bar);
        // The bar runs from 0 to 100, so BarValue is read as a percentage.
        bar.Minimum = 0;
        bar.Maximum = 100;
        bar.Bind(ProgressBar.ValueProperty, new Binding("BarValue"));
        bar.Height = 8;

        var historyCard = new Border();
        root.Children.Add(historyCard);
        historyCard.Classes.Add("contentCard");
        historyCard.Padding = new Thickness(8, 8, 8, 8);

        var sparkline = new SparklineControl();
        historyCard.Child = sparkline;
        sparkline.Height = 120;
        sparkline.Bind(SparklineControl.ValuesProperty, new Binding("History"));

        var metricsGrid = new Grid();
        root.Children.Add(metricsGrid);
        metricsGrid.ColumnDefinitions = new ColumnDefinitions("*,*");
        metricsGrid.RowDefinitions = new RowDefinitions("Auto,Auto,Auto");

        // Local helper that adds one label above its value in the given cell; it captures
        // metricsGrid, so it only serves this grid, and a null margin leaves the cell's default
        // margin.
        void AddMetric(int row, int column, Thickness? margin, string labelPath, string metricPath)
        {
            var cell = new StackPanel();
            metricsGrid.Children.Add(cell);
            Grid.SetRow(cell, row);
            Grid.SetColumn(cell, column);
            cell.Spacing = 4;
            if (margin.HasValue)
            {
                cell.Margin = margin.Value;
            }

            var label = new TextBlock();
            cell.Children.Add(label);
            label.Bind(TextBlock.TextProperty, new Binding(labelPath));
            label.Classes.Add("fieldLabel");

            var metric = new TextBlock();
            cell.Children.Add(metric);
            metric.Bind(TextBlock.TextProperty, new Binding(metricPath));
            metric.FontWeight = FontWeight.SemiBold;
        }

        // Left cells get 8 on the right to part the columns, and cells in rows 0 and 1 get 8 below
        // to part the rows; the last row gets none. Five pairs fill a 2×3 grid, so row 2, column 1
        // stays empty.
        AddMetric(0, 0, new Thickness(0, 0, 8, 8), "PrimaryLabel", "PrimaryMetric");
        AddMetric(0, 1, new Thickness(0, 0, 0, 8), "SecondaryLabel", "SecondaryMetric");
        AddMetric(1, 0, new Thickness(0, 0, 8, 8), "TertiaryLabel", "TertiaryMetric");
        AddMetric(1, 1, new Thickness(0, 0, 0, 8), "QuaternaryLabel", "QuaternaryMetric");
        AddMetric(2, 0, null, "QuinaryLabel", "QuinaryMetric");

        return root;
    }
}

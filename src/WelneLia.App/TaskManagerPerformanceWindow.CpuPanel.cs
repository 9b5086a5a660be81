/*
 * Builds the CPU view as a vertical stack: a card of four label-and-value metric columns, a
 * sparkline of CPU history, and a height-capped wrap panel with one tile per core. Every binding
 * has only a path, so all values come from the DataContext the returned control inherits.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using WelneLia.App.Controls;
using WelneLia.App.ViewModels;

namespace WelneLia.App;

public partial class TaskManagerPerformanceWindow : Window
{
    private static Control BuildCpuPerformancePanel()
    {
        var root = new StackPanel { Spacing = 10 };

        var summaryCard = new Border();
        summaryCard.Classes.Add("contentCard");
        // Four equal columns; Grid.SetColumn inside CreateMetricColumn places each metric by the
        // index passed below.
        var summaryGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,*,*,*") };
        summaryGrid.Children.Add(CreateMetricColumn(0, CreateBoundFieldLabel("CpuLabel"), "CpuUsageText"));
        // RAM is the only label with fixed text; the other three are bound.
        var ramLabel = new TextBlock { Text = "RAM" };
        ramLabel.Classes.Add("fieldLabel");
        summaryGrid.Children.Add(CreateMetricColumn(1, ramLabel, "MemoryUsageText"));
        summaryGrid.Children.Add(CreateMetricColumn(2, CreateBoundFieldLabel("ProcessCountLabel"), "ProcessCountText"));
        summaryGrid.Children.Add(CreateMetricColumn(3, CreateBoundFieldLabel("UptimeLabel"), "UptimeText"));
        summaryCard.Child = summaryGrid;
        root.Children.Add(summaryCard);

        var historyCard = new Border { Padding = new Thickness(8) };
        historyCard.Classes.Add("contentCard");
        var sparkline = new SparklineControl { Height = 120 };
        sparkline.Bind(SparklineControl.ValuesProperty, new Binding("CpuHistory"));
        historyCard.Child = sparkline;
        root.Children.Add(historyCard);

        // Beyond 340 pixels the core tiles scroll instead of growing the panel.
        var coresScroller = new ScrollViewer { MaxHeight = 340 };
        var coresList = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel?>(() => new WrapPanel()),
            ItemTemplate = new FuncDataTemplate<TaskManagerCpuCoreViewModel>((core, _) => BuildPerformanceTile())
        };
        coresList.Bind(ItemsControl.ItemsSourceProperty, new Binding("CpuCores"));
        coresScroller.Content = coresList;
        root.Children.Add(coresScroller);

        return root;
    }

    private static TextBlock CreateBoundFieldLabel(string path)
    {
        var label = new TextBlock();
        label.Bind(TextBlock.TextProperty, new Binding(path));
        label.Classes.Add("fieldLabel");
        return label;
    }

    /// <summary>
    /// The caller supplies the label, bound or fixed; the value text is always bound to valuePath.
    /// </summary>
    private static StackPanel CreateMetricColumn(int column, TextBlock label, string valuePath)
    {
        var panel = new StackPanel { Spacing = 4 };
        Grid.SetColumn(panel, column);
        panel.Children.Add(label);

        var value = new TextBlock { FontSize = 18 };
        value.Bind(TextBlock.TextProperty, new Binding(valuePath));
        value.Classes.Add("summaryMetricValue");
        panel.Children.Add(value);
        return panel;
    }
}

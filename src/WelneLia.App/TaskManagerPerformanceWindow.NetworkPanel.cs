/*
 * Builds a summary view in code, and every label, value, chart and list binds by property name to
 * the data context the returned control inherits, so these methods hold no state of their own. A
 * card of three label and value columns sits above a card holding a sparkline of history values.
 * Below them is a height-capped scrolling list of adapters, with each item drawn by a per-item
 * template.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media;
using WelneLia.App.Controls;
using WelneLia.App.ViewModels;

namespace WelneLia.App;

public partial class TaskManagerPerformanceWindow : Window
{
    /// <summary>
    /// Children are added to one vertical stack, and that order sets the order on screen: the
    /// metrics card, then the chart card, then the adapter list.
    /// </summary>
    private static Control BuildAdapterSummaryPanel()
    {
        var root = new StackPanel { Spacing = 10 };

        var summaryCard = new Border();
        summaryCard.Classes.Add("contentCard");
        root.Children.Add(summaryCard);

        // The grid has three equal star columns. The first metric needs no Grid.SetColumn call
        // because column 0 is the default.
        var summaryGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,*,*") };
        summaryCard.Child = summaryGrid;

        var firstMetric = new StackPanel { Spacing = 4 };
        // Both the label and the value come from bindings, so the same layout can show different
        // metric names.
        firstMetric.Children.Add(CreateFieldLabel("PrimaryMetricLabel"));
        var firstValue = new TextBlock { FontSize = 16 };
        firstValue.Bind(TextBlock.TextProperty, new Binding("PrimaryMetricValue"));
        firstValue.Classes.Add("summaryMetricValue");
        firstMetric.Children.Add(firstValue);
        summaryGrid.Children.Add(firstMetric);

        var secondMetric = new StackPanel { Spacing = 4 };
        Grid.SetColumn(secondMetric, 1);
        secondMetric.Children.Add(CreateFieldLabel("SecondaryMetricLabel"));
        var secondValue = new TextBlock { FontWeight = FontWeight.SemiBold };
        secondValue.Bind(TextBlock.TextProperty, new Binding("SecondaryMetricValue"));
        secondMetric.Children.Add(secondValue);
        summaryGrid.Children.Add(secondMetric);

        var thirdMetric = new StackPanel { Spacing = 4 };
        Grid.SetColumn(thirdMetric, 2);
        thirdMetric.Children.Add(CreateFieldLabel("TertiaryMetricLabel"));
        var thirdValue = new TextBlock { FontWeight = FontWeight.SemiBold };
        thirdValue.Bind(TextBlock.TextProperty, new Binding("TertiaryMetricValue"));
        thirdMetric.Children.Add(thirdValue);
        summaryGrid.Children.Add(thirdMetric);

        var chartCard = new Border { Padding = new Thickness(8) };
        chartCard.Classes.Add("contentCard");
        root.Children.Add(chartCard);

        var sparkline = new SparklineControl { Height = 120 };
        sparkline.Bind(SparklineControl.ValuesProperty, new Binding("HistoryValues"));
        chartCard.Child = sparkline;

        // The MaxHeight of 340 caps the list, so a long adapter list scrolls instead of growing
        // the panel.
        var adapterScroller = new ScrollViewer { MaxHeight = 340 };
        root.Children.Add(adapterScroller);

        var adapterList = new ItemsControl();
        adapterList.Bind(ItemsControl.ItemsSourceProperty, new Binding("Adapters"));
        // Each template call builds a new card for one adapter view model, and that card inherits
        // the item as its data context.
        adapterList.ItemTemplate = new FuncDataTemplate<TaskManagerPerformanceAdapterViewModel>((_, _) => BuildAdapterCard());
        adapterScroller.Content = adapterList;

        return root;
    }

    /// <summary>
    /// The string is a binding path, not literal text, so a value such as "PrimaryMetricLabel"
    /// names a property on the data context.
    /// </summary>
    private static TextBlock CreateFieldLabel(string path)
    {
        var label = new TextBlock();
        label.Bind(TextBlock.TextProperty, new Binding(path));
        label.Classes.Add("fieldLabel");
        return label;
    }
}

/*
 * Builds the disk section of the performance window in code: a summary card, a history sparkline
 * and a scrollable wrap of per-volume cards. The methods keep no state; every value comes through
 * bindings resolved against the DataContext the returned controls inherit. BuildDiskOverview
 * passes BuildVolumeCard as the item template, so each volume card binds to one
 * TaskManagerPerformanceVolumeViewModel.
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
    /// Binding paths are plain strings, so renaming a view-model property is not caught by the
    /// compiler.
    /// </summary>
    private static Control BuildDiskOverview()
    {
        var layout = new StackPanel { Spacing = 10 };

        var summaryLabel = new TextBlock();
        summaryLabel.Bind(TextBlock.TextProperty, new Binding("DiskSummaryLabel"));
        summaryLabel.Classes.Add("fieldLabel");

        var summaryValue = new TextBlock { FontSize = 18 };
        summaryValue.Bind(TextBlock.TextProperty, new Binding("DiskSummaryValue"));
        summaryValue.Classes.Add("summaryMetricValue");

        var summaryCard = new Border
        {
            Child = new StackPanel
            {
                Spacing = 4,
                Children = { summaryLabel, summaryValue }
            }
        };
        summaryCard.Classes.Add("contentCard");
        layout.Children.Add(summaryCard);

        var sparkline = new SparklineControl { Height = 120 };
        sparkline.Bind(SparklineControl.ValuesProperty, new Binding("DiskHistory"));

        var historyCard = new Border
        {
            Padding = new Thickness(8),
            Child = sparkline
        };
        historyCard.Classes.Add("contentCard");
        layout.Children.Add(historyCard);

        var volumes = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel?>(() => new WrapPanel()),
            ItemTemplate = new FuncDataTemplate<TaskManagerPerformanceVolumeViewModel>((_, _) => BuildVolumeCard())
        };
        volumes.Bind(ItemsControl.ItemsSourceProperty, new Binding("Volumes"));

        // MaxHeight caps the volume list at 340, so many volumes scroll instead of stretching the
        // window.
        layout.Children.Add(new ScrollViewer
        {
            MaxHeight = 340,
            Content = volumes
        });

        return layout;
    }

    private static Control BuildVolumeCard()
    {
        var nameText = new TextBlock();
        nameText.Bind(TextBlock.TextProperty, new Binding("Name"));
        nameText.Classes.Add("fieldLabel");

        var usageText = new TextBlock
        {
            FontWeight = FontWeight.SemiBold,
            FontSize = 16
        };
        usageText.Bind(TextBlock.TextProperty, new Binding("UsageText"));

        var usageBar = new ProgressBar
        {
            Minimum = 0,
            Maximum = 100,
            Height = 6
        };
        // The 0–100 range expects a percentage: 45 fills about half the bar, while a 0.45 fraction
        // would look almost empty.
        usageBar.Bind(ProgressBar.ValueProperty, new Binding("UsagePercent"));

        // Each card takes 188 pixels of width in the WrapPanel once both 4-pixel margins are
        // counted. A 600-pixel-wide area therefore fits three per row.
        var card = new Border
        {
            Width = 180,
            Height = 90,
            Margin = new Thickness(4),
            Child = new StackPanel
            {
                Spacing = 6,
                Children = { nameText, usageText, usageBar }
            }
        };
        card.Classes.Add("contentCard");
        return card;
    }
}

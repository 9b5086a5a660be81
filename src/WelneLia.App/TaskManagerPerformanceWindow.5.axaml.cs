using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using WelneLia.App.Controls;
using WelneLia.App.ViewModels;
using WelneLia.Core.Services;
using WelneLia.Platform.Abstractions;
using WelneLia.Platform.Abstractions.Platform;

namespace WelneLia.App;

public partial class TaskManagerPerformanceWindow : Window
{
    public TaskManagerPerformanceWindow(IPlatformActivityService? activityService = null, IAppNavigationService? navigationService = null)
    {
        InitializeComponent();
        InitializeHostingUi();
        // A navigation service is created here when none is passed in, so the view model always
        // receives one; the activity service may stay null. The main window keeps the model.
        DataContext = MainWindow.TaskManagerPerformanceModel = new TaskManagerPerformanceViewModel(activityService, navigationService ?? new AppNavigationService(this), Dispatcher.UIThread);
        PointerPressed += OnPointerPressed;
        KeyDown += OnKeyDown;
        Opened += OnOpened;
        // Subscribing here means disposal runs however the window closes, not only through the
        // close button.
        Closed += OnClosed;
    }

    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (!e.GetCurrentPoint(this).Properties.IsMiddleButtonPressed)
        {
            return;
        }

        var point = e.GetPosition(this);
        // The middle click closes only when it lands within the first 760 units of width (or the
        // window width if narrower), at least 34 units from the top, and not on or inside a button
        // or text box, so those controls keep their own middle-click handling.
        if (point.X > Math.Min(Bounds.Width, 760) ||
            point.Y < 34 ||
            point.Y > 34 + Bounds.Height ||
            e.Source is not Avalonia.Visual source ||
            (source.FindAncestorOfType<Button>() is not null ||
             source.FindAncestorOfType<TextBox>() is not null))
        {
            return;
        }

        CloseCommand();
        e.Handled = true;
    }

    private void OnKeyDown(object? sender, KeyEventArgs e)
    {
        // Escape with any modifier held is ignored, and so is Escape while the first section (CPU,
        // index 0) is selected.
        if (e.Key != Key.Escape || e.KeyModifiers != KeyModifiers.None || (int)GetEffectiveViewModel().SelectedPage <= 0)
        {
            return;
        }

        CloseCommand();
        e.Handled = true;
    }

    private void CloseCommand()
    {
        // Throws rather than silently ignoring a close when the DataContext was replaced by
        // something other than this view model.
        var context = GetEffectiveViewModel();
        context.RequestClose();
        // RequestClose always runs; the command runs afterwards only if it reports it can execute.
        if (context.CloseCommand.CanExecute(null))
        {
            context.CloseCommand.Execute(null);
        }
    }

    private TaskManagerPerformanceViewModel GetEffectiveViewModel()
        => DataContext as TaskManagerPerformanceViewModel ?? throw new InvalidOperationException("Task Manager view model is unavailable.");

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

        // Volume cards wrap across the available width, and the scroll viewer caps their area at
        // 340 units so many volumes scroll instead of stretching the window.
        var volumes = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel?>(() => new WrapPanel()),
            ItemTemplate = new FuncDataTemplate<TaskManagerPerformanceVolumeViewModel>((_, _) => BuildVolumeCard())
        };
        volumes.Bind(ItemsControl.ItemsSourceProperty, new Binding("Volumes"));

        layout.Children.Add(new ScrollViewer
        {
            MaxHeight = 340,
            Content = volumes
        });

        return layout;
    }

    /// <summary>
    /// Every card has the same fixed 180 by 90 size so wrapped rows line up; the bar expects
    /// UsagePercent on a 0 to 100 scale.
    /// </summary>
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
        usageBar.Bind(ProgressBar.ValueProperty, new Binding("UsagePercent"));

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

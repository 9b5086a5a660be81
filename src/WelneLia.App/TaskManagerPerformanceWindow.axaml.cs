using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Threading;
using Avalonia.VisualTree;
using WelneLia.App.ViewModels;
using WelneLia.Platform.Abstractions.Platform;

namespace WelneLia.App;

public partial class TaskManagerPerformanceWindow : Window
{
    private TaskManagerPerformanceViewModel? addedDataContext;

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

    private void OnOpened(object? sender, EventArgs e)
    {
        // The shared model is assigned only once the window opens, so every path the panels bind
        // resolves against it; before that the bindings have no source.
        DataContext = MainWindow.TaskManagerPerformanceModel;
    }

    private void OnDataContextPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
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
            e.Source is not Visual source ||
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

    private void Close_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void OnClosed(object? sender, EventArgs e)
    {
        if (addedDataContext is not null)
        {
            addedDataContext.PropertyChanged -= OnDataContextPropertyChanged;
        }

        // DataContext is disposed only if it implements IDisposable; a null or non-disposable
        // view model is left alone.
        if (DataContext is IDisposable disp)
        {
            disp.Dispose();
        }

        // Clearing the DataContext here detaches this window's bindings from the shared model
        // after close; the main window no longer keeps the disposed model.
        DataContext = null;
        MainWindow.TaskManagerPerformanceModel = null;
    }

    /// <summary>
    /// Fills the section templates of the markup with the panels built in code.
    /// </summary>
    private void InitializeHostingUi()
    {
        Host(typeof(TaskManagerCpuPerformanceViewModel), BuildCpuPerformancePanel);
        Host(typeof(TaskManagerMemoryPerformanceViewModel), BuildMemoryPerformancePanel);
        Host(typeof(TaskManagerDiskPerformanceViewModel), BuildDiskOverview);
        Host(typeof(TaskManagerGpuPerformanceViewModel), BuildGpuPerformancePanel);
        Host(typeof(TaskManagerNetworkPerformanceViewModel), BuildAdapterSummaryPanel);
    }

    private void Host(Type section, Func<Control> build)
    {
        var template = DataTemplates.OfType<DataTemplate>().Single(t => t.DataType == section);
        template.Content = (Func<IServiceProvider?, object?>)(_ =>
            new TemplateResult<Control>(build(), new NameScope()));
    }
}

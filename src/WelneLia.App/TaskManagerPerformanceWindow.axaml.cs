using System;

namespace WelneLia.App
{
    public partial class TaskManagerPerformanceWindow : Avalonia.Controls.Window
    {
        private void Close_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            Close();
        }

        private void OnClosed(object? sender, System.EventArgs e)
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
            Host(typeof(ViewModels.TaskManagerCpuPerformanceViewModel), BuildCpuPerformancePanel);
            Host(typeof(ViewModels.TaskManagerMemoryPerformanceViewModel), () => (Avalonia.Controls.Control)XamlClosure_5.Build_4(null!));
            Host(typeof(ViewModels.TaskManagerDiskPerformanceViewModel), BuildDiskOverview);
            Host(typeof(ViewModels.TaskManagerGpuPerformanceViewModel), BuildDetailContent);
            Host(typeof(ViewModels.TaskManagerNetworkPerformanceViewModel), BuildAdapterSummaryPanel);
        }

        private void Host(Type section, Func<Avalonia.Controls.Control> build)
        {
            var template = DataTemplates.OfType<Avalonia.Markup.Xaml.Templates.DataTemplate>().Single(t => t.DataType == section);
            template.Content = (Func<IServiceProvider?, object?>)(_ =>
                new Avalonia.Controls.Templates.TemplateResult<Avalonia.Controls.Control>(build(), new Avalonia.Controls.NameScope()));
        }
    }
}

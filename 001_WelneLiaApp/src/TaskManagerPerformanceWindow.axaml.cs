using System;

namespace WelneLia.App
{
    public partial class TaskManagerPerformanceWindow : Avalonia.Controls.Window
    {
        public TaskManagerPerformanceWindow()
        {
            InitializeComponent();
            // Subscribing here means disposal runs however the window closes, not only through the
            // close button.
            Closed += OnClosed;
        }

        private void Close_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            Close();
        }

        private void OnClosed(object? sender, System.EventArgs e)
        {
            // DataContext is disposed only if it implements IDisposable; a null or non-disposable
            // view model is left alone.
            if (DataContext is IDisposable disp)
            {
                disp.Dispose();
            }
        }
    }
}

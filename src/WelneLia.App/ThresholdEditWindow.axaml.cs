using Avalonia.Controls;
using Avalonia.Interactivity;
using WelneLia.App.ViewModels;

namespace WelneLia.App;

public partial class ThresholdEditWindow : Window
{
    public ThresholdEditWindow(SensorThresholdEditViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }

    private void Cancel_Click(object? sender, RoutedEventArgs e)
    {
        Close(false);
    }

    private void Save_Click(object? sender, RoutedEventArgs e)
    {
        Close(true);
    }
}

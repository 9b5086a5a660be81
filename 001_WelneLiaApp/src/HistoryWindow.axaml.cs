using Avalonia.Controls;
using Avalonia.Interactivity;
using WelneLia.App.ViewModels;
using WelneLia.Core.Localization;

namespace WelneLia.App;

public partial class HistoryWindow : Window
{
    public HistoryWindow(HistoryViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        // The markup sets no title, so this localized string is the only one.
        Title = Loc.Get("History.PageTitle");
    }

    private void Close_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}

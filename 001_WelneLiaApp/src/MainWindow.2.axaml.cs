using Avalonia.Controls;

namespace WelneLia.App;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        // Loads the markup; each card's dismiss button binds through MainRoot to this window's
        // DataContext.
        InitializeComponent();
    }
}

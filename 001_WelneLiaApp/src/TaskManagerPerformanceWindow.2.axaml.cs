using WelneLia.App.ViewModels;

namespace WelneLia.App;

public partial class TaskManagerPerformanceWindow : Avalonia.Controls.Window
{
    public TaskManagerPerformanceWindow()
    {
        // Loads the markup, which wires the OK button's Click to Close_Click on this class.
        InitializeComponent();
    }
}

using Avalonia.Controls;
using Avalonia.Input;
using WelneLia.App.ViewModels;

namespace WelneLia.App.Controls;

/// <summary>
/// Content view for the Tools tab. Exposes handlers for list-row double-taps.
/// </summary>
public partial class ToolsView : UserControl
{
    public ToolsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Double-tap on any row in the Compression Entries list: fire
    /// OpenCompressionEntryCommand with a null parameter.
    /// </summary>
    private void OnCompressionDoubleTapped(object? sender, TappedEventArgs e)
    {
        // Does nothing until the DataContext is a ToolsViewModel.
        if (DataContext is ToolsViewModel vm)
        {
            // Passes null, so the command must act on the view model's own current selection
            // rather than on the tapped row.
            vm.OpenCompressionEntryCommand.Execute(null);
        }
    }
}

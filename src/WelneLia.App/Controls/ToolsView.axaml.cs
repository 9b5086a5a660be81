using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using WelneLia.App.ViewModels;
using WelneLia.Core.Tools;

namespace WelneLia.App.Controls;

/// <summary>
/// Content view for the Tools tab. Exposes handlers for list-row double-taps.
/// </summary>
public partial class ToolsView : UserControl
{
    public ToolsView()
    {
        InitializeComponent();
        // The lists take their rows from the builders of this view.
        ThresholdList.ItemTemplate = new FuncDataTemplate<ThresholdRuleViewModel>((_, _) => BuildThresholdRow());
        AlertHistoryList.ItemTemplate = new FuncDataTemplate<AlertHistoryRowViewModel>((_, _) => BuildAlertHistoryRow(null));
        CpuInfoPanels.ItemTemplate = InfoPanelTemplate();
        GpuInfoPanels.ItemTemplate = InfoPanelTemplate();
        DnsList.ItemTemplate = new FuncDataTemplate<DnsResultRow>((_, _) => BuildShortInfoRow("Type", "Value"));
    }

    /// <summary>
    /// One information panel: a card with a label and value row per entry.
    /// </summary>
    private static IDataTemplate InfoPanelTemplate() =>
        new FuncDataTemplate<IReadOnlyDictionary<string, string>>((_, _) => new Border
        {
            Classes = { "contentCard" },
            Margin = new Thickness(0, 0, 0, 8),
            Child = new ItemsControl
            {
                [!ItemsControl.ItemsSourceProperty] = new Binding(),
                ItemTemplate = new FuncDataTemplate<KeyValuePair<string, string>>((_, _) => BuildInfoRow("Key", "Value")),
            },
        });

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

/*
 * Builds an items-panel template whose panels wrap children onto new lines.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;

namespace WelneLia.App;

public partial class MainWindow : Window
{
    private static ITemplate<Panel?> CreateWrapItemsPanel()
    {
        // The factory runs on each build, so no two controls share a panel.
        return new FuncTemplate<Panel?>(() => new WrapPanel());
    }
}

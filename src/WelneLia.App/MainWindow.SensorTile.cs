/*
 * Builds the visual tile for each sensor item: a bordered stack of name, live value, load bar,
 * sparkline and a two-column footer, each bound to properties of the item.
 * CreateSensorTileTemplate wraps BuildSensorTile in a data template, so a new tile is built for
 * each item. Context-menu commands live on the DataContext of the window's "MainRoot" element and
 * are reached through MainRootBinding, while the sensor item is passed as the command parameter.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using WelneLia.App.Controls;
using WelneLia.App.ViewModels;

namespace WelneLia.App;

public partial class MainWindow : Window
{
    private IDataTemplate CreateSensorTileTemplate() =>
        new FuncDataTemplate<SensorItemViewModel>((_, _) => BuildSensorTile());

    /// <summary>
    /// Resolves the path against the DataContext of the element named "MainRoot", so controls whose
    /// own DataContext is a sensor item can still reach window-level headers and commands. The
    /// window's name scope is given explicitly so that MainRoot is looked up there.
    /// </summary>
    private Binding MainRootBinding(string path) =>
        new($"DataContext.{path}")
        {
            ElementName = "MainRoot",
            NameScope = new WeakReference<INameScope?>(NameScope.GetNameScope(this))
        };

    /// <summary>
    /// The header binding comes from the caller. The empty Binding() passes the menu item's current
    /// DataContext as the command parameter. For example, Pin calls TogglePinSensorDashboardCommand
    /// with that tile's sensor.
    /// </summary>
    private MenuItem CreateSensorMenuItem(IBinding header, string commandName) =>
        new()
        {
            [!HeaderedSelectingItemsControl.HeaderProperty] = header,
            [!MenuItem.CommandProperty] = MainRootBinding(commandName),
            [!MenuItem.CommandParameterProperty] = new Binding()
        };

    private Border BuildSensorTile()
    {
        // The empty binding puts the whole sensor item into the tile's Tag.
        var tile = new Border
        {
            Classes = { "sensorTile" },
            [!Control.TagProperty] = new Binding()
        };
        tile.DoubleTapped += SensorTile_DoubleTapped;

        // The pin, hide and alert headers bind to the sensor item, so their text can differ per
        // sensor. The other headers come from the main root and are the same for every tile.
        tile.ContextMenu = new ContextMenu
        {
            Items =
            {
                CreateSensorMenuItem(new Binding("PinMenuHeader"), "TogglePinSensorDashboardCommand"),
                CreateSensorMenuItem(new Binding("HideMenuHeader"), "ToggleHideSensorDashboardCommand"),
                new Separator(),
                CreateSensorMenuItem(MainRootBinding("OpenSensorDetailsHeader"), "OpenSensorDetailsCommand"),
                CreateSensorMenuItem(new Binding("AlertMenuHeader"), "ToggleSensorAlertCommand"),
                CreateSensorMenuItem(MainRootBinding("CopySensorValueHeader"), "CopySensorValueCommand"),
                CreateSensorMenuItem(MainRootBinding("ExportSensorHistoryHeader"), "ExportSensorHistoryCommand")
            }
        };

        var nameText = new TextBlock
        {
            FontSize = 12,
            FontWeight = FontWeight.SemiBold,
            TextTrimming = TextTrimming.CharacterEllipsis,
            MaxHeight = 16,
            [!TextBlock.TextProperty] = new Binding("DisplayName")
        };
        // The muted brush is applied only if the resource is found and is an IBrush. Otherwise the
        // default foreground stays.
        if (this.TryFindResource("TextMutedBrush", out var mutedBrush) && mutedBrush is IBrush brush)
            nameText.Foreground = brush;

        var valueText = new TextBlock
        {
            Classes = { "liveMetricValue" },
            [!TextBlock.TextProperty] = new Binding("ValueText")
        };

        // The bar's range is fixed at 0–100, so LoadPercent is read as a percentage. The bar is
        // hidden whenever HasLoad is false.
        var loadBar = new ProgressBar
        {
            Classes = { "dashboardProgress" },
            Minimum = 0,
            Maximum = 100,
            Height = 4,
            MinWidth = 0,
            Margin = new Thickness(0, 0, 0, 2),
            [!RangeBase.ValueProperty] = new Binding("LoadPercent", BindingMode.OneWay),
            [!Visual.IsVisibleProperty] = new Binding("HasLoad")
        };

        var sparkline = new SparklineControl
        {
            Height = 36,
            [!SparklineControl.ValuesProperty] = new Binding("History")
        };

        var secondaryText = new TextBlock
        {
            FontSize = 11,
            Classes = { "muted" },
            [!TextBlock.TextProperty] = new Binding("SecondaryText")
        };
        Grid.SetColumn(secondaryText, 0);

        var updatedText = new TextBlock
        {
            FontSize = 11,
            Classes = { "muted" },
            HorizontalAlignment = HorizontalAlignment.Right,
            [!TextBlock.TextProperty] = new Binding("LastUpdatedText")
        };
        Grid.SetColumn(updatedText, 1);

        // The two equal star columns split the width in half, with the updated time right-aligned
        // in the second column.
        var footer = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,*"),
            Children = { secondaryText, updatedText }
        };

        tile.Child = new StackPanel
        {
            Spacing = 4,
            Children = { nameText, valueText, loadBar, sparkline, footer }
        };

        return tile;
    }
}

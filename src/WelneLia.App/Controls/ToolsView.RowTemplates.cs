/*
 * Builds three code-defined row templates: finding rows, table rows and plain text lines. Each
 * factory ignores its arguments and returns new controls whose bindings read from the DataContext
 * that the items control assigns, so the bound property names must exist on each row item. Both
 * grid rows use CreateCell, then adjust alignment, trimming or colour per column.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using WelneLia.App.Converters;

namespace WelneLia.App.Controls;

public partial class ToolsView : UserControl
{
    /// <summary>
    /// Typed on object, so this template accepts any row item.
    /// </summary>
    internal static readonly IDataTemplate FindingRowTemplate =
        new FuncDataTemplate<object>((_, _) => BuildFindingRow());

    internal static readonly IDataTemplate TableRowTemplate =
        new FuncDataTemplate<object>((_, _) => BuildTableRow());

    internal static readonly IDataTemplate LineTemplate =
        new FuncDataTemplate<object>((_, _) => BuildLine());

    private static Control BuildFindingRow()
    {
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("120,80,*,100,200"),
            Margin = new Thickness(0, 4, 0, 4),
        };

        var category = CreateCell(grid, 0, "Category");
        // The resource observable keeps the colour in step with later changes to the brush
        // resource.
        category.Bind(TextBlock.ForegroundProperty, category.GetResourceObservable("TextMutedBrush"));

        var severity = CreateCell(grid, 1, "SeverityLabel");
        // The converter turns Severity into a brush, while the cell text itself shows
        // SeverityLabel.
        severity.Bind(TextBlock.ForegroundProperty, new Binding("Severity")
        {
            Converter = SeverityToBrushConverter.Instance,
        });

        var message = CreateCell(grid, 2, "Message");
        message.TextTrimming = TextTrimming.CharacterEllipsis;

        var value = CreateCell(grid, 3, "Value");
        value.HorizontalAlignment = HorizontalAlignment.Right;

        var detail = CreateCell(grid, 4, "Detail");
        detail.TextTrimming = TextTrimming.CharacterEllipsis;
        detail.Bind(TextBlock.ForegroundProperty, detail.GetResourceObservable("TextMutedBrush"));

        return grid;
    }

    private static Control BuildTableRow()
    {
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,120,140,100"),
            Margin = new Thickness(0, 4, 0, 4),
        };

        CreateCell(grid, 0, "Name");

        var kind = CreateCell(grid, 1, "Kind");
        // Here the muted look comes from a style class, not from a resource binding.
        kind.Classes.Add("muted");

        var size = CreateCell(grid, 2, "SizeText");
        size.HorizontalAlignment = HorizontalAlignment.Right;

        var count = CreateCell(grid, 3, "CountText");
        count.HorizontalAlignment = HorizontalAlignment.Right;
        count.Classes.Add("muted");

        return grid;
    }

    private static Control BuildLine()
    {
        var line = new TextBlock();
        line.Bind(TextBlock.TextProperty, new Binding("Text"));
        return line;
    }

    private static TextBlock CreateCell(Grid grid, int column, string path)
    {
        var cell = new TextBlock();
        grid.Children.Add(cell);
        // Without SetColumn every cell would sit in column 0 and overlap.
        Grid.SetColumn(cell, column);
        cell.Bind(TextBlock.TextProperty, new Binding(path));
        return cell;
    }
}

/*
 * Builds Avalonia grid rows whose label, value and note texts come from binding paths resolved
 * against the row's inherited DataContext. BuildInfoRow and BuildShortInfoRow only pick a label
 * width and margin for BuildLabelValueRow, while BuildCompactRow lays out three columns. Each call
 * returns a new Grid that the caller must place in a visual tree.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media;

namespace WelneLia.App.Controls;

public partial class ToolsView : UserControl
{
    // Row with a fixed-width muted label and a wrapping value.
    internal static Grid BuildLabelValueRow(string labelPath, string valuePath, double labelWidth, double verticalMargin)
    {
        // The label column is a fixed number of pixels and the value takes the rest. The margin
        // applies only above and below, so a verticalMargin of 3 gives 3 px on each side.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(labelWidth, GridUnitType.Pixel)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star))
            },
            Margin = new Thickness(0, verticalMargin, 0, verticalMargin)
        };

        var label = new TextBlock();
        Grid.SetColumn(label, 0);
        label.Bind(TextBlock.TextProperty, new Binding(labelPath));
        label.Classes.Add("muted");
        grid.Children.Add(label);

        var value = new TextBlock();
        Grid.SetColumn(value, 1);
        value.Bind(TextBlock.TextProperty, new Binding(valuePath));
        // Long values wrap inside the star column, which makes the row taller instead of
        // overflowing.
        value.TextWrapping = TextWrapping.Wrap;
        grid.Children.Add(value);

        return grid;
    }

    /// <summary>
    /// The label column is 220 px wide, with 3 px above and below.
    /// </summary>
    internal static Grid BuildInfoRow(string labelPath, string valuePath)
        => BuildLabelValueRow(labelPath, valuePath, 220, 3);

    /// <summary>
    /// The label column is 80 px wide, with 2 px above and below.
    /// </summary>
    internal static Grid BuildShortInfoRow(string labelPath, string valuePath)
        => BuildLabelValueRow(labelPath, valuePath, 80, 2);

    // Compact row: short label, value and a small trimmed note.
    internal static Grid BuildCompactRow(string labelPath, string valuePath, string notePath)
    {
        // The Auto columns size to their content, and the value gets what remains.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Auto)
            },
            Margin = new Thickness(0, 2, 0, 2)
        };

        var label = new TextBlock();
        Grid.SetColumn(label, 0);
        label.Bind(TextBlock.TextProperty, new Binding(labelPath));
        // The fixed width keeps compact-row values aligned with each other even though the column
        // is Auto.
        label.Width = 72;
        label.Classes.Add("muted");
        grid.Children.Add(label);

        var value = new TextBlock();
        Grid.SetColumn(value, 1);
        value.Bind(TextBlock.TextProperty, new Binding(valuePath));
        grid.Children.Add(value);

        var note = new TextBlock();
        Grid.SetColumn(note, 2);
        note.Bind(TextBlock.TextProperty, new Binding(notePath));
        note.Classes.Add("muted");
        note.FontSize = 11;
        // Capped at 200 px, a long note ends in an ellipsis so it cannot squeeze out the value
        // column.
        note.TextTrimming = TextTrimming.CharacterEllipsis;
        note.MaxWidth = 200;
        grid.Children.Add(note);

        return grid;
    }
}

/*
 * Builds one alert history row as a grid of four text cells, each with Text bound to a property of
 * an AlertHistoryRowViewModel through a compiled binding. The context's parent stack holds the
 * grid and, while a cell is set up, that cell, so the binding extension sees both. Every push has
 * a matching pop before the element's EndInit.
 */
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Core;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using CompiledAvaloniaXaml;

namespace WelneLia.App.Controls;

public partial class ToolsView : UserControl
{
    /// <summary>
    /// The alert rows are built outside any markup, so their context has no outer provider.
    /// </summary>
    private static XamlIlContext.Context<ToolsView> CreateContext(IServiceProvider? serviceProvider) =>
        new(serviceProvider);

    private static Control BuildAlertHistoryRow(IServiceProvider? serviceProvider)
    {
        var context = CreateContext(serviceProvider);
        var grid = new Grid();
        // With no root from an outer provider, RootObject falls back to this grid.
        context.IntermediateRoot = grid;
        ((ISupportInitialize)grid).BeginInit();
        context.PushParent(grid);

        // Time, severity and sensor take fixed widths of 140, 60 and 120 pixels; the message
        // column takes the rest.
        grid.ColumnDefinitions = new ColumnDefinitions
        {
            new ColumnDefinition(new GridLength(140, GridUnitType.Pixel)),
            new ColumnDefinition(new GridLength(60, GridUnitType.Pixel)),
            new ColumnDefinition(new GridLength(120, GridUnitType.Pixel)),
            new ColumnDefinition(new GridLength(1, GridUnitType.Star))
        };
        grid.Margin = new Thickness(0, 2, 0, 2);

        AddCell(context, grid, 0, XamlIlHelpers.AlertTimeText(), textBlock =>
        {
            textBlock.Classes.Add("muted");
        });
        AddCell(context, grid, 1, XamlIlHelpers.AlertSeverityText(), null);
        AddCell(context, grid, 2, XamlIlHelpers.AlertSensorName(), textBlock =>
        {
            textBlock.Classes.Add("muted");
            textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
        });
        AddCell(context, grid, 3, XamlIlHelpers.AlertMessage(), textBlock =>
        {
            textBlock.TextWrapping = TextWrapping.Wrap;
        });

        context.PopParent();
        ((ISupportInitialize)grid).EndInit();
        return grid;
    }

    private static void AddCell(
        XamlIlContext.Context<ToolsView> context,
        Grid grid,
        int column,
        IPropertyInfo property,
        Action<TextBlock>? configure)
    {
        var textBlock = new TextBlock();
        ((ISupportInitialize)textBlock).BeginInit();
        grid.Children.Add(textBlock);
        context.PushParent(textBlock);
        Grid.SetColumn(textBlock, column);

        // The INPC accessor lets the cell follow PropertyChanged events of the row it is bound to.
        var path = new CompiledBindingPathBuilder()
            .Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
            .Build();
        var extension = new CompiledBindingExtension(path);
        // The target property is set only for the ProvideValue call and cleared right after, so a
        // later extension does not see a stale Text target.
        context.ProvideTargetProperty = TextBlock.TextProperty;
        var binding = extension.ProvideValue(context);
        context.ProvideTargetProperty = null;
        textBlock.Bind(TextBlock.TextProperty, binding);

        textBlock.FontSize = 11;
        // Runs after the shared font size, so a cell's extra settings could override it.
        configure?.Invoke(textBlock);

        context.PopParent();
        ((ISupportInitialize)textBlock).EndInit();
    }
}

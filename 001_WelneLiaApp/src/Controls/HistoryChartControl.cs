using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace WelneLia.App.Controls;

/// <summary>
/// The readings of a time range as a line, scaled between their minimum and maximum, over grid
/// lines at those bounds and the middle. Draws nothing without readings.
/// </summary>
public sealed class HistoryChartControl : Control
{
    public static readonly StyledProperty<IReadOnlyList<double>?> ValuesProperty =
        AvaloniaProperty.Register<HistoryChartControl, IReadOnlyList<double>?>(nameof(Values));

    static HistoryChartControl()
    {
        AffectsRender<HistoryChartControl>(ValuesProperty);
    }

    public IReadOnlyList<double>? Values
    {
        get => GetValue(ValuesProperty);
        set => SetValue(ValuesProperty, value);
    }

    public override void Render(DrawingContext context)
    {
        var values = Values;
        if (values is not { Count: > 0 } || Bounds.Width <= 0 || Bounds.Height <= 0)
            return;

        var grid = this.TryFindResource("ChartGridBrush", out var gridBrush) && gridBrush is IBrush g ? g : Brushes.Gray;
        var line = this.TryFindResource("AccentBrush", out var accentBrush) && accentBrush is IBrush a ? a : Brushes.Gold;
        var text = this.TryFindResource("TextMutedBrush", out var mutedBrush) && mutedBrush is IBrush m ? m : Brushes.Gray;
        var min = values.Min();
        var max = values.Max();
        var range = max - min;

        for (var i = 0; i <= 2; i++)
        {
            var y = Bounds.Height * i / 2;
            context.DrawLine(new Pen(grid, 1), new Point(0, y), new Point(Bounds.Width, y));
        }

        double Y(double value) => range <= 0 ? Bounds.Height / 2 : Bounds.Height * (1 - (value - min) / range);
        var stepX = values.Count > 1 ? Bounds.Width / (values.Count - 1) : 0;
        var geometry = new StreamGeometry();
        using (var figure = geometry.Open())
        {
            figure.BeginFigure(new Point(0, Y(values[0])), false);
            for (var i = 1; i < values.Count; i++)
                figure.LineTo(new Point(i * stepX, Y(values[i])));
            figure.EndFigure(false);
        }
        context.DrawGeometry(null, new Pen(line, 2), geometry);

        // The scale: the maximum at the top line, the minimum at the bottom one.
        var typeface = new Typeface(FontFamily.Default);
        context.DrawText(new FormattedText(max.ToString("0.##"), System.Globalization.CultureInfo.CurrentCulture,
            FlowDirection.LeftToRight, typeface, 11, text), new Point(4, 2));
        context.DrawText(new FormattedText(min.ToString("0.##"), System.Globalization.CultureInfo.CurrentCulture,
            FlowDirection.LeftToRight, typeface, 11, text), new Point(4, Bounds.Height - 16));
    }
}

using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace WelneLia.App.Controls;

/// <summary>
/// The readings of a time range as the sparkline's line, over grid lines at the minimum, middle
/// and maximum, with the minimum and maximum written at their lines. Draws nothing without
/// readings.
/// </summary>
public sealed class HistoryChartControl : SparklineControl
{
    public override void Render(DrawingContext context)
    {
        var values = Values;
        if (values is not { Count: > 0 } || Bounds.Width <= 0 || Bounds.Height <= 0)
            return;

        var grid = this.TryFindResource("ChartGridBrush", out var gridBrush) && gridBrush is IBrush g ? g : Brushes.Gray;
        var text = this.TryFindResource("TextMutedBrush", out var mutedBrush) && mutedBrush is IBrush m ? m : Brushes.Gray;
        for (var i = 0; i <= 2; i++)
        {
            var y = Bounds.Height * i / 2;
            context.DrawLine(new Pen(grid, 1), new Point(0, y), new Point(Bounds.Width, y));
        }

        base.Render(context);

        var typeface = new Typeface(FontFamily.Default);
        context.DrawText(new FormattedText(values.Max().ToString("0.##"), System.Globalization.CultureInfo.CurrentCulture,
            FlowDirection.LeftToRight, typeface, 11, text), new Point(4, 2));
        context.DrawText(new FormattedText(values.Min().ToString("0.##"), System.Globalization.CultureInfo.CurrentCulture,
            FlowDirection.LeftToRight, typeface, 11, text), new Point(4, Bounds.Height - 16));
    }
}

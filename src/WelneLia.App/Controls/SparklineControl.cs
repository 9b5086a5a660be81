/*
 * Draws the values as a 1.5-pixel line across the control's full width, evenly spaced in x, with
 * the minimum at the bottom and the maximum at the top. It uses AccentBrush when that resource is
 * found and gold otherwise, and it needs at least two values.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace WelneLia.App.Controls;

/// <summary>
/// A small line chart of recent values, scaled between their minimum and maximum.
/// </summary>
public class SparklineControl : Control
{
    public static readonly StyledProperty<IReadOnlyList<double>?> ValuesProperty =
        AvaloniaProperty.Register<SparklineControl, IReadOnlyList<double>?>(nameof(Values));

    static SparklineControl()
    {
        // Only a new Values list triggers a redraw; changing the items of the current list does
        // not.
        AffectsRender<SparklineControl>(ValuesProperty);
    }

    public IReadOnlyList<double>? Values
    {
        get => GetValue(ValuesProperty);
        set => SetValue(ValuesProperty, value);
    }

    public override void Render(DrawingContext context)
    {
        var values = Values;
        if (values is not { Count: > 1 } || Bounds.Width <= 0 || Bounds.Height <= 0)
            return;

        var min = values.Min();
        var range = Math.Max(values.Max() - min, 1e-9);
        var stepX = Bounds.Width / (values.Count - 1);
        var geometry = new StreamGeometry();
        using (var figure = geometry.Open())
        {
            for (var i = 0; i < values.Count; i++)
            {
                // A flat series lies on the middle line.
                var y = values.Max() - min < 1e-9 ? Bounds.Height / 2 : Bounds.Height * (1 - (values[i] - min) / range);
                var point = new Point(i * stepX, y);
                if (i == 0)
                    figure.BeginFigure(point, false);
                else
                    figure.LineTo(point);
            }
            figure.EndFigure(false);
        }

        var brush = this.TryFindResource("AccentBrush", out var accent) && accent is IBrush b ? b : Brushes.Gold;
        context.DrawGeometry(null, new Pen(brush, 1.5), geometry);
    }
}

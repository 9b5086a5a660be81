/*
 * Turns a SensorSeverity, or a string naming one, into the application's resource named after it
 * plus Brush. Any other value counts as Normal, and the result is null when there is no
 * application or no such brush.
 */
using System.Globalization;
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Media;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.App.Converters;

/// <summary>
/// A severity (or its name) to the application's Normal, Warning or Critical brush.
/// </summary>
public sealed class SeverityToBrushConverter : IValueConverter
{
    public static readonly SeverityToBrushConverter Instance = new();

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // The string parse is case-sensitive, so "warning" falls back to Normal while "Warning"
        // gives WarningBrush.
        var severity = value switch
        {
            SensorSeverity known => known,
            string name when Enum.TryParse<SensorSeverity>(name, out var parsed) => parsed,
            _ => SensorSeverity.Normal,
        };
        return Application.Current?.TryGetResource(severity + "Brush", Application.Current.ActualThemeVariant, out var brush) == true
            ? brush as IBrush
            : null;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}

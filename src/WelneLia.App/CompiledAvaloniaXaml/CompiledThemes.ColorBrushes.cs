/*
 * Builds the SolidColorBrush objects that theme markup asks for, one static factory per brush,
 * each taking the IServiceProvider of the current markup context. Most factories pass a colour
 * resource key to CreateBrushFromResource, which resolves the key once through
 * StaticResourceExtension and copies the result into a fresh brush. The three primary-button and
 * fixed-colour factories skip resource lookup and set a literal ARGB value instead. Every call
 * returns a new brush, even when several factories share a key. Some keys, such as AccentColor,
 * TextColor and ControlBorderColor, back more than one factory.
 */
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;

namespace CompiledAvaloniaXaml;

public partial class CompiledThemes
{
    private partial class BrushFactories
    {
        /// <summary>
        /// Creates a brush whose colour is taken from the named theme colour resource.
        /// </summary>
        private static SolidColorBrush CreateBrushFromResource(IServiceProvider serviceProvider, string resourceKey)
        {
            // The brush is created before the lookup so that a non-Color result still yields a
            // usable brush with its default colour rather than null.
            var brush = new SolidColorBrush();
            // The lookup runs through the markup context in serviceProvider at call time, and
            // being a static resource it is not re-evaluated later, so the brush keeps the colour
            // found here.
            var value = new StaticResourceExtension(resourceKey).ProvideValue(serviceProvider);
            // Only a Color value is copied. Any other resource type under the key, such as a
            // brush, leaves the brush at its default colour without an error from this method.
            if (value is Color color)
                brush.Color = color;
            // A new brush is returned on each call, so callers never share an instance through
            // this helper.
            return brush;
        }

        /// <summary>
        /// Like every resource-backed factory below, this one returns object and only supplies its
        /// key. To add a brush, copy this pattern with the matching colour resource key.
        /// </summary>
        public static object CreateAlertsPanelColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "AlertsPanelColor");
        }

        public static object CreateAccentColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "AccentColor");
        }

        public static object CreateAccentHoverColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "AccentHoverColor");
        }

        /// <summary>
        /// This resolves the same AccentColor key as CreateAccentColorBrush but yields a separate
        /// brush, so changing properties on one does not affect the other.
        /// </summary>
        public static object CreateAccentColorBrushAlt(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "AccentColor");
        }

        public static object CreateTextColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "TextColor");
        }

        public static object CreateTextMutedColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "TextMutedColor");
        }

        public static object CreateTextSubtleColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "TextSubtleColor");
        }

        public static object CreateControlBorderColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "ControlBorderColor");
        }

        public static object CreateHighlightColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "HighlightColor");
        }

        public static object CreateCardBorderColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "CardBorderColor");
        }

        /// <summary>
        /// This and the check box border and checked brushes resolve AccentColor too, each returning
        /// its own brush.
        /// </summary>
        public static object CreateScrollBarThumbHoverBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "AccentColor");
        }

        public static object CreatePrimaryButtonForegroundBrush(IServiceProvider serviceProvider)
        {
            // Color.FromUInt32 reads the literal as 0xAARRGGBB. serviceProvider goes unused, so
            // this brush ignores theme resources and keeps the same colour whatever colour
            // resources are loaded.
            return new SolidColorBrush { Color = Color.FromUInt32(0xFFFFF8E8) };
        }

        public static object CreatePrimaryButtonBorderBrush(IServiceProvider serviceProvider)
        {
            // This is also a fixed literal independent of the resource lookup, so changing theme
            // colour resources does not alter this border.
            return new SolidColorBrush { Color = Color.FromUInt32(0x99FFE066) };
        }

        /// <summary>
        /// Same value as CreatePrimaryButtonForegroundBrush, but written separately, so editing one
        /// leaves the other unchanged.
        /// </summary>
        public static object CreateFixedColorBrushAlt2(IServiceProvider serviceProvider)
        {
            return new SolidColorBrush { Color = Color.FromUInt32(0xFFFFF8E8) };
        }

        /// <summary>
        /// NormalColor, WarningColor and CriticalColor each get their own factory and key, so
        /// status colours can be restyled independently.
        /// </summary>
        public static object CreateNormalColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "NormalColor");
        }

        public static object CreateWarningColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "WarningColor");
        }

        public static object CreateCriticalColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "CriticalColor");
        }

        public static object CreateSeparatorColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "SeparatorColor");
        }

        public static object CreateLiveColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "LiveColor");
        }

        public static object CreateChartGridColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "ChartGridColor");
        }

        public static object CreateSensorTileHoverColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "SensorTileHoverColor");
        }

        public static object CreateNeonAccentBrightColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "NeonAccentBrightColor");
        }

        public static object CreateControlHoverColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "ControlHoverColor");
        }

        public static object CreateControlFocusColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "ControlFocusColor");
        }

        public static object CreateGroupHeaderColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "GroupHeaderColor");
        }

        public static object CreateGroupHeaderHoverColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "GroupHeaderHoverColor");
        }

        /// <summary>
        /// Unlike the other group header brushes, this one borrows ControlBorderColor instead of a
        /// group-specific key, so it changes whenever control borders do.
        /// </summary>
        public static object CreateGroupHeaderBorderBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "ControlBorderColor");
        }

        /// <summary>
        /// This reuses TextColor, so group header text follows the general text colour rather than
        /// a key of its own.
        /// </summary>
        public static object CreateGroupHeaderForegroundBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "TextColor");
        }

        /// <summary>
        /// The check box face and border colours use dedicated keys, while its hover border and
        /// checked brushes resolve AccentColor.
        /// </summary>
        public static object CreateCheckBoxFaceColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "CheckBoxFaceColor");
        }

        public static object CreateCheckBoxFaceHoverColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "CheckBoxFaceHoverColor");
        }

        public static object CreateCheckBoxBorderColorBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "CheckBoxBorderColor");
        }

        public static object CreateCheckBoxBorderHoverBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "AccentColor");
        }

        public static object CreateCheckBoxCheckedBrush(IServiceProvider serviceProvider)
        {
            return CreateBrushFromResource(serviceProvider, "AccentColor");
        }
    }
}

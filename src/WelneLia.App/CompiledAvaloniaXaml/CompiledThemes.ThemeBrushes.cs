/*
 * Builds the theme's brushes, a check-mark geometry and a RadioButton control theme on demand.
 * Each static method takes an IServiceProvider and returns a new object. The resource-backed
 * brushes all follow one sequence: create a context from the provider, push the new brush as
 * parent, aim ProvideTargetProperty at SolidColorBrush.ColorProperty, resolve a named colour
 * through a StaticResourceExtension, clear the target, apply the value and pop the parent. The
 * fixed brushes and gradients use literal ARGB values and never touch the provider.
 * RadioButtonTheme nests the same push, resolve and pop steps inside setters and a :checked style,
 * so every push needs a matching pop.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledThemes
    {

        private partial class BrushFactories
        {
            /// <summary>
            /// Resolves the CheckBoxMarkColor resource into a new SolidColorBrush. The step
            /// comments here describe the sequence that every resource-backed brush factory below
            /// repeats.
            /// </summary>
            public static object CheckBoxMarkBrush(IServiceProvider serviceProvider)
            {
                // The context wraps the caller's provider, and the static resource lookup below
                // resolves through it, so one created here cannot be reused across calls.
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                // Pushing the brush before the lookup puts it on top of the context's parent stack
                // while the resource is resolved, and the matching pop at the end restores the
                // stack.
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("CheckBoxMarkColor");
                // The target property tells the extension which property the resolved value is
                // meant for, here the brush's Color.
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                // Clearing the target right after resolving keeps a stale ColorProperty target
                // from applying to any later lookup made through the same context.
                context.ProvideTargetProperty = null;
                // The resolved value arrives typed as object, and this helper receives it
                // unchanged.
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Uses the key ScrollBarTrackColor. Each call returns a separate brush instance, even
            /// when the resource behind it is the same.
            /// </summary>
            public static object ScrollBarTrackBrush(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("ScrollBarTrackColor");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Uses the key ScrollBarThumbColor, with the same push, resolve, clear and pop order
            /// as CheckBoxMarkBrush.
            /// </summary>
            public static object ScrollBarThumbBrush(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("ScrollBarThumbColor");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Resolves AccentColor. FavoritesGroupBorderBrush resolves the same key, so both
            /// brushes follow that one colour resource.
            /// </summary>
            public static object AccentColorBrush(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("AccentColor");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Parses path markup: it moves to (2,11), runs horizontally to x 5.5, takes four
            /// straight segments and ends with a horizontal run to x 14. There is no Z command, so
            /// the figure stays open. Its points lie within x 2 to 14 and y 5 to 13.
            /// </summary>
            public static object CheckMarkGeometry(IServiceProvider serviceProvider)
            {
                return Geometry.Parse("M2,11 H5.5 L7,5 L8.5,13 L10,8 L11.5,11 H14");
            }
            /// <summary>
            /// Color.FromUInt32 reads the value as ARGB, so the leading FF byte makes this brush
            /// fully opaque. No resource lookup is involved, so the provider is unused.
            /// </summary>
            public static object SurfaceElevatedBrush(IServiceProvider serviceProvider)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(0xFF181614u) };
            }
            /// <summary>
            /// The value is opaque ARGB like SurfaceElevatedBrush. Changing it affects only this
            /// brush, because no resource key links it to the others.
            /// </summary>
            public static object SurfaceAltBrush(IServiceProvider serviceProvider)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(0xFF1E1C18u) };
            }
            /// <summary>
            /// The colour is a literal opaque ARGB value with no resource key behind it, so only
            /// editing this line changes it.
            /// </summary>
            public static object FixedSolidBrushC(IServiceProvider serviceProvider)
            {
                return new SolidColorBrush { Color = Color.FromUInt32(0xFFC4A574u) };
            }
            /// <summary>
            /// Resolves BackgroundColor through the shared lookup sequence.
            /// </summary>
            public static object BackgroundBrush(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("BackgroundColor");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Resolves SurfaceColor. SurfaceElevatedBrush and SurfaceAltBrush are literals and do
            /// not follow this resource.
            /// </summary>
            public static object SurfaceBrush(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("SurfaceColor");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Resolves ControlBorderColor through the shared lookup sequence.
            /// </summary>
            public static object ControlBorderBrush(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("ControlBorderColor");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Uses the same AccentColor key as AccentColorBrush, so a change to that resource
            /// recolours both borders and accents.
            /// </summary>
            public static object FavoritesGroupBorderBrush(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("AccentColor");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Resolves TextColor through the shared lookup sequence.
            /// </summary>
            public static object TextBrush(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("TextColor");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Resolves TextMutedColor into a new brush.
            /// </summary>
            public static object TextMutedBrush(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("TextMutedColor");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Resolves NormalColor through the shared lookup sequence.
            /// </summary>
            public static object NormalBrush(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("NormalColor");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Resolves CriticalColor through the shared lookup sequence.
            /// </summary>
            public static object CriticalBrush(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                SolidColorBrush brush = new SolidColorBrush();
                context.PushParent(brush);
                StaticResourceExtension colorResource = new StaticResourceExtension("CriticalColor");
                context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
                object colorValue = colorResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                XamlDynamicSetters.SetColor(brush, colorValue);
                context.PopParent();
                return brush;
            }
            /// <summary>
            /// Both stops are literal opaque colours, so this gradient does not follow any theme
            /// resource.
            /// </summary>
            public static object NeonButtonFaceGradient(IServiceProvider serviceProvider)
            {
                // Relative points scale to the painted bounds: (0,0) is the top-left corner and
                // (0,1) the bottom-left corner, so the gradient runs vertically at any size. On a
                // control 40 pixels tall, offset 0.5 falls at y 20.
                LinearGradientBrush gradient = new LinearGradientBrush { StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative), EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative) };
                // Offset 0 anchors this colour at the top edge, and offset 1 on the next stop
                // anchors the bottom edge, with interpolation between them.
                gradient.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFF2A2418u), Offset = 0 });
                gradient.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFF12100Au), Offset = 1 });
                return gradient;
            }
            /// <summary>
            /// Uses the same top-to-bottom layout as NeonButtonFaceGradient, with different stop
            /// colours.
            /// </summary>
            public static object NeonButtonFaceHoverGradient(IServiceProvider serviceProvider)
            {
                LinearGradientBrush gradient = new LinearGradientBrush { StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative), EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative) };
                // The leading FF keeps both hover stops fully opaque, matching the non-hover face.
                gradient.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFF3A3220u), Offset = 0 });
                gradient.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFF1A1610u), Offset = 1 });
                return gradient;
            }
            /// <summary>
            /// Uses the same top-to-bottom layout as NeonButtonFaceGradient. Both stops here are built
            /// from literal values with no resource key behind them.
            /// </summary>
            public static object FavoritesGroupBackgroundBrush(IServiceProvider serviceProvider)
            {
                LinearGradientBrush gradient = new LinearGradientBrush { StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative), EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative) };
                // Unlike the other gradients, the alpha bytes here are 0x22 (34 of 255, about 13%)
                // at the top and 0x11 (17 of 255, about 7%) at the bottom, so whatever lies
                // beneath shows through strongly.
                gradient.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0x221A1610u), Offset = 0 });
                gradient.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0x110E0C08u), Offset = 1 });
                return gradient;
            }
            /// <summary>
            /// The top stop here has the same value as the bottom stop of NeonButtonFaceHoverGradient.
            /// Editing one without the other breaks that match.
            /// </summary>
            public static object DarkFaceGradient(IServiceProvider serviceProvider)
            {
                LinearGradientBrush gradient = new LinearGradientBrush { StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative), EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative) };
                gradient.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFF1A1610u), Offset = 0 });
                // The bottom stop sets the darkest end of this face. The top stop is the one tied
                // to the hover gradient.
                gradient.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFF0E0C0Au), Offset = 1 });
                return gradient;
            }
            /// <summary>
            /// Builds a ControlTheme for RadioButton with base setters for background, muted
            /// foreground, padding, weight and hand cursor, plus a nested :checked style that
            /// switches foreground and border to AccentBrush. The theme stays on the parent stack
            /// while all of its children are built.
            /// </summary>
            public static object RadioButtonTheme(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);
                ControlTheme theme = new ControlTheme();
                context.PushParent(theme);
                theme.TargetType = typeof(RadioButton);
                // The alpha byte 00 makes this brush fully transparent. In Avalonia a transparent
                // background, unlike no background at all, still lets the control's area receive
                // pointer hits.
                theme.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new ImmutableSolidColorBrush(0x00FFFFFFu) });

                // This setter is pushed as parent before its value is resolved, so the lookup runs
                // with the setter on top of the stack and the theme beneath it.
                Setter foregroundSetter = new Setter();
                context.PushParent(foregroundSetter);
                foregroundSetter.Property = TemplatedControl.ForegroundProperty;
                StaticResourceExtension mutedResource = new StaticResourceExtension("TextMutedBrush");
                // Setter values use the SetterValue target rather than a brush property, because
                // the value is stored on the setter and applied later.
                context.ProvideTargetProperty = XamlIlHelpers.SetterValue();
                object mutedValue = mutedResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                foregroundSetter.Value = mutedValue;
                context.PopParent();
                theme.Add(foregroundSetter);

                // Thickness order is left, top, right, bottom: 14 units on each side and 8 above
                // and below.
                theme.Add(new Setter { Property = TemplatedControl.PaddingProperty, Value = new Thickness(14, 8, 14, 8) });
                theme.Add(new Setter { Property = TemplatedControl.FontWeightProperty, Value = FontWeight.SemiBold });
                theme.Add(new Setter { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Hand) });

                Style checkedStyle = new Style();
                context.PushParent(checkedStyle);
                // A nesting selector with the :checked class matches the themed RadioButton itself
                // while it is checked. Its setters then take precedence over the base foreground
                // set above.
                checkedStyle.Selector = Selectors.Class(Selectors.Nesting(null), ":checked");

                Setter checkedForegroundSetter = new Setter();
                context.PushParent(checkedForegroundSetter);
                checkedForegroundSetter.Property = TemplatedControl.ForegroundProperty;
                // AccentBrush is resolved separately for each of the two setters, each with its
                // own push, target and pop, so they are two independent lookups.
                StaticResourceExtension accentForegroundResource = new StaticResourceExtension("AccentBrush");
                context.ProvideTargetProperty = XamlIlHelpers.SetterValue();
                object accentForegroundValue = accentForegroundResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                checkedForegroundSetter.Value = accentForegroundValue;
                context.PopParent();
                checkedStyle.Add(checkedForegroundSetter);

                Setter checkedBorderSetter = new Setter();
                context.PushParent(checkedBorderSetter);
                checkedBorderSetter.Property = TemplatedControl.BorderBrushProperty;
                // Resolving this value while checkedBorderSetter is on top keeps the parent stack
                // consistent with the foreground setter's lookup.
                StaticResourceExtension accentBorderResource = new StaticResourceExtension("AccentBrush");
                context.ProvideTargetProperty = XamlIlHelpers.SetterValue();
                object accentBorderValue = accentBorderResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                checkedBorderSetter.Value = accentBorderValue;
                context.PopParent();
                checkedStyle.Add(checkedBorderSetter);

                // Pops the style before adding it to the theme, and the next pop removes the
                // theme, leaving the parent stack as it was when the method began.
                context.PopParent();
                theme.Add(checkedStyle);
                context.PopParent();
                return theme;
            }
        }
    }

}

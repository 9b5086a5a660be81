namespace CompiledAvaloniaXaml
{
public partial class CompiledThemes {

    private partial class BrushFactories {
        /// <summary>
        /// Builds a new SolidColorBrush whose colour comes from the CheckBoxMarkColor resource.
        /// Each call returns a separate instance, so a change to one brush never reaches brushes
        /// made by earlier calls.
        /// </summary>
        public static object CheckBoxMarkBrush(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            // Every PushParent in this class is matched by a PopParent before the method returns.
            // Keep the pairs balanced when adding or removing steps.
            context.PushParent(brush);
            // A static resource is looked up once, when this factory runs. Replacing
            // CheckBoxMarkColor afterwards does not change a brush that was already built.
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"CheckBoxMarkColor");
            // The target property is set only for the lookup that follows and is cleared straight
            // after it. Later lookups through the same context then never see Color as their
            // target.
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        public static object ScrollBarTrackBrush(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            context.PushParent(brush);
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"ScrollBarTrackColor");
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        public static object ScrollBarThumbBrush(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            context.PushParent(brush);
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"ScrollBarThumbColor");
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        public static object AccentColorBrush(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            context.PushParent(brush);
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"AccentColor");
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        public static object CheckMarkGeometry(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            // The path has no closing Z, so the figure stays open. Its points span x 2 to 14 and y
            // 5 to 13. In a 16 by 16 box that leaves 2 units on each side horizontally, 5 above
            // and 3 below.
            return global::Avalonia.Media.Geometry.Parse("M2,11 H5.5 L7,5 L8.5,13 L10,8 L11.5,11 H14");
        }
        public static object FixedSolidBrushA(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            // FromUInt32 reads the literal as packed ARGB, with alpha in the top byte. These fixed
            // brushes use no resource key, so editing a colour resource leaves them unchanged.
            return new global::Avalonia.Media.SolidColorBrush { Color = global::Avalonia.Media.Color.FromUInt32(4279768596u) };
        }
        public static object FixedSolidBrushB(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            return new global::Avalonia.Media.SolidColorBrush { Color = global::Avalonia.Media.Color.FromUInt32(4280163352u) };
        }
        public static object FixedSolidBrushC(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            return new global::Avalonia.Media.SolidColorBrush { Color = global::Avalonia.Media.Color.FromUInt32(4291077492u) };
        }
        /// <summary>
        /// Follows the same steps as CheckBoxMarkBrush but resolves BackgroundColor. It is static,
        /// so the colour is fixed once the brush is built.
        /// </summary>
        public static object BackgroundBrush(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            context.PushParent(brush);
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"BackgroundColor");
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        public static object SurfaceBrush(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            context.PushParent(brush);
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"SurfaceColor");
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        public static object ControlBorderBrush(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            context.PushParent(brush);
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"ControlBorderColor");
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        /// <summary>
        /// This resolves the same AccentColor key as AccentColorBrush. Both follow that one key,
        /// but they are distinct brush objects.
        /// </summary>
        public static object AccentColorBrushAlt(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            context.PushParent(brush);
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"AccentColor");
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        public static object TextBrush(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            context.PushParent(brush);
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"TextColor");
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        public static object TextMutedBrush(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            context.PushParent(brush);
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"TextMutedColor");
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        /// <summary>
        /// Follows the same steps as CheckBoxMarkBrush. NormalColor must be available when this
        /// factory runs.
        /// </summary>
        public static object NormalBrush(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            context.PushParent(brush);
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"NormalColor");
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        /// <summary>
        /// Follows the same steps as CheckBoxMarkBrush. CriticalColor must be available when this
        /// factory runs.
        /// </summary>
        public static object CriticalBrush(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.SolidColorBrush brush = new global::Avalonia.Media.SolidColorBrush();
            context.PushParent(brush);
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension colorResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"CriticalColor");
            context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
            object colorValue = colorResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.q(brush, colorValue);
            context.PopParent();
            return brush;
        }
        public static object VerticalGradientBrushA(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            // Relative points (0,0) to (0,1) run the gradient from top to bottom whatever the
            // element's size. On an element 200 units tall, offset 0 sits at y 0 and offset 1 at y
            // 200. A stop at 0.5 would land at y 100. Horizontal position plays no part. The two
            // stops are added in offset order, with the first colour at the top.
            global::Avalonia.Media.LinearGradientBrush gradient = new global::Avalonia.Media.LinearGradientBrush { StartPoint = new global::Avalonia.RelativePoint(0, 0, global::Avalonia.RelativeUnit.Relative), EndPoint = new global::Avalonia.RelativePoint(0, 1, global::Avalonia.RelativeUnit.Relative) };
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Media.GradientStop>) ((global::Avalonia.Media.GradientBrush)gradient).GradientStops).Add(new global::Avalonia.Media.GradientStop { Color = global::Avalonia.Media.Color.FromUInt32(4280951832u), Offset = 0 });
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Media.GradientStop>) ((global::Avalonia.Media.GradientBrush)gradient).GradientStops).Add(new global::Avalonia.Media.GradientStop { Color = global::Avalonia.Media.Color.FromUInt32(4279373834u), Offset = 1 });
            return gradient;
        }
        /// <summary>
        /// Uses the same top-to-bottom layout as VerticalGradientBrushA, with different stop
        /// colours.
        /// </summary>
        public static object VerticalGradientBrushB(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.LinearGradientBrush gradient = new global::Avalonia.Media.LinearGradientBrush { StartPoint = new global::Avalonia.RelativePoint(0, 0, global::Avalonia.RelativeUnit.Relative), EndPoint = new global::Avalonia.RelativePoint(0, 1, global::Avalonia.RelativeUnit.Relative) };
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Media.GradientStop>) ((global::Avalonia.Media.GradientBrush)gradient).GradientStops).Add(new global::Avalonia.Media.GradientStop { Color = global::Avalonia.Media.Color.FromUInt32(4282004000u), Offset = 0 });
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Media.GradientStop>) ((global::Avalonia.Media.GradientBrush)gradient).GradientStops).Add(new global::Avalonia.Media.GradientStop { Color = global::Avalonia.Media.Color.FromUInt32(4279899664u), Offset = 1 });
            return gradient;
        }
        /// <summary>
        /// Uses the same top-to-bottom layout as VerticalGradientBrushA. Both stops here are built
        /// from literal values with no resource key behind them.
        /// </summary>
        public static object VerticalGradientBrushC(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.LinearGradientBrush gradient = new global::Avalonia.Media.LinearGradientBrush { StartPoint = new global::Avalonia.RelativePoint(0, 0, global::Avalonia.RelativeUnit.Relative), EndPoint = new global::Avalonia.RelativePoint(0, 1, global::Avalonia.RelativeUnit.Relative) };
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Media.GradientStop>) ((global::Avalonia.Media.GradientBrush)gradient).GradientStops).Add(new global::Avalonia.Media.GradientStop { Color = global::Avalonia.Media.Color.FromUInt32(572134928u), Offset = 0 });
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Media.GradientStop>) ((global::Avalonia.Media.GradientBrush)gradient).GradientStops).Add(new global::Avalonia.Media.GradientStop { Color = global::Avalonia.Media.Color.FromUInt32(286133256u), Offset = 1 });
            return gradient;
        }
        /// <summary>
        /// The top stop here has the same value as the bottom stop of VerticalGradientBrushB.
        /// Editing one without the other breaks that match.
        /// </summary>
        public static object VerticalGradientBrushD(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Media.LinearGradientBrush gradient = new global::Avalonia.Media.LinearGradientBrush { StartPoint = new global::Avalonia.RelativePoint(0, 0, global::Avalonia.RelativeUnit.Relative), EndPoint = new global::Avalonia.RelativePoint(0, 1, global::Avalonia.RelativeUnit.Relative) };
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Media.GradientStop>) ((global::Avalonia.Media.GradientBrush)gradient).GradientStops).Add(new global::Avalonia.Media.GradientStop { Color = global::Avalonia.Media.Color.FromUInt32(4279899664u), Offset = 0 });
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Media.GradientStop>) ((global::Avalonia.Media.GradientBrush)gradient).GradientStops).Add(new global::Avalonia.Media.GradientStop { Color = global::Avalonia.Media.Color.FromUInt32(4279110666u), Offset = 1 });
            return gradient;
        }
        /// <summary>
        /// Control theme for option buttons. Text is muted by default, and text and border switch
        /// to AccentBrush when the button is checked.
        /// </summary>
        public static object RadioButtonTheme(global::System.IServiceProvider serviceProvider) {
            XamlIlContext.Context<global::Avalonia.Controls.ResourceDictionary> context = CreateContext(serviceProvider);
            global::Avalonia.Styling.ControlTheme theme = new global::Avalonia.Styling.ControlTheme();
            context.PushParent(theme);
            // Assigning TargetType restricts this theme to RadioButton controls.
            theme.TargetType = typeof(global::Avalonia.Controls.RadioButton);
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u) });

            // This is the default foreground. The :checked style below replaces it for the
            // selected button only.
            global::Avalonia.Styling.Setter foregroundSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(foregroundSetter);
            foregroundSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
            // TextMutedBrush must be reachable when the theme is built, because the lookup happens
            // once here rather than when the control is shown.
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension mutedResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"TextMutedBrush");
            context.ProvideTargetProperty = XamlIlHelpers.l();
            object mutedValue = mutedResource.ProvideValue((global::System.IServiceProvider) context);
            // This is cleared right after the lookup so the next ProvideValue through this context
            // does not inherit the foreground target.
            context.ProvideTargetProperty = null;
            foregroundSetter.Value = mutedValue;
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)foregroundSetter);

            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, Value = new global::Avalonia.Thickness(14, 8, 14, 8) });
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontWeightProperty, Value = (global::Avalonia.Media.FontWeight)600 });
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Input.InputElement.CursorProperty, Value = new global::Avalonia.Input.Cursor(global::Avalonia.Input.StandardCursorType.Hand) });

            // The padding set above is 14,8,14,8, read as left, top, right and bottom. It adds 28
            // units of width and 16 of height around the content. Weight 600 is the semi-bold step
            // of FontWeight. The checked style is built last and is pushed while the theme is
            // still the parent, so its lookups resolve within the theme.
            global::Avalonia.Styling.Style checkedStyle = new global::Avalonia.Styling.Style();
            context.PushParent(checkedStyle);
            // Nesting(null) anchors the selector to the control the theme is applied to. It
            // therefore matches the RadioButton itself while it carries the :checked pseudo-class.
            // Its setters override the plain setters above only while the button is checked, and
            // they drop away again when it is unchecked.
            checkedStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":checked");

            global::Avalonia.Styling.Setter checkedForegroundSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(checkedForegroundSetter);
            checkedForegroundSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension accentForegroundResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"AccentBrush");
            context.ProvideTargetProperty = XamlIlHelpers.l();
            object accentForegroundValue = accentForegroundResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            checkedForegroundSetter.Value = accentForegroundValue;
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)checkedStyle).Add((global::Avalonia.Styling.SetterBase)checkedForegroundSetter);

            global::Avalonia.Styling.Setter checkedBorderSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(checkedBorderSetter);
            checkedBorderSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty;
            // The border uses the same AccentBrush key as the checked foreground, so the text and
            // border of the selected option change together. The base setters leave BorderBrush
            // unset, so it is set here only while the button is checked.
            global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension accentBorderResource = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"AccentBrush");
            context.ProvideTargetProperty = XamlIlHelpers.l();
            object accentBorderValue = accentBorderResource.ProvideValue((global::System.IServiceProvider) context);
            context.ProvideTargetProperty = null;
            checkedBorderSetter.Value = accentBorderValue;
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)checkedStyle).Add((global::Avalonia.Styling.SetterBase)checkedBorderSetter);

            // This pops the checked style, restoring the theme as the current parent before the
            // style is added to it.
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.IStyle)checkedStyle);
            // This final pop balances the theme's PushParent, leaving the parent stack as it was
            // on entry.
            context.PopParent();
            return theme;
        }
    }
}

}

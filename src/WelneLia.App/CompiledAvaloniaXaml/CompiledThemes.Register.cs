/*
 * Builds the application's brushes and control themes in code, stores them in its resources under
 * their keys, and then adds the dashboard and secondary window styles. A single context is the
 * service provider of every factory. Its parent stack holds the application and the current
 * variant's theme dictionary. Brushes go in first because the theme builders below ask for brushes
 * such as TextBrush and AccentBrush by key. The themes follow, and the styles come last.
 * ThemeFactory builds each theme from plain setters plus nested styles for pointer and selection
 * states.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml;

public partial class CompiledThemes
{
    /// <summary>
    /// Joins the compiled resources to the application once its markup has loaded the colours:
    /// the brushes and control themes go into its resources, then the styles are added. Each
    /// value is resolved once, for the application's theme variant at that moment.
    /// </summary>
    public static void Register(Application app)
    {
        // The context answers parent, target and root queries itself and passes every other
        // service request on to the root provider from the runtime helpers.
        var context = CreateContext(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(null!));
        // Colours are looked up in the dictionary of the current variant, everything else in the
        // application's resources.
        context.PushParent(app);
        // Parents reads this stack from the last push back to the first, so the variant dictionary
        // is searched before the application. The indexer expects a theme dictionary for the
        // variant in effect to exist already, which is why the colours must have loaded first.
        context.PushParent(app.Resources.ThemeDictionaries[app.ActualThemeVariant]);

        var resources = app.Resources;
        // Each factory runs once, at its call, with the shared context. Assigning through the
        // indexer replaces any value already under the key. A brush is in the application's
        // resources before the next factory runs, and the theme builders below run only after all
        // of them are in place.
        void Add(string key, Func<IServiceProvider, object> factory) => resources[key] = factory(context);

        Add("BackgroundBrush", BrushFactories.BackgroundBrush);
        Add("SurfaceBrush", BrushFactories.SurfaceBrush);
        Add("SurfaceAltBrush", BrushFactories.SurfaceAltBrush);
        Add("SurfaceElevatedBrush", BrushFactories.SurfaceElevatedBrush);
        // The same factory fills this key and NeonButtonFacePressedGradient; it is called once for
        // each key.
        Add("SensorTileBrush", BrushFactories.DarkFaceGradient);
        Add("TextBrush", BrushFactories.TextBrush);
        Add("TextMutedBrush", BrushFactories.TextMutedBrush);
        Add("TextSubtleBrush", BrushFactories.CreateTextSubtleColorBrush);
        Add("AccentBrush", BrushFactories.AccentColorBrush);
        Add("NeonAccentBrightBrush", BrushFactories.CreateNeonAccentBrightColorBrush);
        Add("ControlBorderBrush", BrushFactories.ControlBorderBrush);
        Add("CardBorderBrush", BrushFactories.CreateCardBorderColorBrush);
        Add("HighlightBrush", BrushFactories.CreateHighlightColorBrush);
        Add("SeparatorBrush", BrushFactories.CreateSeparatorColorBrush);
        Add("NormalBrush", BrushFactories.NormalBrush);
        Add("WarningBrush", BrushFactories.CreateWarningColorBrush);
        Add("CriticalBrush", BrushFactories.CriticalBrush);
        Add("LiveBrush", BrushFactories.CreateLiveColorBrush);
        Add("ChartGridBrush", BrushFactories.CreateChartGridColorBrush);
        Add("AlertsPanelBrush", BrushFactories.CreateAlertsPanelColorBrush);
        Add("SensorTileHoverBrush", BrushFactories.CreateSensorTileHoverColorBrush);
        Add("ControlHoverBrush", BrushFactories.CreateControlHoverColorBrush);
        Add("ControlFocusBrush", BrushFactories.CreateControlFocusColorBrush);
        Add("GroupHeaderBrush", BrushFactories.CreateGroupHeaderColorBrush);
        Add("GroupHeaderHoverBrush", BrushFactories.CreateGroupHeaderHoverColorBrush);
        Add("GroupHeaderBorderBrush", BrushFactories.CreateGroupHeaderBorderBrush);
        Add("GroupHeaderForegroundBrush", BrushFactories.CreateGroupHeaderForegroundBrush);
        Add("FavoritesGroupBackgroundBrush", BrushFactories.FavoritesGroupBackgroundBrush);
        Add("FavoritesGroupBorderBrush", BrushFactories.FavoritesGroupBorderBrush);
        Add("CheckBoxFaceBrush", BrushFactories.CreateCheckBoxFaceColorBrush);
        Add("CheckBoxFaceHoverBrush", BrushFactories.CreateCheckBoxFaceHoverColorBrush);
        Add("CheckBoxBorderBrush", BrushFactories.CreateCheckBoxBorderColorBrush);
        Add("CheckBoxBorderHoverBrush", BrushFactories.CreateCheckBoxBorderHoverBrush);
        Add("CheckBoxCheckedBrush", BrushFactories.CreateCheckBoxCheckedBrush);
        Add("CheckBoxMarkBrush", BrushFactories.CheckBoxMarkBrush);
        Add("ScrollBarTrackBrush", BrushFactories.ScrollBarTrackBrush);
        Add("ScrollBarThumbBrush", BrushFactories.ScrollBarThumbBrush);
        Add("ScrollBarThumbHoverBrush", BrushFactories.CreateScrollBarThumbHoverBrush);
        Add("PrimaryButtonForegroundBrush", BrushFactories.CreatePrimaryButtonForegroundBrush);
        Add("PrimaryButtonBorderBrush", BrushFactories.CreatePrimaryButtonBorderBrush);
        Add("NeonButtonFaceGradient", BrushFactories.NeonButtonFaceGradient);
        Add("NeonButtonFaceHoverGradient", BrushFactories.NeonButtonFaceHoverGradient);
        Add("NeonButtonFacePressedGradient", BrushFactories.DarkFaceGradient);

        // Themes built without a template of their own take it from the application's default
        // theme of their control.
        ControlTheme OnDefault(object theme)
        {
            var controlTheme = (ControlTheme)theme;
            // A Type key finds the control theme registered for that control type, for example the
            // ComboBox theme for DarkComboBox. When none is found, defaultTheme is null and
            // BasedOn is cleared, so the theme has only its own setters.
            app.TryGetResource(controlTheme.TargetType!, app.ActualThemeVariant, out var defaultTheme);
            controlTheme.BasedOn = defaultTheme as ControlTheme;
            return controlTheme;
        }

        // These three themes are stored as built, without BasedOn; the chip theme, for one,
        // supplies its own template.
        resources["SpPrimaryButton"] = ThemeFactory.BuildButtonTheme(context);
        resources["NeonFilterChipButton"] = ThemeFactory.BuildFilterChipButtonTheme(context);
        resources["DarkCheckBox"] = ThemeFactory.BuildCheckBoxTheme(context);
        resources["DarkComboBox"] = OnDefault(ThemeFactory.BuildComboBoxTheme(context));
        resources["DarkTextBox"] = OnDefault(ThemeFactory.BuildTextBoxTheme(context));
        resources["ToolsSegmentTabItem"] = OnDefault(ThemeFactory.BuildToolsSegmentTabItemTheme(context));
        // The right side runs before the assignment, so OnDefault finds the RadioButton theme that
        // was in effect before. Stored under the type itself, this theme then applies to every
        // RadioButton that does not set its own Theme.
        resources[typeof(RadioButton)] = OnDefault(BrushFactories.RadioButtonTheme(context));

        // Both populate calls fill one Styles collection, which joins the application's styles in
        // a single Add after all resources are in place.
        var styles = new Styles();
        PopulateDashboardStyles(context, styles);
        PopulateSecondaryWindowStyles(context, styles);
        app.Styles.Add(styles);
    }

    /// <summary>
    /// The given provider becomes the parent that the context falls back to for services, the root
    /// object and outer parents.
    /// </summary>
    private static XamlIlContext.Context<ResourceDictionary> CreateContext(IServiceProvider serviceProvider) =>
        new(serviceProvider);

    private partial class ThemeFactory
    {
        /// <summary>
        /// The flat chip button: no fill of its own, a border that lights up under the pointer.
        /// </summary>
        public static object BuildFilterChipButtonTheme(IServiceProvider serviceProvider)
        {
            var theme = new ControlTheme { TargetType = typeof(Button) };
            theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent));
            theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, StaticResource(serviceProvider, "TextBrush")));
            theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, StaticResource(serviceProvider, "ControlBorderBrush")));
            theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)));
            theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(4)));
            theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(10, 4)));
            theme.Setters.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, Avalonia.Layout.HorizontalAlignment.Center));
            theme.Setters.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, Avalonia.Layout.VerticalAlignment.Center));
            theme.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
            // The template's content is not built here: the deferred factory calls
            // BuildPlainBorderTemplate with this same provider when the template is applied to a
            // button.
            theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
            {
                TargetType = typeof(Button),
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(BuildPlainBorderTemplate, serviceProvider)
            }));

            // The nesting selector stands for the themed button itself, so this matches the button
            // while the pointer is over it.
            var pointerOver = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover") };
            pointerOver.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, StaticResource(serviceProvider, "HighlightBrush")));
            pointerOver.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, StaticResource(serviceProvider, "AccentBrush")));
            theme.Children.Add(pointerOver);

            // Pressing also keeps the pointer over the button, so both nested styles match. This
            // one comes later and wins the Background, giving ControlHoverBrush while the border
            // keeps AccentBrush from the pointer-over style.
            var pressed = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":pressed") };
            pressed.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, StaticResource(serviceProvider, "ControlHoverBrush")));
            theme.Children.Add(pressed);
            return theme;
        }

        /// <summary>
        /// Tab headers of the Tools view: muted text, accent when selected.
        /// </summary>
        public static object BuildToolsSegmentTabItemTheme(IServiceProvider serviceProvider)
        {
            var theme = new ControlTheme { TargetType = typeof(TabItem) };
            // The literal is a double because the setter stores its value as object and FontSize
            // is a double property.
            theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 13d));
            theme.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, FontWeight.SemiBold));
            theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, StaticResource(serviceProvider, "TextMutedBrush")));
            var selected = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":selected") };
            selected.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, StaticResource(serviceProvider, "AccentBrush")));
            theme.Children.Add(selected);
            return theme;
        }
    }
}

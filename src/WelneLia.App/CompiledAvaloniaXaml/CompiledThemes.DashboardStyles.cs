using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml;

public partial class CompiledThemes
{
    /// <summary>
    /// Appends styles to the given collection in call order. Where two appended styles set the same
    /// property on the same element, the one added later wins. Several pairs below rely on this, so
    /// reorder calls with care.
    /// </summary>
    public static void PopulateDashboardStyles(IServiceProvider serviceProvider, Styles styles)
    {
        // Resolves each key once, while the styles are being built. A resource changed afterwards
        // does not reach setters that already hold the value.
        object? Resource(string key) => FindResource(serviceProvider, styles, key);

        // Alpha 0x00 makes the brush fully transparent. Unlike a null background, it still lets a
        // Border take pointer input over its whole area. Each call creates a new brush.
        static IBrush Transparent() => new ImmutableSolidColorBrush(0x00FFFFFFu);

        // Every call adds one Style, so the order of the Add calls below is the precedence order.
        void Add(Selector selector, params SetterBase[] setters)
        {
            var style = new Style { Selector = selector };
            foreach (var setter in setters)
            {
                style.Add(setter);
            }
            styles.Add(style);
        }

        // A 1px bottom border only, drawn as a separator line. There are 14 below the content and
        // then 16 of margin before the next element.
        Add(Classed(typeof(Border), "dashboardHeader"),
            new Setter(Border.BackgroundProperty, Transparent()),
            new Setter(Border.BorderBrushProperty, Resource("SeparatorBrush")),
            new Setter(Border.BorderThicknessProperty, new Thickness(0, 0, 0, 1)),
            new Setter(Decorator.PaddingProperty, new Thickness(0, 0, 0, 14)),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 16)));

        Add(Classed(typeof(Border), "dashboardSummaryBar"),
            new Setter(Border.BackgroundProperty, Transparent()),
            new Setter(Border.BorderThicknessProperty, new Thickness(0)),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 14)));

        Add(Classed(typeof(Border), "dashboardMainPane"),
            new Setter(Border.BackgroundProperty, Transparent()),
            new Setter(Border.BorderThicknessProperty, new Thickness(0)),
            new Setter(Decorator.PaddingProperty, new Thickness(0, 4, 8, 0)));

        Add(Classed(typeof(Border), "segmentTabHost"),
            new Setter(Border.BackgroundProperty, Transparent()),
            new Setter(Border.BorderBrushProperty, Resource("SeparatorBrush")),
            new Setter(Border.BorderThicknessProperty, new Thickness(0, 0, 0, 1)),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 12)));

        Add(Classed(typeof(Border), "alertsPanel"),
            new Setter(Border.BackgroundProperty, Resource("AlertsPanelBrush")),
            new Setter(Border.BorderBrushProperty, Resource("AccentBrush")),
            new Setter(Border.BorderThicknessProperty, new Thickness(2, 0, 0, 0)),
            new Setter(Decorator.PaddingProperty, new Thickness(14, 8, 0, 0)),
            new Setter(Layoutable.MarginProperty, new Thickness(16, 0, 0, 0)));

        Add(Classed(typeof(Border), "statusBarStrip"),
            new Setter(Border.BackgroundProperty, Resource("SurfaceAltBrush")),
            new Setter(Border.BorderBrushProperty, Resource("ControlBorderBrush")),
            new Setter(Border.BorderThicknessProperty, new Thickness(1, 0, 0, 0)),
            new Setter(Decorator.PaddingProperty, new Thickness(14, 8, 14, 8)),
            new Setter(Layoutable.MarginProperty, new Thickness(6, 8, 6, 0)));

        Add(Classed(typeof(Border), "brandMark"),
            new Setter(Layoutable.WidthProperty, 28d),
            new Setter(Layoutable.HeightProperty, 28d),
            new Setter(Border.CornerRadiusProperty, new CornerRadius(2)),
            new Setter(Border.BackgroundProperty, Transparent()),
            new Setter(Border.BorderBrushProperty, Resource("AccentBrush")),
            new Setter(Border.BorderThicknessProperty, new Thickness(1)),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 10, 0)));

        // The base card sets no border thickness. The active style below adds a 2px bottom border,
        // so toggling "active" makes the card 2px taller.
        Add(Classed(typeof(Border), "summaryCard"),
            new Setter(Border.BackgroundProperty, Transparent()),
            new Setter(Decorator.PaddingProperty, new Thickness(0, 0, 16, 0)),
            new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
            new Setter(Border.CornerRadiusProperty, new CornerRadius(3)));

        Add(Selectors.Class(Classed(typeof(Border), "summaryCard"), "active"),
            new Setter(Border.BorderBrushProperty, Resource("AccentBrush")),
            new Setter(Border.BorderThicknessProperty, new Thickness(0, 0, 0, 2)));

        // Width and MinWidth are equal, and Height and MinHeight are equal, which fixes each tile
        // at 150x114. With the margin of 3 on every side, each tile takes 156x120 in its panel.
        Add(Classed(typeof(Border), "sensorTile"),
            new Setter(Border.BackgroundProperty, Resource("SensorTileBrush")),
            new Setter(Border.BorderBrushProperty, Transparent()),
            new Setter(Border.BorderThicknessProperty, new Thickness(0)),
            new Setter(Border.CornerRadiusProperty, new CornerRadius(3)),
            new Setter(Layoutable.WidthProperty, 150d),
            new Setter(Layoutable.HeightProperty, 114d),
            new Setter(Layoutable.MinWidthProperty, 150d),
            new Setter(Layoutable.MinHeightProperty, 114d),
            new Setter(Layoutable.MarginProperty, new Thickness(3)),
            new Setter(Decorator.PaddingProperty, new Thickness(6)),
            new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));

        Add(Selectors.Class(Classed(typeof(Border), "sensorTile"), ":pointerover"),
            new Setter(Border.BackgroundProperty, Resource("SensorTileHoverBrush")),
            new Setter(Border.BoxShadowProperty, BoxShadows.Parse("0 0 10 0 #66FFE066")));

        // The left border is 3 against 1 elsewhere, which gives the card a thicker stripe on its
        // left edge in the same brush.
        Add(Classed(typeof(Border), "alertSidebarCard"),
            new Setter(Border.BackgroundProperty, Resource("SurfaceElevatedBrush")),
            new Setter(Decorator.PaddingProperty, new Thickness(12, 10, 12, 10)),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 6)),
            new Setter(Border.BorderThicknessProperty, new Thickness(3, 1, 1, 1)),
            new Setter(Border.BorderBrushProperty, Resource("ControlBorderBrush")),
            new Setter(Border.CornerRadiusProperty, new CornerRadius(3)),
            new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));

        Add(Selectors.Class(Classed(typeof(Border), "alertSidebarCard"), ":pointerover"),
            new Setter(Border.BackgroundProperty, Resource("ControlHoverBrush")),
            new Setter(Border.BoxShadowProperty, BoxShadows.Parse("0 0 12 0 #80FFE066")));

        Add(Classed(typeof(TextBlock), "headerBrandTitle"),
            new Setter(TextBlock.FontSizeProperty, 18d),
            new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
            new Setter(TextBlock.ForegroundProperty, Resource("TextBrush")));

        Add(Classed(typeof(TextBlock), "headerBrandSubtitle"),
            new Setter(TextBlock.FontSizeProperty, 13d),
            new Setter(TextBlock.ForegroundProperty, Resource("TextSubtleBrush")));

        Add(Classed(typeof(TextBlock), "summaryMetricLabel"),
            new Setter(TextBlock.FontSizeProperty, 13d),
            new Setter(TextBlock.ForegroundProperty, Resource("TextMutedBrush")),
            new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));

        Add(Classed(typeof(TextBlock), "summaryMetricValue"),
            new Setter(TextBlock.FontSizeProperty, 18d),
            new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
            new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
            new Setter(TextBlock.ForegroundProperty, Resource("TextBrush")));

        // The style supplies the separator text itself, so the TextBlock needs no Text of its own.
        // A Text set directly on the element would take precedence over this setter.
        Add(Classed(typeof(TextBlock), "summaryFilterSeparator"),
            new Setter(TextBlock.TextProperty, "·"),
            new Setter(TextBlock.FontSizeProperty, 13d),
            new Setter(TextBlock.ForegroundProperty, Resource("TextSubtleBrush")),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 12, 0)),
            new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));

        Add(Classed(typeof(TextBlock), "liveMetricValue"),
            new Setter(TextBlock.FontSizeProperty, 18d),
            new Setter(TextBlock.FontWeightProperty, FontWeight.Bold),
            new Setter(TextBlock.ForegroundProperty, Resource("TextBrush")));

        Add(Classed(typeof(TextBlock), "alertsPanelTitle"),
            new Setter(TextBlock.FontSizeProperty, 15d),
            new Setter(TextBlock.FontWeightProperty, FontWeight.Bold),
            new Setter(TextBlock.ForegroundProperty, Resource("TextBrush")),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 4, 0, 10)));

        Add(Classed(typeof(TextBlock), "footerStatusText"),
            new Setter(TextBlock.FontSizeProperty, 13d),
            new Setter(TextBlock.ForegroundProperty, Resource("TextMutedBrush")),
            new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 16, 0)));

        Add(Classed(typeof(TextBlock), "footerMonitoringLabel"),
            new Setter(TextBlock.FontSizeProperty, 13d),
            new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
            new Setter(TextBlock.ForegroundProperty, Resource("TextBrush")),
            new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));

        // Swaps the whole control theme for the NeonFilterChipButton resource. The setters that
        // follow then adjust values on top of that theme.
        Add(Classed(typeof(Button), "ghostButton"),
            new Setter(StyledElement.ThemeProperty, Resource("NeonFilterChipButton")),
            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 6, 12, 6)),
            new Setter(Layoutable.MinHeightProperty, 34d),
            new Setter(TemplatedControl.FontSizeProperty, 13d));

        Add(Classed(typeof(Button), "summaryFilterButton"),
            new Setter(StyledElement.ThemeProperty, Resource("NeonFilterChipButton")),
            new Setter(TemplatedControl.PaddingProperty, new Thickness(2, 0, 2, 0)),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 12, 0)));

        Add(Classed(typeof(Button), "footerMonitoringToggle"),
            new Setter(StyledElement.ThemeProperty, Resource("NeonFilterChipButton")),
            new Setter(TemplatedControl.PaddingProperty, new Thickness(8, 5, 8, 5)));

        Add(Classed(typeof(RadioButton), "segmentTab"),
            new Setter(TemplatedControl.BackgroundProperty, Transparent()),
            new Setter(TemplatedControl.BorderBrushProperty, Transparent()),
            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 2)),
            new Setter(TemplatedControl.ForegroundProperty, Resource("TextMutedBrush")),
            new Setter(TemplatedControl.PaddingProperty, new Thickness(12, 7, 12, 7)),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 2, 0)),
            new Setter(TemplatedControl.FontSizeProperty, 13d),
            new Setter(TemplatedControl.FontWeightProperty, FontWeight.SemiBold),
            new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));

        Add(Selectors.Class(Classed(typeof(RadioButton), "segmentTab"), ":checked"),
            new Setter(TemplatedControl.ForegroundProperty, Resource("TextBrush")),
            new Setter(TemplatedControl.BorderBrushProperty, Resource("AccentBrush")));

        Add(Selectors.Class(Classed(typeof(RadioButton), "segmentTab"), ":pointerover"),
            new Setter(TemplatedControl.ForegroundProperty, Resource("TextBrush")),
            new Setter(TemplatedControl.BackgroundProperty, Resource("HighlightBrush")));

        Add(Classed(typeof(Ellipse), "statusDot"),
            new Setter(Layoutable.WidthProperty, 8d),
            new Setter(Layoutable.HeightProperty, 8d),
            new Setter(Shape.FillProperty, Resource("CriticalBrush")),
            new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 8, 0)));

        // Added after the base statusDot style, so a dot anywhere inside a Panel with the
        // monitoringLive class shows LiveBrush instead of CriticalBrush.
        Add(Selectors.Class(Selectors.OfType(Selectors.Descendant(Classed(typeof(Panel), "monitoringLive")), typeof(Ellipse)), "statusDot"),
            new Setter(Shape.FillProperty, Resource("LiveBrush")));

        // The right padding of 36, against 10 on the left, reserves space at the right end of the
        // text. The 22-wide searchClearButton fits inside it with 14 to spare.
        Add(Classed(typeof(TextBox), "searchTextBox"),
            new Setter(TemplatedControl.BackgroundProperty, Transparent()),
            new Setter(TemplatedControl.ForegroundProperty, Resource("TextBrush")),
            new Setter(TemplatedControl.BorderBrushProperty, Resource("ControlBorderBrush")),
            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8)),
            new Setter(Layoutable.MinHeightProperty, 34d),
            new Setter(TemplatedControl.PaddingProperty, new Thickness(10, 0, 36, 0)),
            new Setter(TemplatedControl.FontSizeProperty, 13d),
            new Setter(TextBox.VerticalContentAlignmentProperty, VerticalAlignment.Center));

        Add(Selectors.Class(Classed(typeof(TextBox), "searchTextBox"), ":pointerover"),
            new Setter(TemplatedControl.BorderBrushProperty, Resource("ControlFocusBrush")));

        // Comes after the hover style, so a focused search box under the pointer shows AccentBrush
        // rather than ControlFocusBrush.
        Add(Selectors.Class(Classed(typeof(TextBox), "searchTextBox"), ":focus"),
            new Setter(TemplatedControl.BorderBrushProperty, Resource("AccentBrush")),
            new Setter(TemplatedControl.BackgroundProperty, Resource("SurfaceElevatedBrush")));

        // A corner radius of 11 is half the 22 width and height, which makes the button round.
        Add(Classed(typeof(Button), "searchClearButton"),
            new Setter(StyledElement.ThemeProperty, Resource("NeonFilterChipButton")),
            new Setter(Layoutable.WidthProperty, 22d),
            new Setter(Layoutable.HeightProperty, 22d),
            new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(11)),
            new Setter(TemplatedControl.BackgroundProperty, Resource("SurfaceElevatedBrush")),
            new Setter(TemplatedControl.BorderBrushProperty, Resource("ControlBorderBrush")),
            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
            new Setter(TemplatedControl.FontSizeProperty, 12d));

        Add(Selectors.Class(Classed(typeof(Button), "searchClearButton"), ":pointerover"),
            new Setter(TemplatedControl.ForegroundProperty, Resource("NeonAccentBrightBrush")));

        Add(Classed(typeof(ComboBox), "darkComboBox"),
            new Setter(StyledElement.ThemeProperty, Resource("DarkComboBox")));

        // Black at alpha 0x33 (51/255, about 20%) darkens whatever lies behind the track rather
        // than covering it.
        Add(Classed(typeof(ProgressBar), "dashboardProgress"),
            new Setter(TemplatedControl.ForegroundProperty, Resource("AccentBrush")),
            new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x33000000u)),
            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(1)));

        Add(Classed(typeof(Border), "searchEmptyState"),
            new Setter(Border.BackgroundProperty, Resource("SurfaceElevatedBrush")),
            new Setter(Border.BorderBrushProperty, Resource("CardBorderBrush")),
            new Setter(Border.BorderThicknessProperty, new Thickness(1)),
            new Setter(Border.CornerRadiusProperty, new CornerRadius(8)),
            new Setter(Decorator.PaddingProperty, new Thickness(24, 20, 24, 20)),
            new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));

        // The 1px border is always present, but transparent when the frame is not active.
        // Switching to active changes only the colour, so the border keeps its size. The padding
        // does change, from 0 to 6,4,6,2.
        Add(Classed(typeof(Border), "favoritesFrame"),
            new Setter(Border.CornerRadiusProperty, new CornerRadius(10)),
            new Setter(Border.BorderThicknessProperty, new Thickness(1)),
            new Setter(Border.BorderBrushProperty, Transparent()),
            new Setter(Border.BackgroundProperty, Transparent()),
            new Setter(Decorator.PaddingProperty, new Thickness(0)),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 2)));

        Add(Selectors.Class(Classed(typeof(Border), "favoritesFrame"), "active"),
            new Setter(Border.BackgroundProperty, Resource("FavoritesGroupBackgroundBrush")),
            new Setter(Border.BorderBrushProperty, Resource("FavoritesGroupBorderBrush")),
            new Setter(Decorator.PaddingProperty, new Thickness(6, 4, 6, 2)));

        Add(Classed(typeof(Border), "groupHeader"),
            new Setter(Border.BackgroundProperty, Resource("GroupHeaderBrush")),
            new Setter(Border.BorderBrushProperty, Resource("GroupHeaderBorderBrush")),
            new Setter(Border.BorderThicknessProperty, new Thickness(0, 0, 0, 1)),
            new Setter(Decorator.PaddingProperty, new Thickness(0, 10, 0, 8)),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 14, 0, 6)));

        Add(Selectors.Class(Classed(typeof(Border), "groupHeader"), ":pointerover"),
            new Setter(Border.BackgroundProperty, Resource("GroupHeaderHoverBrush")));

        Add(Classed(typeof(TextBlock), "groupHeaderTitle"),
            new Setter(TextBlock.FontSizeProperty, 13d),
            new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
            new Setter(TextBlock.ForegroundProperty, Resource("GroupHeaderForegroundBrush")));

        Add(Classed(typeof(TextBlock), "groupHeaderCount"),
            new Setter(TextBlock.FontSizeProperty, 11d),
            new Setter(TextBlock.ForegroundProperty, Resource("TextMutedBrush")),
            new Setter(Layoutable.MarginProperty, new Thickness(8, 0, 0, 0)));

        Add(Classed(typeof(Expander), "groupExpander"),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 2)));

        Add(Classed(typeof(Avalonia.Controls.Shapes.Path), "segmentTabIcon"),
            new Setter(Layoutable.WidthProperty, 14d),
            new Setter(Layoutable.HeightProperty, 14d),
            new Setter(Shape.StretchProperty, Stretch.Uniform),
            new Setter(Shape.FillProperty, Resource("TextMutedBrush")),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 8, 0)),
            new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));

        // Inside a checked segment tab, the icon takes AccentBrush over the base TextMutedBrush.
        Add(Selectors.Class(Selectors.OfType(Selectors.Descendant(Selectors.Class(Classed(typeof(RadioButton), "segmentTab"), ":checked")), typeof(Avalonia.Controls.Shapes.Path)), "segmentTabIcon"),
            new Setter(Shape.FillProperty, Resource("AccentBrush")));

        // Added after the checked rule, so hovering a checked tab shows NeonAccentBrightBrush on
        // its icon.
        Add(Selectors.Class(Selectors.OfType(Selectors.Descendant(Selectors.Class(Classed(typeof(RadioButton), "segmentTab"), ":pointerover")), typeof(Avalonia.Controls.Shapes.Path)), "segmentTabIcon"),
            new Setter(Shape.FillProperty, Resource("NeonAccentBrightBrush")));

        Add(Selectors.Class(Selectors.OfType(Selectors.Descendant(Classed(typeof(Button), "ghostButton")), typeof(Avalonia.Controls.Shapes.Path)), "segmentTabIcon"),
            new Setter(Shape.FillProperty, Resource("AccentBrush")));

        Add(Classed(typeof(Avalonia.Controls.Shapes.Path), "footerIcon"),
            new Setter(Layoutable.WidthProperty, 14d),
            new Setter(Layoutable.HeightProperty, 14d),
            new Setter(Shape.StretchProperty, Stretch.Uniform),
            new Setter(Shape.FillProperty, Resource("AccentBrush")),
            new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 8, 0)),
            new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));

        Add(Classed(typeof(TabControl), "toolsSegmentTabs"),
            new Setter(ItemsControl.ItemContainerThemeProperty, Resource("ToolsSegmentTabItem")),
            new Setter(TemplatedControl.BackgroundProperty, Transparent()),
            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
            new Setter(TemplatedControl.PaddingProperty, new Thickness(0)));

        // The Child selector matches only TabItems that are direct children of the TabControl, not
        // TabItems nested deeper.
        Add(Selectors.OfType(Selectors.Child(Classed(typeof(TabControl), "toolsSegmentTabs")), typeof(TabItem)),
            new Setter(TemplatedControl.ForegroundProperty, Resource("TextMutedBrush")));

        // Applies to every ScrollBar in scope, not only dashboard ones. With auto-hide turned off,
        // the bars stay at their full 10px width or height.
        Add(Selectors.OfType(null, typeof(ScrollBar)),
            new Setter(TemplatedControl.BackgroundProperty, Resource("ScrollBarTrackBrush")),
            new Setter(ScrollBar.AllowAutoHideProperty, false));

        Add(Selectors.Class(Selectors.OfType(null, typeof(ScrollBar)), ":vertical"),
            new Setter(Layoutable.WidthProperty, 10d),
            new Setter(Layoutable.MinWidthProperty, 10d));

        Add(Selectors.Class(Selectors.OfType(null, typeof(ScrollBar)), ":horizontal"),
            new Setter(Layoutable.HeightProperty, 10d),
            new Setter(Layoutable.MinHeightProperty, 10d));

        // The Template selector reaches the Thumb inside each ScrollBar's template. In a 10px bar
        // with a margin of 2 on each side, the thumb is 10 − 2 − 2 = 6px across.
        Add(Selectors.OfType(Selectors.Template(Selectors.OfType(null, typeof(ScrollBar))), typeof(Thumb)),
            new Setter(TemplatedControl.BackgroundProperty, Resource("ScrollBarThumbBrush")),
            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(5)),
            new Setter(Layoutable.MarginProperty, new Thickness(2)));

        Add(Selectors.Class(Selectors.OfType(Selectors.Template(Selectors.OfType(null, typeof(ScrollBar))), typeof(Thumb)), ":pointerover"),
            new Setter(TemplatedControl.BackgroundProperty, Resource("ScrollBarThumbHoverBrush")));

        Add(Selectors.OfType(null, typeof(ScrollViewer)),
            new Setter(TemplatedControl.BackgroundProperty, Transparent()));

        // Applies to every CheckBox without a class check, unlike darkComboBox and darkTextBox,
        // which need their class to take the dark theme.
        Add(Selectors.OfType(null, typeof(CheckBox)),
            new Setter(StyledElement.ThemeProperty, Resource("DarkCheckBox")));

        Add(Classed(typeof(TextBox), "darkTextBox"),
            new Setter(StyledElement.ThemeProperty, Resource("DarkTextBox")));

        Add(Selectors.OfType(null, typeof(Slider)),
            new Setter(TemplatedControl.ForegroundProperty, Resource("AccentBrush")),
            new Setter(Layoutable.MinHeightProperty, 24d));

        Add(Selectors.OfType(null, typeof(NumericUpDown)),
            new Setter(Layoutable.MinHeightProperty, 34d),
            new Setter(TemplatedControl.FontSizeProperty, 13d),
            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8)),
            new Setter(TemplatedControl.BackgroundProperty, Resource("SurfaceBrush")),
            new Setter(TemplatedControl.BorderBrushProperty, Resource("ControlBorderBrush")),
            new Setter(TemplatedControl.ForegroundProperty, Resource("TextBrush")));

        Add(Selectors.Class(Selectors.OfType(null, typeof(NumericUpDown)), ":pointerover"),
            new Setter(TemplatedControl.BorderBrushProperty, Resource("ControlFocusBrush")));

        Add(Selectors.Class(Selectors.OfType(null, typeof(NumericUpDown)), ":focus"),
            new Setter(TemplatedControl.BorderBrushProperty, Resource("AccentBrush")));
    }

    /// <summary>
    /// Builds the selector for the given type with the given style class, for example Border with
    /// the class "sensorTile".
    /// </summary>
    private static Selector Classed(Type type, string styleClass)
    {
        return Selectors.Class(Selectors.OfType(null, type), styleClass);
    }

    /// <summary>
    /// Looks in the given styles first and falls back to the service provider only when the key is
    /// not found there. Both paths resolve the value once, at the time of the call.
    /// </summary>
    private static object? FindResource(IServiceProvider serviceProvider, Styles styles, string key)
    {
        if (styles.TryGetResource(key, null, out var value))
        {
            return value;
        }
        return new StaticResourceExtension(key).ProvideValue(serviceProvider);
    }
}

/*
 * Builds the secondary-window text, card, sidebar, navigation-list and button styles and adds them
 * to a Styles collection supplied by the caller. PopulateSecondaryWindowStyles creates each Style
 * through ClassStyle or a hand-built selector, fills it with Setters, and appends it in turn.
 * Brushes and control themes come from StaticResourceValue, which resolves each key through the
 * given service provider at the moment of the call. NavListSelector and NavItemPresenterSelector
 * rebuild the settingsNavList selector chain so the item rules apply only inside that list. The
 * provider must already reach every referenced key, because the lookups happen while the styles
 * are being built.
 */
namespace CompiledAvaloniaXaml
{
    using System;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Presenters;
    using Avalonia.Controls.Primitives;
    using Avalonia.Layout;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Media;
    using Avalonia.Media.Immutable;
    using Avalonia.Styling;

    public partial class CompiledThemes
    {
        /// <summary>
        /// Populates the styles of /Themes/SecondaryWindowStyles.axaml.
        /// </summary>
        public static void PopulateSecondaryWindowStyles(IServiceProvider serviceProvider, Styles styles)
        {
            // Each block follows the same order: create the selector, add setters, then append to
            // styles. A style that is never appended has no effect even though its setters were
            // built.
            Style pageTitle = ClassStyle(typeof(TextBlock), "pageTitle");
            pageTitle.Add(new Setter(TextBlock.FontSizeProperty, 22.0));
            pageTitle.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.Bold));
            // The brush is looked up once, here, and the setter keeps that value. Replacing the
            // TextBrush resource later does not restyle titles that this style has already styled.
            pageTitle.Add(new Setter(TextBlock.ForegroundProperty, StaticResourceValue(serviceProvider, "TextBrush")));
            styles.Add(pageTitle);

            Style pageSubtitle = ClassStyle(typeof(TextBlock), "pageSubtitle");
            pageSubtitle.Add(new Setter(TextBlock.FontSizeProperty, 13.0));
            pageSubtitle.Add(new Setter(TextBlock.ForegroundProperty, StaticResourceValue(serviceProvider, "TextMutedBrush")));
            // Wrapping is set only on the muted text classes (pageSubtitle and sectionLead), so
            // the title and label styles keep TextBlock's default wrapping.
            pageSubtitle.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));
            styles.Add(pageSubtitle);

            Style sectionTitle = ClassStyle(typeof(TextBlock), "sectionTitle");
            sectionTitle.Add(new Setter(TextBlock.FontSizeProperty, 14.0));
            sectionTitle.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
            sectionTitle.Add(new Setter(TextBlock.ForegroundProperty, StaticResourceValue(serviceProvider, "TextBrush")));
            styles.Add(sectionTitle);

            Style sectionLead = ClassStyle(typeof(TextBlock), "sectionLead");
            sectionLead.Add(new Setter(TextBlock.FontSizeProperty, 12.0));
            sectionLead.Add(new Setter(TextBlock.ForegroundProperty, StaticResourceValue(serviceProvider, "TextMutedBrush")));
            sectionLead.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));
            styles.Add(sectionLead);

            Style fieldLabel = ClassStyle(typeof(TextBlock), "fieldLabel");
            fieldLabel.Add(new Setter(TextBlock.FontSizeProperty, 11.0));
            fieldLabel.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
            fieldLabel.Add(new Setter(TextBlock.ForegroundProperty, StaticResourceValue(serviceProvider, "TextMutedBrush")));
            // LetterSpacing is in device-independent units, so 0.5 adds half a unit between
            // characters at any font size.
            fieldLabel.Add(new Setter(TextBlock.LetterSpacingProperty, 0.5));
            styles.Add(fieldLabel);

            // Borders take Padding from Decorator, the base type that owns the property, which is
            // why these card styles use Decorator.PaddingProperty rather than a Border member.
            Style settingsNavSidebar = ClassStyle(typeof(Border), "settingsNavSidebar");
            settingsNavSidebar.Add(new Setter(Border.BackgroundProperty, StaticResourceValue(serviceProvider, "SurfaceAltBrush")));
            settingsNavSidebar.Add(new Setter(Border.BorderBrushProperty, StaticResourceValue(serviceProvider, "CardBorderBrush")));
            settingsNavSidebar.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.0, 1.0, 1.0, 1.0)));
            settingsNavSidebar.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(8.0, 8.0, 8.0, 8.0)));
            settingsNavSidebar.Add(new Setter(Decorator.PaddingProperty, new Thickness(8.0, 8.0, 8.0, 8.0)));
            styles.Add(settingsNavSidebar);

            Style settingsNavList = ClassStyle(typeof(ListBox), "settingsNavList");
            // In the packed ARGB value the top byte is alpha, and here it is zero, so the list
            // paints a fully transparent background and the sidebar's SurfaceAltBrush behind it
            // shows through.
            settingsNavList.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            settingsNavList.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0.0, 0.0, 0.0, 0.0)));
            settingsNavList.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0.0, 0.0, 0.0, 0.0)));
            styles.Add(settingsNavList);

            // Descendant matches a ListBoxItem at any depth below a ListBox with the
            // settingsNavList class, not only its direct children. ListBoxes without that class
            // keep their normal item layout.
            Style settingsNavItem = new Style
            {
                Selector = Selectors.OfType(Selectors.Descendant(NavListSelector()), typeof(ListBoxItem))
            };
            // Thickness takes left, top, right and bottom, so (12, 10, 12, 10) gives 12 units of
            // inner space on each side and 10 above and below.
            settingsNavItem.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(12.0, 10.0, 12.0, 10.0)));
            // Only the bottom margin is set, so adjacent navigation items are 4 units apart and no
            // extra space sits above the first one.
            settingsNavItem.Add(new Setter(Layoutable.MarginProperty, new Thickness(0.0, 0.0, 0.0, 4.0)));
            settingsNavItem.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8.0, 8.0, 8.0, 8.0)));
            settingsNavItem.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
            styles.Add(settingsNavItem);

            // The setter goes to the ContentPresenter inside each selected item's control template
            // rather than to the ListBoxItem. The background is drawn on that inner element and
            // respects the item's corner radius only if the template uses it.
            Style settingsNavItemSelected = new Style
            {
                Selector = NavItemPresenterSelector(":selected")
            };
            settingsNavItemSelected.Add(new Setter(ContentPresenter.BackgroundProperty, StaticResourceValue(serviceProvider, "SurfaceBrush")));
            styles.Add(settingsNavItemSelected);

            // This style is added after the selected style. When an item is both selected and
            // under the pointer, both set the presenter background, and the later-added style in
            // the collection takes precedence.
            Style settingsNavItemPointerOver = new Style
            {
                Selector = NavItemPresenterSelector(":pointerover")
            };
            settingsNavItemPointerOver.Add(new Setter(ContentPresenter.BackgroundProperty, StaticResourceValue(serviceProvider, "HighlightBrush")));
            // The shadow string is parsed when the style is built. The zero x and y offsets and
            // zero spread with a 12-unit blur give a glow spread evenly around the item rather
            // than a shadow offset to one side.
            settingsNavItemPointerOver.Add(new Setter(ContentPresenter.BoxShadowProperty, BoxShadows.Parse("0 0 12 0 #80FFE066")));
            styles.Add(settingsNavItemPointerOver);

            // settingsCard and contentCard share background, border, radius and padding values.
            // Only settingsCard adds a 12-unit bottom margin, so stacked settings cards are spaced
            // while content cards are not.
            Style settingsCard = ClassStyle(typeof(Border), "settingsCard");
            settingsCard.Add(new Setter(Border.BackgroundProperty, StaticResourceValue(serviceProvider, "SurfaceBrush")));
            settingsCard.Add(new Setter(Border.BorderBrushProperty, StaticResourceValue(serviceProvider, "CardBorderBrush")));
            settingsCard.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.0, 1.0, 1.0, 1.0)));
            settingsCard.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(8.0, 8.0, 8.0, 8.0)));
            settingsCard.Add(new Setter(Decorator.PaddingProperty, new Thickness(14.0, 14.0, 14.0, 14.0)));
            settingsCard.Add(new Setter(Layoutable.MarginProperty, new Thickness(0.0, 0.0, 0.0, 12.0)));
            styles.Add(settingsCard);

            // Each class style gets its own Setter objects, even when the values match another
            // card, so changing one card class here does not affect the others.
            Style contentCard = ClassStyle(typeof(Border), "contentCard");
            contentCard.Add(new Setter(Border.BackgroundProperty, StaticResourceValue(serviceProvider, "SurfaceBrush")));
            contentCard.Add(new Setter(Border.BorderBrushProperty, StaticResourceValue(serviceProvider, "CardBorderBrush")));
            contentCard.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.0, 1.0, 1.0, 1.0)));
            contentCard.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(8.0, 8.0, 8.0, 8.0)));
            contentCard.Add(new Setter(Decorator.PaddingProperty, new Thickness(14.0, 14.0, 14.0, 14.0)));
            styles.Add(contentCard);

            Style historyHeaderCard = ClassStyle(typeof(Border), "historyHeaderCard");
            historyHeaderCard.Add(new Setter(Border.BackgroundProperty, StaticResourceValue(serviceProvider, "SurfaceBrush")));
            historyHeaderCard.Add(new Setter(Border.BorderBrushProperty, StaticResourceValue(serviceProvider, "CardBorderBrush")));
            historyHeaderCard.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.0, 1.0, 1.0, 1.0)));
            historyHeaderCard.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(8.0, 8.0, 8.0, 8.0)));
            historyHeaderCard.Add(new Setter(Decorator.PaddingProperty, new Thickness(16.0, 16.0, 16.0, 16.0)));
            historyHeaderCard.Add(new Setter(Layoutable.MarginProperty, new Thickness(0.0, 0.0, 0.0, 12.0)));
            styles.Add(historyHeaderCard);

            // The right margin of 10 separates stat cards placed side by side. The last card in a
            // row still carries it.
            Style historyStatCard = ClassStyle(typeof(Border), "historyStatCard");
            historyStatCard.Add(new Setter(Border.BackgroundProperty, StaticResourceValue(serviceProvider, "SurfaceAltBrush")));
            historyStatCard.Add(new Setter(Border.BorderBrushProperty, StaticResourceValue(serviceProvider, "CardBorderBrush")));
            historyStatCard.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.0, 1.0, 1.0, 1.0)));
            historyStatCard.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(8.0, 8.0, 8.0, 8.0)));
            historyStatCard.Add(new Setter(Decorator.PaddingProperty, new Thickness(12.0, 10.0, 12.0, 10.0)));
            // MinWidth of 140 keeps stat cards aligned when their labels or values are short.
            // Longer content can still make a card wider.
            historyStatCard.Add(new Setter(Layoutable.MinWidthProperty, 140.0));
            historyStatCard.Add(new Setter(Layoutable.MarginProperty, new Thickness(0.0, 0.0, 10.0, 0.0)));
            styles.Add(historyStatCard);

            Style historyStatLabel = ClassStyle(typeof(TextBlock), "historyStatLabel");
            historyStatLabel.Add(new Setter(TextBlock.FontSizeProperty, 11.0));
            historyStatLabel.Add(new Setter(TextBlock.ForegroundProperty, StaticResourceValue(serviceProvider, "TextMutedBrush")));
            historyStatLabel.Add(new Setter(Layoutable.MarginProperty, new Thickness(0.0, 0.0, 0.0, 4.0)));
            styles.Add(historyStatLabel);

            Style historyStatValue = ClassStyle(typeof(TextBlock), "historyStatValue");
            historyStatValue.Add(new Setter(TextBlock.FontSizeProperty, 20.0));
            historyStatValue.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold));
            historyStatValue.Add(new Setter(TextBlock.ForegroundProperty, StaticResourceValue(serviceProvider, "TextBrush")));
            styles.Add(historyStatValue);

            Style historyChartCard = ClassStyle(typeof(Border), "historyChartCard");
            historyChartCard.Add(new Setter(Border.BackgroundProperty, StaticResourceValue(serviceProvider, "SurfaceBrush")));
            historyChartCard.Add(new Setter(Border.BorderBrushProperty, StaticResourceValue(serviceProvider, "CardBorderBrush")));
            historyChartCard.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.0, 1.0, 1.0, 1.0)));
            historyChartCard.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(8.0, 8.0, 8.0, 8.0)));
            historyChartCard.Add(new Setter(Decorator.PaddingProperty, new Thickness(14.0, 14.0, 14.0, 14.0)));
            historyChartCard.Add(new Setter(Layoutable.MarginProperty, new Thickness(0.0, 0.0, 0.0, 12.0)));
            styles.Add(historyChartCard);

            Style sqlSidebar = ClassStyle(typeof(Border), "sqlSidebar");
            sqlSidebar.Add(new Setter(Border.BackgroundProperty, StaticResourceValue(serviceProvider, "SurfaceAltBrush")));
            sqlSidebar.Add(new Setter(Border.BorderBrushProperty, StaticResourceValue(serviceProvider, "CardBorderBrush")));
            sqlSidebar.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.0, 1.0, 1.0, 1.0)));
            sqlSidebar.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(8.0, 8.0, 8.0, 8.0)));
            sqlSidebar.Add(new Setter(Decorator.PaddingProperty, new Thickness(12.0, 12.0, 12.0, 12.0)));
            sqlSidebar.Add(new Setter(Layoutable.MarginProperty, new Thickness(0.0, 0.0, 8.0, 0.0)));
            styles.Add(sqlSidebar);

            Style secondaryFooter = ClassStyle(typeof(Border), "secondaryFooter");
            secondaryFooter.Add(new Setter(Border.BackgroundProperty, StaticResourceValue(serviceProvider, "SurfaceBrush")));
            secondaryFooter.Add(new Setter(Border.BorderBrushProperty, StaticResourceValue(serviceProvider, "CardBorderBrush")));
            // Only the top edge has a 1-unit border, drawing a single divider line between the
            // footer and the content above it.
            secondaryFooter.Add(new Setter(Border.BorderThicknessProperty, new Thickness(0.0, 1.0, 0.0, 0.0)));
            secondaryFooter.Add(new Setter(Decorator.PaddingProperty, new Thickness(12.0, 10.0, 12.0, 10.0)));
            secondaryFooter.Add(new Setter(Layoutable.MarginProperty, new Thickness(0.0, 12.0, 0.0, 0.0)));
            styles.Add(secondaryFooter);

            // Setting Theme replaces the button's whole control theme with the one stored under
            // this key. The resource is expected to be a ControlTheme that targets Button.
            Style secondaryAccentButton = ClassStyle(typeof(Button), "secondaryAccentButton");
            secondaryAccentButton.Add(new Setter(StyledElement.ThemeProperty, StaticResourceValue(serviceProvider, "SpPrimaryButton")));
            styles.Add(secondaryAccentButton);

            Style secondaryGhostButton = ClassStyle(typeof(Button), "secondaryGhostButton");
            // The padding, height and font size setters below sit in the same style as the theme
            // swap, so they override values from the NeonFilterChipButton theme for buttons that
            // carry this class.
            secondaryGhostButton.Add(new Setter(StyledElement.ThemeProperty, StaticResourceValue(serviceProvider, "NeonFilterChipButton")));
            secondaryGhostButton.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(12.0, 6.0, 12.0, 6.0)));
            secondaryGhostButton.Add(new Setter(Layoutable.MinHeightProperty, 34.0));
            secondaryGhostButton.Add(new Setter(TemplatedControl.FontSizeProperty, 13.0));
            styles.Add(secondaryGhostButton);
        }

        /// <summary>
        /// Creates an empty style whose selector matches a control of exactly controlType that also
        /// carries className. For example, (typeof(TextBlock), "pageTitle") is equivalent to the
        /// XAML selector TextBlock.pageTitle.
        /// </summary>
        private static Style ClassStyle(Type controlType, string className)
        {
            // A null previous selector makes the type test the start of the chain. OfType matches
            // the exact type only, so subclasses of controlType are not styled.
            return new Style
            {
                Selector = Selectors.Class(Selectors.OfType(null, controlType), className)
            };
        }

        /// <summary>
        /// Returns a new selector equal to ListBox.settingsNavList on each call. The class name
        /// must stay the same as the one given to the settingsNavList style, or the item rules stop
        /// matching.
        /// </summary>
        private static Selector NavListSelector()
        {
            return Selectors.Class(Selectors.OfType(null, typeof(ListBox)), "settingsNavList");
        }

        /// <summary>
        /// pseudoClass must include its leading colon, because Selectors.Class adds the text
        /// unchanged. For example, ":selected" yields ListBox.settingsNavList ListBoxItem:selected
        /// /template/ ContentPresenter.
        /// </summary>
        private static Selector NavItemPresenterSelector(string pseudoClass)
        {
            Selector item = Selectors.OfType(Selectors.Descendant(NavListSelector()), typeof(ListBoxItem));
            // Template moves matching from the item into its control template, and the final
            // OfType picks the ContentPresenter there. The pseudo-class is tested on the item
            // itself, before the template step.
            return Selectors.OfType(Selectors.Template(Selectors.Class(item, pseudoClass)), typeof(ContentPresenter));
        }

        /// <summary>
        /// Resolves key the same way a StaticResource markup reference would, using serviceProvider
        /// to find the resource dictionaries in scope.
        /// </summary>
        private static object StaticResourceValue(IServiceProvider serviceProvider, string key)
        {
            // The value is fetched immediately and returned as an untyped object. A key the
            // provider cannot find makes StaticResourceExtension throw, which stops
            // PopulateSecondaryWindowStyles partway through, with only the styles added so far in
            // the collection.
            return new StaticResourceExtension(key).ProvideValue(serviceProvider);
        }
    }
}

/*
 * Builds the Avalonia control themes for ComboBox and CheckBox in code, for the same purpose as
 * XAML ControlTheme resources. Each builder sets the base property values, then adds nested styles
 * for interaction states. Brushes are looked up once, by key, through the shared StaticResource
 * helper and the caller's service provider. The CheckBox theme also attaches a control template
 * and restyles its PART_Box border and PART_Mark path from the checkbox's state pseudo-classes.
 * Child styles are added in a deliberate order, because later ones win where several match.
 */
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Transformation;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml;

[EditorBrowsable(EditorBrowsableState.Never)]
public partial class CompiledThemes
{
    private partial class ThemeFactory
    {
        public static object BuildComboBoxTheme(IServiceProvider serviceProvider)
        {
            var theme = new ControlTheme { TargetType = typeof(ComboBox) };
            // MinHeight and Height are both 34, so the box keeps a fixed height instead of growing
            // to fit its content.
            theme.Setters.Add(new Setter(Layoutable.MinHeightProperty, 34d));
            theme.Setters.Add(new Setter(Layoutable.HeightProperty, 34d));
            theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8d, 8d, 8d, 8d)));
            theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 13d));
            theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, StaticResource(serviceProvider, "SurfaceBrush")));
            theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, StaticResource(serviceProvider, "ControlBorderBrush")));
            theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1d, 1d, 1d, 1d)));
            theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, StaticResource(serviceProvider, "TextBrush")));
            // The padding is asymmetric: 10 on the left before the text and 8 on the right.
            theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(10d, 0d, 8d, 0d)));
            theme.Setters.Add(new Setter(ComboBox.VerticalContentAlignmentProperty, VerticalAlignment.Center));

            // Nesting(null) stands for the ComboBox the theme is applied to, so this selector
            // matches that control while it has the :pointerover pseudo-class.
            var pointerOver = new Style
            {
                Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover")
            };
            pointerOver.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, StaticResource(serviceProvider, "ControlFocusBrush")));
            theme.Children.Add(pointerOver);

            // Focus is added after pointer-over. When a focused box is also hovered, the later
            // style wins, so the border shows AccentBrush rather than ControlFocusBrush.
            var focus = new Style
            {
                Selector = Selectors.Class(Selectors.Nesting(null), ":focus")
            };
            focus.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, StaticResource(serviceProvider, "AccentBrush")));
            focus.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, StaticResource(serviceProvider, "SurfaceElevatedBrush")));
            theme.Children.Add(focus);

            return theme;
        }

        public static object BuildCheckBoxTheme(IServiceProvider serviceProvider)
        {
            var theme = new ControlTheme { TargetType = typeof(CheckBox) };
            theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, StaticResource(serviceProvider, "TextBrush")));
            theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 13d));
            theme.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
            theme.Setters.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));

            // The deferred factory hands construction of the template's controls to
            // BuildCheckBoxTemplate with this service provider, instead of building them here.
            var template = new ControlTemplate
            {
                TargetType = typeof(CheckBox),
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(BuildCheckBoxTemplate, serviceProvider)
            };
            theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, template));

            // Template() steps from the checked CheckBox into its templated children. This
            // selector therefore targets only the Border named PART_Box, not the CheckBox itself.
            var checkedBox = new Style
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":checked")), typeof(Border)), "PART_Box")
            };
            checkedBox.Setters.Add(new Setter(Border.BackgroundProperty, StaticResource(serviceProvider, "CheckBoxCheckedBrush")));
            checkedBox.Setters.Add(new Setter(Border.BorderBrushProperty, StaticResource(serviceProvider, "NeonAccentBrightBrush")));
            checkedBox.Setters.Add(new Setter(Border.BoxShadowProperty, BoxShadows.Parse("0 0 6 0 #4DFFE066")));
            theme.Children.Add(checkedBox);

            var checkedMark = new Style
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":checked")), typeof(Path)), "PART_Mark")
            };
            // The mark is forced visible only while checked. In other states its visibility comes
            // from the template.
            checkedMark.Setters.Add(new Setter(Visual.IsVisibleProperty, true));
            theme.Children.Add(checkedMark);

            var pointerOverBox = new Style
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pointerover")), typeof(Border)), "PART_Box")
            };
            pointerOverBox.Setters.Add(new Setter(Border.BorderBrushProperty, StaticResource(serviceProvider, "CheckBoxBorderHoverBrush")));
            pointerOverBox.Setters.Add(new Setter(Border.BoxShadowProperty, BoxShadows.Parse("0 0 12 0 #BFFFE066")));
            // Hover lifts the box by 1px with a wider 12-unit shadow blur. The pressed style
            // further down moves it down by 1px instead.
            pointerOverBox.Setters.Add(new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("translateY(-1px)")));
            theme.Children.Add(pointerOverBox);

            // Matches pointer-over but not :checked. Without the :not, this style comes after the
            // checked style, so hovering a checked box would swap CheckBoxCheckedBrush for the
            // hover face brush.
            var pointerOverUncheckedBox = new Style
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Not(Selectors.Class(Selectors.Nesting(null), ":pointerover"), Selectors.Class(null, ":checked"))), typeof(Border)), "PART_Box")
            };
            pointerOverUncheckedBox.Setters.Add(new Setter(Border.BackgroundProperty, StaticResource(serviceProvider, "CheckBoxFaceHoverBrush")));
            theme.Children.Add(pointerOverUncheckedBox);

            // Pressed comes last. While the box is both hovered and pressed, its translate(+1px)
            // and 8-unit shadow override the hover values.
            var pressedBox = new Style
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pressed")), typeof(Border)), "PART_Box")
            };
            pressedBox.Setters.Add(new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("translateY(1px)")));
            pressedBox.Setters.Add(new Setter(Border.BoxShadowProperty, BoxShadows.Parse("0 0 8 0 #73FFE066")));
            theme.Children.Add(pressedBox);

            return theme;
        }

        /// <summary>
        /// Resolves a resource key once, at theme-build time, using the same lookup as a
        /// StaticResource markup extension. The returned value is fixed into the setter.
        /// </summary>
        private static object StaticResource(IServiceProvider serviceProvider, string key)
        {
            return new StaticResourceExtension(key).ProvideValue(serviceProvider);
        }
    }
}

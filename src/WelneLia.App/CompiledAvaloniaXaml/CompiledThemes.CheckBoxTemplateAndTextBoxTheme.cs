/*
 * Builds two Avalonia styling pieces in code: a control template visual tree for a check box and a
 * ControlTheme for TextBox. The template builder creates a two-column Grid that owns a fresh
 * NameScope, registers each named part in it, and fixes layout values at Template priority. Brush
 * values come from resources through SetResourceValue, which attaches either a binding or a plain
 * value. The TextBox theme collects base setters and then adds nested pointer-over and focus
 * styles that override the border brush and, on focus, the background. Each call returns a new
 * object, so nothing is shared between the results.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Layout;
namespace CompiledAvaloniaXaml
{
    public partial class CompiledThemes
    {
        private partial class ThemeFactory
        {
            /// <summary>
            /// Returns the Grid root, whose name scope lets code holding the template find the
            /// parts by their registered names.
            /// </summary>
            public static object BuildCheckBoxTemplate(IServiceProvider serviceProvider)
            {
                var nameScope = new NameScope();
                var root = new Grid();
                NameScope.SetNameScope(root, nameScope);

                // The Auto column takes the width of the 18-unit box, and the Star column gives
                // all remaining width to the content.
                var columns = new ColumnDefinitions();
                columns.Add(new ColumnDefinition(new GridLength(0, GridUnitType.Auto)));
                columns.Add(new ColumnDefinition(new GridLength(1, GridUnitType.Star)));
                root.ColumnDefinitions = columns;
                root.SetValue(Panel.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);

                // The shadow is the same size as the box and sits in the same cell, but its top
                // margin is 2 instead of 1, so it shows one unit below the box. It is added first,
                // so it is drawn behind the box.
                var boxShadow = new Border { Name = "PART_BoxShadow" };
                root.Children.Add(boxShadow);
                nameScope.Register("PART_BoxShadow", boxShadow);
                boxShadow.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                boxShadow.SetValue(Layoutable.WidthProperty, 18d, BindingPriority.Template);
                boxShadow.SetValue(Layoutable.HeightProperty, 18d, BindingPriority.Template);
                boxShadow.SetValue(Border.CornerRadiusProperty, new CornerRadius(4, 4, 4, 4), BindingPriority.Template);
                boxShadow.SetValue(Layoutable.MarginProperty, new Thickness(0, 2, 0, 0), BindingPriority.Template);
                boxShadow.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x40000000u), BindingPriority.Template);
                boxShadow.SetValue(Visual.OpacityProperty, 0.3, BindingPriority.Template);
                boxShadow.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);

                var box = new Border { Name = "PART_Box" };
                root.Children.Add(box);
                nameScope.Register("PART_Box", box);
                box.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                box.SetValue(Layoutable.WidthProperty, 18d, BindingPriority.Template);
                box.SetValue(Layoutable.HeightProperty, 18d, BindingPriority.Template);
                box.SetValue(Border.CornerRadiusProperty, new CornerRadius(4, 4, 4, 4), BindingPriority.Template);
                box.SetValue(Layoutable.MarginProperty, new Thickness(0, 1, 0, 0), BindingPriority.Template);
                box.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
                SetResourceValue(box, Border.BackgroundProperty, "CheckBoxFaceBrush", serviceProvider);
                SetResourceValue(box, Border.BorderBrushProperty, "CheckBoxBorderBrush", serviceProvider);
                box.SetValue(Border.BorderThicknessProperty, new Thickness(1, 1, 1, 1), BindingPriority.Template);
                // The relative origin of 0.5, 0.5 centres any render transform on the box rather
                // than on its top-left corner.
                box.SetValue(Visual.RenderTransformOriginProperty, new RelativePoint(0.5, 0.5, RelativeUnit.Relative), BindingPriority.Template);

                // The mark becomes the only child of the box, so the box's border and the mark's
                // 1-unit margin inset it within the 18-unit square.
                var mark = new Path { Name = "PART_Mark" };
                box.Child = mark;
                nameScope.Register("PART_Mark", mark);
                // The path moves to 2,9, draws a line to 7,14 and then one to 16,3. This makes two
                // joined segments, and every point falls inside the 18 by 18 box.
                mark.SetValue(Path.DataProperty, Geometry.Parse("M 2,9 L 7,14 L 16,3"), BindingPriority.Template);
                SetResourceValue(mark, Shape.StrokeProperty, "CheckBoxMarkBrush", serviceProvider);
                mark.SetValue(Shape.StrokeThicknessProperty, 2d, BindingPriority.Template);
                // The mark starts hidden, and this builder never makes it visible.
                mark.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);
                mark.SetValue(Layoutable.MarginProperty, new Thickness(1, 1, 1, 1), BindingPriority.Template);

                var contentPresenter = new ContentPresenter();
                root.Children.Add(contentPresenter);
                contentPresenter.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                contentPresenter.SetValue(Layoutable.MarginProperty, new Thickness(8, 0, 0, 0), BindingPriority.Template);
                // Template bindings pass the templated control's Content and ContentTemplate
                // through to the presenter, so the label follows the control.
                contentPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                contentPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());
                contentPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                contentPresenter.SetValue(ContentPresenter.RecognizesAccessKeyProperty, true, BindingPriority.Template);

                return root;
            }

            /// <summary>
            /// Resolves resourceKey through the service provider when the template is built. If the
            /// result is an IBinding, it is attached with Bind, because SetValue would not evaluate
            /// a binding. Any other value is stored directly at Template priority.
            /// </summary>
            private static void SetResourceValue(AvaloniaObject target, AvaloniaProperty property, string resourceKey,
                IServiceProvider serviceProvider)
            {
                var value = new StaticResourceExtension(resourceKey).ProvideValue(serviceProvider);
                if (value is IBinding binding)
                    target.Bind(property, binding);
                else
                    target.SetValue(property, value, BindingPriority.Template);
            }

            /// <summary>
            /// Creates a new ControlTheme on each call, with setters applied to any TextBox that
            /// uses it.
            /// </summary>
            public static object BuildTextBoxTheme(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme();
                theme.TargetType = typeof(TextBox);
                theme.Add(new Setter(Layoutable.MinHeightProperty, 34d));
                theme.Add(new Setter(TemplatedControl.FontSizeProperty, 13d));
                theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8, 8, 8, 8)));
                theme.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(10, 0, 10, 0)));
                theme.Add(new Setter(TemplatedControl.BackgroundProperty, StaticResource(serviceProvider, "SurfaceBrush")));
                theme.Add(new Setter(TemplatedControl.ForegroundProperty, StaticResource(serviceProvider, "TextBrush")));
                theme.Add(new Setter(TemplatedControl.BorderBrushProperty, StaticResource(serviceProvider, "ControlBorderBrush")));
                theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1, 1, 1, 1)));
                theme.Add(new Setter(TextBox.VerticalContentAlignmentProperty, VerticalAlignment.Center));
                // The nested selector matches the themed TextBox itself while it has the
                // pointerover pseudo-class.
                var pointerOver = new Style();
                pointerOver.Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover");
                pointerOver.Add(new Setter(TemplatedControl.BorderBrushProperty, StaticResource(serviceProvider, "ControlFocusBrush")));
                theme.Add(pointerOver);
                // The focus style is added after the pointer-over style. When a focused box is
                // also under the pointer, both set BorderBrush, and the later style's AccentBrush
                // takes precedence.
                var focus = new Style();
                focus.Selector = Selectors.Class(Selectors.Nesting(null), ":focus");
                focus.Add(new Setter(TemplatedControl.BorderBrushProperty, StaticResource(serviceProvider, "AccentBrush")));
                focus.Add(new Setter(TemplatedControl.BackgroundProperty, StaticResource(serviceProvider, "SurfaceElevatedBrush")));
                theme.Add(focus);
                return theme;
            }
        }
    }
}

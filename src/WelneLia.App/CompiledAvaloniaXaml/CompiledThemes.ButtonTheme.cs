namespace CompiledAvaloniaXaml
{
    using System;
    using System.ComponentModel;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Presenters;
    using Avalonia.Controls.Primitives;
    using Avalonia.Data;
    using Avalonia.Input;
    using Avalonia.Layout;
    using Avalonia.Markup.Xaml.Templates;
    using Avalonia.Markup.Xaml.XamlIl.Runtime;
    using Avalonia.Media;
    using Avalonia.Media.Transformation;
    using Avalonia.Styling;

    public partial class CompiledThemes
    {
        private partial class ThemeFactory
        {
            /// <summary>
            /// With no provider or no name scope available, the registration is skipped without
            /// error, and the part then cannot be found by name.
            /// </summary>
            private static void RegisterTemplatePart(IServiceProvider serviceProvider, string name, object element)
            {
                var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope;
                nameScope?.Register(name, element);
            }

            /// <summary>
            /// Same layout as BuildShadowBorderTemplate except that no resting box shadow is set.
            /// </summary>
            public static object BuildPlainBorderTemplate(IServiceProvider parent)
            {
                var root = new Border();
                ((ISupportInitialize)(root)).BeginInit();
                root.Name = "PART_Root";
                RegisterTemplatePart(parent, "PART_Root", root);
                root.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                root.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                root.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                root.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                root.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
                // A centred origin makes scale or rotate transforms pivot on the middle; the
                // translate used by the state styles does not depend on it.
                root.SetValue(Visual.RenderTransformOriginProperty, new RelativePoint(0.5, 0.5, RelativeUnit.Relative), BindingPriority.Template);
                var presenter = new ContentPresenter();
                ((ISupportInitialize)(presenter)).BeginInit();
                root.Child = presenter;
                BindContentPresenter(presenter);
                ((ISupportInitialize)(presenter)).EndInit();
                ((ISupportInitialize)(root)).EndInit();
                return root;
            }

            /// <summary>
            /// unsafe is needed only for the function pointer handed to the deferred template
            /// factory below.
            /// </summary>
            public static unsafe object BuildButtonTheme(IServiceProvider parent)
            {
                var theme = new ControlTheme();
                theme.TargetType = typeof(Button);
                theme.Add(new Setter()
                {
                    Property = TemplatedControl.BackgroundProperty,
                    Value = StaticResource(parent, "NeonButtonFaceGradient"),
                });
                theme.Add(new Setter()
                {
                    Property = TemplatedControl.ForegroundProperty,
                    Value = StaticResource(parent, "PrimaryButtonForegroundBrush"),
                });
                theme.Add(new Setter()
                {
                    Property = TemplatedControl.BorderBrushProperty,
                    Value = StaticResource(parent, "PrimaryButtonBorderBrush"),
                });
                // With the 12 by 8 padding below, content sits 13.5 pixels in from the sides and
                // 9.5 from top and bottom.
                theme.Add(new Setter()
                {
                    Property = TemplatedControl.BorderThicknessProperty,
                    Value = new Thickness(1.5, 1.5, 1.5, 1.5),
                });
                theme.Add(new Setter()
                {
                    Property = TemplatedControl.CornerRadiusProperty,
                    Value = new CornerRadius(4, 4, 4, 4),
                });
                theme.Add(new Setter()
                {
                    Property = TemplatedControl.PaddingProperty,
                    Value = new Thickness(12, 8, 12, 8),
                });
                // The 34 pixel floor matches the text box theme, so buttons and text boxes in one
                // row start at the same height.
                theme.Add(new Setter()
                {
                    Property = Layoutable.MinHeightProperty,
                    Value = 34d,
                });
                theme.Add(new Setter()
                {
                    Property = InputElement.CursorProperty,
                    Value = new Cursor(StandardCursorType.Hand),
                });
                theme.Add(new Setter()
                {
                    Property = TemplatedControl.FontWeightProperty,
                    Value = FontWeight.SemiBold,
                });
                theme.Add(new Setter()
                {
                    Property = TemplatedControl.FontSizeProperty,
                    Value = 13d,
                });
                theme.Add(new Setter()
                {
                    Property = TemplatedControl.TemplateProperty,
                    Value = new ControlTemplate()
                    {
                        TargetType = typeof(Button),
                        Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)(&BuildShadowBorderTemplate), parent),
                    },
                });

                var pointerOverStyle = new Style();
                pointerOverStyle.Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover");
                pointerOverStyle.Add(new Setter()
                {
                    Property = TemplatedControl.BackgroundProperty,
                    Value = StaticResource(parent, "NeonButtonFaceHoverGradient"),
                });
                pointerOverStyle.Add(new Setter()
                {
                    Property = TemplatedControl.BorderBrushProperty,
                    Value = StaticResource(parent, "NeonAccentBrightBrush"),
                });
                theme.Add(pointerOverStyle);

                var pointerOverRootStyle = new Style();
                // This reaches into the template for the Border named PART_Root; the name must
                // match the one registered in BuildShadowBorderTemplate or the hover glow and lift
                // are lost.
                pointerOverRootStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pointerover")), typeof(Border)), "PART_Root");
                pointerOverRootStyle.Add(new Setter()
                {
                    Property = Border.BoxShadowProperty,
                    Value = BoxShadows.Parse("0 0 18 0 #E6FFE066"),
                });
                // The face rises 2 pixels on hover and drops 1 pixel below rest when pressed, a 3
                // pixel travel between the two states.
                pointerOverRootStyle.Add(new Setter()
                {
                    Property = Visual.RenderTransformProperty,
                    Value = TransformOperations.Parse("translateY(-2px)"),
                });
                theme.Add(pointerOverRootStyle);

                // The pressed styles are added after the hover styles, so while both states hold,
                // the pressed values win.
                var pressedStyle = new Style();
                pressedStyle.Selector = Selectors.Class(Selectors.Nesting(null), ":pressed");
                pressedStyle.Add(new Setter()
                {
                    Property = TemplatedControl.BackgroundProperty,
                    Value = StaticResource(parent, "NeonButtonFacePressedGradient"),
                });
                theme.Add(pressedStyle);

                var pressedRootStyle = new Style();
                pressedRootStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pressed")), typeof(Border)), "PART_Root");
                // The pressed glow uses blur 8, between the resting 6 and the hover 18.
                pressedRootStyle.Add(new Setter()
                {
                    Property = Border.BoxShadowProperty,
                    Value = BoxShadows.Parse("0 0 8 0 #73FFE066"),
                });
                pressedRootStyle.Add(new Setter()
                {
                    Property = Visual.RenderTransformProperty,
                    Value = TransformOperations.Parse("translateY(1px)"),
                });
                theme.Add(pressedRootStyle);

                return theme;
            }

            public static object BuildShadowBorderTemplate(IServiceProvider parent)
            {
                var root = new Border();
                ((ISupportInitialize)(root)).BeginInit();
                root.Name = "PART_Root";
                RegisterTemplatePart(parent, "PART_Root", root);
                root.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                root.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                root.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                root.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                // Set at template priority, so the hover and pressed state styles replace this
                // resting shadow while they apply and it returns afterwards.
                root.SetValue(Border.BoxShadowProperty, BoxShadows.Parse("0 0 6 0 #4DFFE066"), BindingPriority.Template);
                root.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
                root.SetValue(Visual.RenderTransformOriginProperty, new RelativePoint(0.5, 0.5, RelativeUnit.Relative), BindingPriority.Template);
                var presenter = new ContentPresenter();
                ((ISupportInitialize)(presenter)).BeginInit();
                root.Child = presenter;
                BindContentPresenter(presenter);
                ((ISupportInitialize)(presenter)).EndInit();
                ((ISupportInitialize)(root)).EndInit();
                return root;
            }

            /// <summary>
            /// Both border templates share these bindings, so a change here reaches both.
            /// </summary>
            private static void BindContentPresenter(ContentPresenter presenter)
            {
                presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());
                presenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
                presenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty).ProvideValue());
                presenter.Bind(ContentPresenter.ForegroundProperty, new TemplateBinding(TemplatedControl.ForegroundProperty).ProvideValue());
            }
        }
    }
}

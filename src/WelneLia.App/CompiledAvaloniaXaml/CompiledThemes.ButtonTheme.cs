namespace CompiledAvaloniaXaml {
    using System;
    using System.ComponentModel;
    using Avalonia;
    
    
    public partial class CompiledThemes {
        private partial class ThemeFactory {
            private static void RegisterTemplatePart(System.IServiceProvider serviceProvider, string name, object element) {
                var nameScope = serviceProvider?.GetService(typeof(global::Avalonia.Controls.INameScope)) as global::Avalonia.Controls.INameScope;
                nameScope?.Register(name, element);
            }
            
            private static object FindStaticResource(System.IServiceProvider serviceProvider, string key) {
                return new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension(key).ProvideValue(serviceProvider);
            }
            
            public static object BuildPlainBorderTemplate(System.IServiceProvider parent) {
                var root = new global::Avalonia.Controls.Border();
                ((global::System.ComponentModel.ISupportInitialize)(root)).BeginInit();
                root.Name = "PART_Root";
                RegisterTemplatePart(parent, "PART_Root", root);
                root.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                root.Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                root.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                root.Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                root.Bind(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                root.SetValue(global::Avalonia.Visual.RenderTransformOriginProperty, new global::Avalonia.RelativePoint(0.5, 0.5, global::Avalonia.RelativeUnit.Relative), global::Avalonia.Data.BindingPriority.Template);
                var presenter = new global::Avalonia.Controls.Presenters.ContentPresenter();
                ((global::System.ComponentModel.ISupportInitialize)(presenter)).BeginInit();
                root.Child = presenter;
                BindContentPresenter(presenter);
                ((global::System.ComponentModel.ISupportInitialize)(presenter)).EndInit();
                ((global::System.ComponentModel.ISupportInitialize)(root)).EndInit();
                return root;
            }
            
            public static unsafe object BuildButtonTheme(System.IServiceProvider parent) {
                var theme = new global::Avalonia.Styling.ControlTheme();
                theme.TargetType = typeof(global::Avalonia.Controls.Button);
                theme.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                            Value = FindStaticResource(parent, "NeonButtonFaceGradient"),
                        });
                theme.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty,
                            Value = FindStaticResource(parent, "PrimaryButtonForegroundBrush"),
                        });
                theme.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty,
                            Value = FindStaticResource(parent, "PrimaryButtonBorderBrush"),
                        });
                theme.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                            Value = new global::Avalonia.Thickness(1.5, 1.5, 1.5, 1.5),
                        });
                theme.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty,
                            Value = new global::Avalonia.CornerRadius(4, 4, 4, 4),
                        });
                theme.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty,
                            Value = new global::Avalonia.Thickness(12, 8, 12, 8),
                        });
                theme.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Layout.Layoutable.MinHeightProperty,
                            Value = (double)34,
                        });
                theme.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Input.InputElement.CursorProperty,
                            Value = new global::Avalonia.Input.Cursor(global::Avalonia.Input.StandardCursorType.Hand),
                        });
                theme.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontWeightProperty,
                            Value = global::Avalonia.Media.FontWeight.SemiBold,
                        });
                theme.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontSizeProperty,
                            Value = (double)13,
                        });
                theme.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty,
                            Value = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate() { 
                                TargetType = typeof(global::Avalonia.Controls.Button),
                                Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate* <IServiceProvider, object>)(&BuildShadowBorderTemplate), parent),
                            },
                        });
                
                var pointerOverStyle = new global::Avalonia.Styling.Style();
                pointerOverStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":pointerover");
                pointerOverStyle.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                            Value = FindStaticResource(parent, "NeonButtonFaceHoverGradient"),
                        });
                pointerOverStyle.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty,
                            Value = FindStaticResource(parent, "NeonAccentBrightBrush"),
                        });
                theme.Add(pointerOverStyle);
                
                var pointerOverRootStyle = new global::Avalonia.Styling.Style();
                pointerOverRootStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":pointerover")), typeof(global::Avalonia.Controls.Border)), "PART_Root");
                pointerOverRootStyle.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Border.BoxShadowProperty,
                            Value = global::Avalonia.Media.BoxShadows.Parse("0 0 18 0 #E6FFE066"),
                        });
                pointerOverRootStyle.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Visual.RenderTransformProperty,
                            Value = global::Avalonia.Media.Transformation.TransformOperations.Parse("translateY(-2px)"),
                        });
                theme.Add(pointerOverRootStyle);
                
                var pressedStyle = new global::Avalonia.Styling.Style();
                pressedStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":pressed");
                pressedStyle.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                            Value = FindStaticResource(parent, "NeonButtonFacePressedGradient"),
                        });
                theme.Add(pressedStyle);
                
                var pressedRootStyle = new global::Avalonia.Styling.Style();
                pressedRootStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":pressed")), typeof(global::Avalonia.Controls.Border)), "PART_Root");
                pressedRootStyle.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Controls.Border.BoxShadowProperty,
                            Value = global::Avalonia.Media.BoxShadows.Parse("0 0 8 0 #73FFE066"),
                        });
                pressedRootStyle.Add(new global::Avalonia.Styling.Setter() {
                            Property = global::Avalonia.Visual.RenderTransformProperty,
                            Value = global::Avalonia.Media.Transformation.TransformOperations.Parse("translateY(1px)"),
                        });
                theme.Add(pressedRootStyle);
                
                return theme;
            }
            
            public static object BuildShadowBorderTemplate(System.IServiceProvider parent) {
                var root = new global::Avalonia.Controls.Border();
                ((global::System.ComponentModel.ISupportInitialize)(root)).BeginInit();
                root.Name = "PART_Root";
                RegisterTemplatePart(parent, "PART_Root", root);
                root.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                root.Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                root.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                root.Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                root.SetValue(global::Avalonia.Controls.Border.BoxShadowProperty, global::Avalonia.Media.BoxShadows.Parse("0 0 6 0 #4DFFE066"), global::Avalonia.Data.BindingPriority.Template);
                root.Bind(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                root.SetValue(global::Avalonia.Visual.RenderTransformOriginProperty, new global::Avalonia.RelativePoint(0.5, 0.5, global::Avalonia.RelativeUnit.Relative), global::Avalonia.Data.BindingPriority.Template);
                var presenter = new global::Avalonia.Controls.Presenters.ContentPresenter();
                ((global::System.ComponentModel.ISupportInitialize)(presenter)).BeginInit();
                root.Child = presenter;
                BindContentPresenter(presenter);
                ((global::System.ComponentModel.ISupportInitialize)(presenter)).EndInit();
                ((global::System.ComponentModel.ISupportInitialize)(root)).EndInit();
                return root;
            }
            
            private static void BindContentPresenter(global::Avalonia.Controls.Presenters.ContentPresenter presenter) {
                presenter.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ContentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.ContentProperty).ProvideValue());
                presenter.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.ContentTemplateProperty).ProvideValue());
                presenter.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.HorizontalContentAlignmentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
                presenter.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.VerticalContentAlignmentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty).ProvideValue());
                presenter.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ForegroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty).ProvideValue());
            }
        }
    }
}

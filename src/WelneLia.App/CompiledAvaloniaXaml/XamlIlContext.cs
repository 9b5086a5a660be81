using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;
using WelneLia.App.ViewModels;

namespace CompiledAvaloniaXaml;

/// <summary>
/// The service provider the compiled builders hand to markup extensions.
/// </summary>
public static class XamlIlContext
{
    /// <summary>
    /// Gives a markup extension the objects being built around it (innermost first, then those of
    /// the provider it was made from), the object and property it provides a value for, and the
    /// root. Other services come from that provider.
    /// </summary>
    public sealed class Context<TRoot> : IServiceProvider, IAvaloniaXamlIlParentStackProvider, IProvideValueTarget, IRootObjectProvider
        where TRoot : class
    {
        private readonly IServiceProvider? _parent;
        private readonly List<object> _stack = [];

        public Context(IServiceProvider? parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// The property the next ProvideValue call provides a value for.
        /// </summary>
        public object? ProvideTargetProperty { get; set; }

        /// <summary>
        /// The outermost object built so far, when the root itself is not being built.
        /// </summary>
        public object? IntermediateRoot { get; set; }

        public void PushParent(object parent) => _stack.Add(parent);

        public void PopParent() => _stack.RemoveAt(_stack.Count - 1);

        public IEnumerable<object> Parents
        {
            get
            {
                for (var i = _stack.Count - 1; i >= 0; i--)
                    yield return _stack[i];
                if (_parent?.GetService(typeof(IAvaloniaXamlIlParentStackProvider)) is IAvaloniaXamlIlParentStackProvider outer)
                {
                    foreach (var parent in outer.Parents)
                        yield return parent;
                }
            }
        }

        public object TargetObject => _stack.Count > 0 ? _stack[^1] : null!;

        public object TargetProperty => ProvideTargetProperty!;

        public object RootObject =>
            (_parent?.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider)?.RootObject ?? IntermediateRoot!;

        public object IntermediateRootObject => IntermediateRoot ?? RootObject;

        public object? GetService(Type serviceType) =>
            serviceType.IsInstanceOfType(this) ? this : _parent?.GetService(serviceType);
    }
}

/// <summary>
/// Property descriptions the compiled builders use as targets and binding steps.
/// </summary>
public static class XamlIlHelpers
{
    /// <summary>
    /// A style setter's Value, the target of a resource set on a setter.
    /// </summary>
    public static IPropertyInfo SetterValue() =>
        new ClrPropertyInfo(nameof(Setter.Value), o => ((Setter)o).Value, (o, v) => ((Setter)o).Value = v, typeof(object));

    // The four columns of an alert history row: time, severity, sensor and message.
    public static IPropertyInfo AlertTimeText() => AlertRowProperty(nameof(AlertHistoryRowViewModel.TimeText), row => row.TimeText);

    public static IPropertyInfo AlertSeverityText() => AlertRowProperty(nameof(AlertHistoryRowViewModel.SeverityText), row => row.SeverityText);

    public static IPropertyInfo AlertSensorName() => AlertRowProperty(nameof(AlertHistoryRowViewModel.SensorName), row => row.SensorName);

    public static IPropertyInfo AlertMessage() => AlertRowProperty(nameof(AlertHistoryRowViewModel.Message), row => row.Message);

    private static IPropertyInfo AlertRowProperty(string name, Func<AlertHistoryRowViewModel, string> get) =>
        new ClrPropertyInfo(name, o => get((AlertHistoryRowViewModel)o), null, typeof(string));
}

/// <summary>
/// Setters for values known only when the builder runs, such as a resource that may be a binding.
/// </summary>
public static class XamlDynamicSetters
{
    public static void SetColor(SolidColorBrush brush, object? value)
    {
        if (value is IBinding binding)
            brush.Bind(SolidColorBrush.ColorProperty, binding);
        else
            brush.SetValue(SolidColorBrush.ColorProperty, value);
    }
}

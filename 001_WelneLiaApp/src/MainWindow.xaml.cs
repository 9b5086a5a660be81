using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Microsoft.Extensions.DependencyInjection;
using WelneLia.Core.Authentication;
using WelneLia.App.Dialogs;
using WelneLia.Platform.Abstractions;
using WelneLia.SqlAdmin;
using WelneLia.UI;
using WelneLia.UI.Charts;
using WelneLia.UI.ViewModels;
using Avalonia.Controls.Templates;

namespace WelneLia.App;

public partial class MainWindow : Window
{
    /// <summary>
    /// The template builds a new WrapPanel on every call, because one panel instance can have only
    /// one parent.
    /// </summary>
    private static ITemplate<Panel?> CreateWrapItemsPanel()
    {
        return new FuncTemplate<Panel?>(() => new WrapPanel());
    }
}

/*
 * Window that shows a history view model, takes its title from localized text, and closes from a
 * button handler.
 */
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using WelneLia.App.ViewModels;
using WelneLia.Core.Localization;

namespace WelneLia.App;

public partial class HistoryWindow : Window
{
    /// <summary>
    /// Puts the time into the footer's "Last updated: {0}" text.
    /// </summary>
    public static readonly IMultiValueConverter FooterFormat =
        new FuncMultiValueConverter<string?, string>(parts =>
        {
            var texts = parts.ToList();
            // The first value is the format and the second the time; a null format falls back to
            // "{0}", so only the time shows.
            return string.Format(texts[0] ?? "{0}", texts[1]);
        });

    public HistoryWindow(HistoryViewModel viewModel)
    {
        InitializeComponent();
        // Bindings in the loaded markup resolve against this view model.
        DataContext = viewModel;
        Title = Loc.Get("History.PageTitle");
    }

    private void Close_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}

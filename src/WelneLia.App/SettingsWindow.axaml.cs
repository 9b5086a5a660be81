using Avalonia.Controls;
using WelneLia.App.ViewModels;
using WelneLia.Core.Localization;

namespace WelneLia.App;

public partial class SettingsWindow : Window
{
    public SettingsWindow(SettingsViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        viewModel.RefreshHardwareStatus();
        Title = Loc.Get("Main.Settings.Title");
        Loc.LanguageChanged += OnLanguageChanged;
        Closed += (_, _) => Loc.LanguageChanged -= OnLanguageChanged;
    }

    private void OnLanguageChanged() => Title = Loc.Get("Main.Settings.Title");

    /// <summary>
    /// The sidebar lists the cards in their order; picking one scrolls its card into view.
    /// </summary>
    private void Section_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (SectionList.SelectedIndex >= 0)
            Cards.Children[SectionList.SelectedIndex].BringIntoView();
    }
}

/*
 * Avalonia help window whose title comes from localization and which closes on a click.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using WelneLia.Core.Localization;

namespace WelneLia.App;

public partial class HelpWindow : Window
{
    public HelpWindow()
    {
        InitializeComponent();
        Title = Loc.Get("Help.Title");
        // Must follow the Title assignment so the heading shows the localized text.
        TitleBlock.Text = Title;
    }

    private void Close_Click(object? sender, RoutedEventArgs e) => Close();
}

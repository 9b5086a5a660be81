/*
 * Builds one six-column grid row for a threshold item. The name, warning, critical, enabled,
 * cooldown and duration values bind to the row's own DataContext, while watermarks and the
 * checkbox label bind to the enclosing UserControl's DataContext. The two helpers share the column
 * placement and binding setup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;

namespace WelneLia.App.Controls
{
    public partial class ToolsView : UserControl
    {
        internal static Grid BuildThresholdRow()
        {
            // Fixed pixel widths for columns 0 to 5, in the same order as the controls placed
            // below.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("140,90,90,120,90,90"),
                Margin = new Thickness(0, 4, 0, 4)
            };

            var name = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            Grid.SetColumn(name, 0);
            name.Bind(TextBlock.TextProperty, new Binding("Name"));
            grid.Children.Add(name);

            var warning = CreateRowTextBox(1, "WarningText");
            // The watermark is the same for every row, so it is read from the view model rather
            // than the row item.
            warning.Bind(TextBox.WatermarkProperty, CreateViewModelBinding("WarningPlaceholder"));
            grid.Children.Add(warning);

            var critical = CreateRowTextBox(2, "CriticalText");
            critical.Bind(TextBox.WatermarkProperty, CreateViewModelBinding("CriticalPlaceholder"));
            grid.Children.Add(critical);

            var enabled = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
            Grid.SetColumn(enabled, 3);
            enabled.Bind(CheckBox.IsCheckedProperty, new Binding("IsEnabled"));
            enabled.Bind(ContentControl.ContentProperty, CreateViewModelBinding("EnabledLabel"));
            grid.Children.Add(enabled);

            grid.Children.Add(CreateRowTextBox(4, "CooldownText"));
            grid.Children.Add(CreateRowTextBox(5, "DurationText"));

            return grid;
        }

        private static TextBox CreateRowTextBox(int column, string path)
        {
            var textBox = new TextBox();
            Grid.SetColumn(textBox, column);
            textBox.Classes.Add("darkTextBox");
            textBox.Bind(TextBox.TextProperty, new Binding(path));
            return textBox;
        }

        private static Binding CreateViewModelBinding(string path)
        {
            // The "DataContext." prefix reads the property from the nearest ancestor UserControl's
            // DataContext, so it resolves only once the row sits under a UserControl.
            return new Binding("DataContext." + path)
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(UserControl)
                }
            };
        }
    }
}

/*
 * Shows a SQL admin view model in an Avalonia window and rebuilds the result grid's columns each
 * time the view model raises ResultGridUpdated. Column i binds to the property name that
 * SqlResultRowViewModel.ColumnPropertyName gives for index i.
 */
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using WelneLia.App.ViewModels;

namespace WelneLia.App.Views;

public partial class SqlAdminWindow : Window
{
    private readonly SqlAdminViewModel _viewModel;

    public SqlAdminWindow(SqlAdminViewModel viewModel)
    {
        _viewModel = viewModel;
        InitializeComponent();

        DataContext = viewModel;
        Title = viewModel.Title;

        viewModel.ResultGridUpdated += (_, _) => RebuildResultGrid();
        // Builds the columns once now as well, since headers present before the first event would
        // otherwise not be shown.
        RebuildResultGrid();
    }

    private void RebuildResultGrid()
    {
        ResultDataGrid.Columns.Clear();

        // An empty header list leaves the grid with no columns.
        for (var i = 0; i < _viewModel.ResultColumnHeaders.Count; i++)
        {
            var header = _viewModel.ResultColumnHeaders[i];
            ResultDataGrid.Columns.Add(new DataGridTextColumn
            {
                Header = header,
                Binding = new Binding(SqlResultRowViewModel.ColumnPropertyName(i)),
                Width = DataGridLength.Auto,
            });
        }

        // Star widths are set once all columns are in, so the first one cannot take all the width.
        foreach (var column in ResultDataGrid.Columns)
            column.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
    }

    private void Close_Click(object? sender, RoutedEventArgs e)
    {
        Close();
    }
}

/*
 * Backs the SQL admin window: it keeps the database's table list and a filtered view of it, the
 * selected table's columns, and the last query's result as headers plus rows. Selecting a table
 * fills the schema and row count; running SQL goes through ShowResult, which replaces the rows and
 * raises ResultGridUpdated so the view rebuilds its grid columns. Reconnect and RefreshTables
 * re-read the table list, and the footer shows the message of the latest table read, selection or
 * backup.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.SqlAdmin;

namespace WelneLia.App.ViewModels;

/// <summary>
/// The SQL admin window over the program's own database: its tables and their columns, SQL run
/// as typed, and backups into a folder beside the database.
/// </summary>
public sealed partial class SqlAdminViewModel : ObservableObject
{
    private readonly DatabaseService _database;
    /// <summary>
    /// The full table list; FilteredTables holds the part of it that matches the filter text.
    /// </summary>
    private IReadOnlyList<string> _tables = [];

    public SqlAdminViewModel(DatabaseService database)
    {
        _database = database;
        // Reading the tables here fills the list before the window first shows it.
        RefreshTables();
    }

    public string Title => Loc.Get("SqlAdmin.Title");
    public string Subtitle => Loc.Format("SqlAdmin.Sidebar.DatabaseFile", _database.DatabasePath);
    public string RefreshTablesLabel => Loc.Get("SqlAdmin.Tables.Refresh");
    public string ReconnectLabel => Loc.Get("SqlAdmin.Reconnect");
    public string BackupLabel => Loc.Get("SqlAdmin.Backup");
    public string TableFilterLabel => Loc.Get("SqlAdmin.Tables.Label");
    public string TableFilterPlaceholder => Loc.Get("SqlAdmin.Sidebar.FilterTables");
    public string QueryTabHeader => Loc.Get("SqlAdmin.Tab.SqlEditor");
    public string ExecuteLabel => Loc.Get("SqlAdmin.Command.Execute");
    public string SelectTopLabel => Loc.Get("SqlAdmin.Command.SelectTop");
    public string ClearLabel => Loc.Get("SqlAdmin.Command.Clear");
    public string ResultPlaceholderText => Loc.Get("SqlAdmin.Status.EnterSql");
    public string SchemaTabHeader => Loc.Get("SqlAdmin.Tab.Structure");
    public string SchemaDescription => SelectedTable ?? Loc.Get("SqlAdmin.Schema.NoSelection");
    public string ColumnNameHeader => Loc.Get("SqlAdmin.Schema.Column.Name");
    public string CloseLabel => Loc.Get("SqlAdmin.Close");

    public ObservableCollection<string> FilteredTables { get; } = [];
    public ObservableCollection<SqlSchemaColumnViewModel> SchemaColumns { get; } = [];
    public ObservableCollection<SqlResultRowViewModel> ResultRows { get; } = [];

    /// <summary>
    /// The result's column names, in the order of each row's values.
    /// </summary>
    public IReadOnlyList<string> ResultColumnHeaders { get; private set; } = [];

    public bool HasResultRows => ResultRows.Count > 0;

    /// <summary>
    /// Raised when the result's columns or rows changed, so the grid rebuilds its columns.
    /// </summary>
    public event EventHandler? ResultGridUpdated;

    [ObservableProperty] private string _tableFilterText = string.Empty;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SchemaDescription))]
    private string? _selectedTable;

    [ObservableProperty] private int _selectedTabIndex;
    [ObservableProperty] private string _queryText = string.Empty;
    [ObservableProperty] private string _queryStatusText = string.Empty;
    [ObservableProperty] private string _footerStatusText = string.Empty;

    partial void OnTableFilterTextChanged(string value) => ApplyFilter();

    /// <summary>
    /// The old columns are cleared first, so a null selection leaves the schema empty and keeps the
    /// footer as it was.
    /// </summary>
    partial void OnSelectedTableChanged(string? value)
    {
        SchemaColumns.Clear();
        if (value is null)
            return;
        foreach (var column in _database.GetTableColumns(value))
            SchemaColumns.Add(new SqlSchemaColumnViewModel(column));
        FooterStatusText = Loc.Format("SqlAdmin.Table.RowCount", value, _database.GetTableRowCount(value));
    }

    [RelayCommand]
    private void RefreshTables()
    {
        _tables = _database.ListUserTables();
        ApplyFilter();
        FooterStatusText = Loc.Format("SqlAdmin.Tables", _tables.Count);
    }

    /// <summary>
    /// Forgets the selection, schema and result, then reads the tables anew.
    /// </summary>
    [RelayCommand]
    private void Reconnect()
    {
        // Setting null runs OnSelectedTableChanged, which empties the schema; RefreshTables runs
        // last, so its table count replaces any footer text.
        SelectedTable = null;
        ClearQuery();
        RefreshTables();
    }

    [RelayCommand]
    private void Backup()
    {
        // The backups folder sits in the database file's directory; the footer shows whatever
        // BackupDatabase returns.
        var folder = Path.Combine(Path.GetDirectoryName(_database.DatabasePath)!, "backups");
        FooterStatusText = Loc.Format("SqlAdmin.BackupDone", _database.BackupDatabase(folder));
    }

    /// <summary>
    /// Runs QueryText as typed and shows its rows, or the rows it changed, or its error.
    /// </summary>
    [RelayCommand]
    private void ExecuteQuery()
    {
        // Blank input runs nothing and leaves the previous result on screen.
        if (string.IsNullOrWhiteSpace(QueryText))
        {
            QueryStatusText = Loc.Get("SqlAdmin.Status.EnterSql");
            return;
        }

        // The time covers only ExecuteAdminSql, since it is read before the grid is filled.
        var watch = Stopwatch.StartNew();
        var result = _database.ExecuteAdminSql(QueryText);
        var duration = Loc.Format("SqlAdmin.Duration.Milliseconds", watch.ElapsedMilliseconds);
        // On an error the grid is emptied, so no result from an earlier query stays beside the
        // message.
        ShowResult(result.Error is null ? result.Columns : [], result.Error is null ? result.Rows : []);
        if (result.Error is not null)
        {
            QueryStatusText = Loc.Format("SqlAdmin.Status.Error", "SQLite", result.Error);
            return;
        }

        // A result with columns reports how many rows came back; one without reports RowsAffected,
        // as for a statement that returns no rows.
        var summary = result.Columns.Count > 0
            ? Loc.Format("SqlAdmin.Result.RowsReturned", result.Rows.Count)
            : Loc.Format("SqlAdmin.Result.RowsAffected", result.RowsAffected);
        // When the result was cut off, a note with the number of rows shown is appended.
        QueryStatusText = Loc.Format("SqlAdmin.Status.QueryResult", summary, duration)
                          + (result.Truncated ? Loc.Format("SqlAdmin.Status.ResultLimited", result.Rows.Count) : string.Empty);
    }

    [RelayCommand]
    private void SelectTop()
    {
        if (SelectedTable is null)
            return;
        // The name is quoted as an identifier with inner quotes doubled, so a table named a"b is
        // written as "a""b".
        QueryText = $"SELECT * FROM \"{SelectedTable.Replace("\"", "\"\"")}\" LIMIT 100";
        SelectedTabIndex = 0;
        ExecuteQuery();
    }

    [RelayCommand]
    private void ClearQuery()
    {
        QueryText = string.Empty;
        QueryStatusText = string.Empty;
        ShowResult([], []);
    }

    private void ShowResult(IReadOnlyList<string> columns, IReadOnlyList<object?[]> rows)
    {
        // Headers are set before the rows and the event, so a listener rebuilding the grid sees
        // columns and rows that belong together.
        ResultColumnHeaders = columns;
        ResultRows.Clear();
        foreach (var values in rows)
            ResultRows.Add(new SqlResultRowViewModel(values));
        // HasResultRows is computed, so its change is announced by hand.
        OnPropertyChanged(nameof(HasResultRows));
        ResultGridUpdated?.Invoke(this, EventArgs.Empty);
    }

    private void ApplyFilter()
    {
        FilteredTables.Clear();
        // The filter is trimmed and matched anywhere in the name, ignoring case; an empty or blank
        // filter matches every table.
        foreach (var table in _tables.Where(t => t.Contains(TableFilterText.Trim(), StringComparison.OrdinalIgnoreCase)))
            FilteredTables.Add(table);
    }
}

/// <summary>
/// One result row; column i is bound through the indexer.
/// </summary>
public sealed class SqlResultRowViewModel
{
    /// <summary>
    /// Kept as given, in the order of ResultColumnHeaders; a row shorter than the header list
    /// throws when a missing column is bound.
    /// </summary>
    private readonly object?[] _values;

    public SqlResultRowViewModel(object?[] values)
    {
        _values = values;
    }

    public object? this[int column] => _values[column];

    /// <summary>
    /// The binding path of column i, such as "[0]".
    /// </summary>
    public static string ColumnPropertyName(int column) => $"[{column}]";
}

/// <summary>
/// A snapshot of one column's name, type, key flag and not-null flag, made for each column of the
/// selected table.
/// </summary>
public sealed class SqlSchemaColumnViewModel
{
    public SqlSchemaColumnViewModel(SqlColumnInfo column)
    {
        Name = column.Name;
        DataType = column.Type;
        IsPrimaryKey = column.PrimaryKey;
        IsNotNull = column.NotNull;
    }

    public string Name { get; }
    public string DataType { get; }
    public bool IsPrimaryKey { get; }
    public bool IsNotNull { get; }
}

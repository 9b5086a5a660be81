/*
 * Exercises SqlAdminExecutor against a SQLite file inside a temporary folder. The constructor
 * creates a table with three readings, and each test then checks one part: query columns and
 * values, affected-row counts, the row limit and its Truncated flag, error text, schema listing
 * with its table-name check, or a backup copy. xUnit creates a new instance for every test, so
 * each test starts from the same three rows, and Dispose deletes the folder.
 */
using Microsoft.Data.Sqlite;
using WelneLia.SqlAdmin;
using Xunit;

namespace WelneLia.Tests;

public class SqlAdminExecutorTests : IDisposable
{
    /// <summary>
    /// TempFolder clears all SQLite connection pools before deleting the folder, so pooled
    /// connections to admin.db are closed before the delete runs.
    /// </summary>
    private readonly TempFolder _folder = new();
    private readonly string _connectionString;

    public SqlAdminExecutorTests()
    {
        _connectionString = $"Data Source={Path.Combine(_folder.Path, "admin.db")}";
        // Both setup statements go in one call with a row limit of 10.
        SqlAdminExecutor.Execute(_connectionString,
            "CREATE TABLE readings (id INTEGER PRIMARY KEY, name TEXT NOT NULL, value REAL);" +
            "INSERT INTO readings (name, value) VALUES ('cpu', 41.5), ('gpu', NULL), ('ram', 63);", 10);
    }

    public void Dispose() => _folder.Dispose();

    [Fact]
    public void Select_returns_columns_and_values()
    {
        var result = SqlAdminExecutor.Execute(_connectionString, "SELECT name, value FROM readings ORDER BY id", 100);

        Assert.Null(result.Error);
        Assert.Equal(["name", "value"], result.Columns);
        Assert.Equal(3, result.Rows.Count);
        Assert.Equal(["cpu", 41.5], result.Rows[0]);
        // The gpu row's NULL value comes back as a null cell.
        Assert.Null(result.Rows[1][1]);
        Assert.False(result.Truncated);
    }

    [Fact]
    public void Insert_reports_rows_affected()
    {
        var result = SqlAdminExecutor.Execute(_connectionString, "INSERT INTO readings (name) VALUES ('a'), ('b')", 100);

        Assert.Null(result.Error);
        Assert.Equal(2, result.RowsAffected);
        // A statement that returns no rows has no columns, only a count.
        Assert.Empty(result.Columns);
    }

    [Fact]
    public void A_result_past_the_row_limit_is_cut_and_says_so()
    {
        // The table has three rows and the limit is 2, so two rows come back and Truncated is set.
        var result = SqlAdminExecutor.Execute(_connectionString, "SELECT * FROM readings", 2);

        Assert.Equal(2, result.Rows.Count);
        Assert.True(result.Truncated);
    }

    [Fact]
    public void A_bad_statement_gives_an_error_message()
    {
        // A syntax error is returned in Error with SQLite's own "syntax error" wording rather than
        // thrown, and Rows stays empty.
        var result = SqlAdminExecutor.Execute(_connectionString, "SELEC nothing", 10);

        Assert.Contains("syntax error", result.Error);
        Assert.Empty(result.Rows);
    }

    [Fact]
    public void Tables_columns_and_row_counts_are_listed()
    {
        Assert.Equal(["readings"], SqlAdminExecutor.ListTables(_connectionString));

        var columns = SqlAdminExecutor.GetTableColumns(_connectionString, "readings");
        Assert.Equal(["id", "name", "value"], columns.Select(c => c.Name));
        Assert.True(columns[0].PrimaryKey);
        Assert.True(columns[1].NotNull);
        Assert.Equal("REAL", columns[2].Type);
        Assert.Equal(3, SqlAdminExecutor.GetTableRowCount(_connectionString, "readings"));
        // A name that is no table never reaches the SQL.
        Assert.Throws<ArgumentException>(() => SqlAdminExecutor.GetTableRowCount(_connectionString, "readings; DROP TABLE readings"));
    }

    [Fact]
    public void A_backup_opens_as_a_database_with_the_same_rows()
    {
        // The backup is written into the given folder under a name that starts with "admin-". It
        // is then opened read-only to compare its rows.
        var path = SqlAdminExecutor.BackupDatabase(_connectionString, Path.Combine(_folder.Path, "backups"));

        Assert.StartsWith(Path.Combine(_folder.Path, "backups", "admin-"), path);
        var copy = new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadOnly }.ToString();
        var rows = SqlAdminExecutor.Execute(copy, "SELECT name FROM readings ORDER BY id", 10).Rows;
        Assert.Equal(["cpu", "gpu", "ram"], rows.Select(r => r[0]));
    }
}

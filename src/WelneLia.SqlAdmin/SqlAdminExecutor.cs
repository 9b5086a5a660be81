using Microsoft.Data.Sqlite;

namespace WelneLia.SqlAdmin;

/// <summary>
/// Admin operations on a SQLite database, each on its own connection opened from the given
/// connection string.
/// </summary>
public static class SqlAdminExecutor
{
    /// <summary>
    /// User tables by name; SQLite's own sqlite_* tables are left out.
    /// </summary>
    public static IReadOnlyList<string> ListTables(string connectionString)
    {
        using var connection = Open(connectionString);
        using var cmd = connection.CreateCommand();
        cmd.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%' ORDER BY name";
        var tables = new List<string>();
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
            tables.Add(reader.GetString(0));
        return tables;
    }

    /// <summary>
    /// Runs the SQL as typed. At most maxRows rows are read; Truncated tells that more were there.
    /// An SQLite error comes back as the result's Error instead of being thrown.
    /// </summary>
    public static SqlAdminResult Execute(string connectionString, string sql, int maxRows)
    {
        try
        {
            using var connection = Open(connectionString);
            using var cmd = connection.CreateCommand();
            cmd.CommandText = sql;
            using var reader = cmd.ExecuteReader();
            var columns = new List<string>();
            for (var i = 0; i < reader.FieldCount; i++)
                columns.Add(reader.GetName(i));

            var rows = new List<object?[]>();
            var truncated = false;
            while (reader.Read())
            {
                if (rows.Count >= maxRows)
                {
                    truncated = true;
                    break;
                }

                var values = new object?[reader.FieldCount];
                for (var i = 0; i < values.Length; i++)
                    values[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                rows.Add(values);
            }

            // Closing runs any statements left in the batch, so the count covers all of them.
            reader.Close();
            return new SqlAdminResult(columns, rows, Math.Max(0, reader.RecordsAffected), truncated, null);
        }
        catch (SqliteException ex)
        {
            return new SqlAdminResult([], [], 0, false, ex.Message);
        }
    }

    /// <summary>
    /// Copies the database with SQLite's online backup into a timestamped file in targetDirectory
    /// and returns that file's path.
    /// </summary>
    public static string BackupDatabase(string connectionString, string targetDirectory)
    {
        Directory.CreateDirectory(targetDirectory);
        var name = Path.GetFileNameWithoutExtension(new SqliteConnectionStringBuilder(connectionString).DataSource);
        var path = Path.Combine(targetDirectory, $"{name}-{DateTime.Now:yyyyMMdd-HHmmss}.db");
        using var source = Open(connectionString);
        using var target = Open(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
        source.BackupDatabase(target);
        return path;
    }

    public static void OptimizeDatabase(string connectionString)
    {
        using var connection = Open(connectionString);
        using var cmd = connection.CreateCommand();
        cmd.CommandText = "VACUUM; PRAGMA optimize;";
        cmd.ExecuteNonQuery();
    }

    public static IReadOnlyList<SqlColumnInfo> GetTableColumns(string connectionString, string table)
    {
        using var connection = Open(connectionString);
        using var cmd = connection.CreateCommand();
        cmd.CommandText = $"PRAGMA table_info({QuoteTable(connectionString, table)})";
        var columns = new List<SqlColumnInfo>();
        using var reader = cmd.ExecuteReader();
        // table_info rows: cid, name, type, notnull, dflt_value, pk (pk > 0 for key columns).
        while (reader.Read())
        {
            columns.Add(new SqlColumnInfo(
                reader.GetString(1),
                reader.GetString(2),
                reader.GetInt64(3) != 0,
                reader.IsDBNull(4) ? null : reader.GetString(4),
                reader.GetInt64(5) > 0));
        }
        return columns;
    }

    public static long GetTableRowCount(string connectionString, string table)
    {
        using var connection = Open(connectionString);
        using var cmd = connection.CreateCommand();
        cmd.CommandText = $"SELECT COUNT(*) FROM {QuoteTable(connectionString, table)}";
        return (long)cmd.ExecuteScalar()!;
    }

    private static SqliteConnection Open(string connectionString)
    {
        var connection = new SqliteConnection(connectionString);
        connection.Open();
        return connection;
    }

    /// <summary>
    /// Only a name that ListTables returns goes into SQL, quoted as an identifier.
    /// </summary>
    private static string QuoteTable(string connectionString, string table)
    {
        if (!ListTables(connectionString).Contains(table, StringComparer.Ordinal))
            throw new ArgumentException($"Unknown table '{table}'.", nameof(table));
        return "\"" + table.Replace("\"", "\"\"") + "\"";
    }
}

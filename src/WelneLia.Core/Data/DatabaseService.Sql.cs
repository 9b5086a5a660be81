/*
 * Adds admin operations that pass SqlAdminExecutor a connection string for the same file, plus a
 * retention purge that runs on the shared connection under _gate. The executor calls go around
 * both _gate and the shared connection.
 */
using WelneLia.SqlAdmin;

namespace WelneLia.Core.Data;

public sealed partial class DatabaseService
{
    /// <summary>
    /// Uses the same Data Source form as Initialize.
    /// </summary>
    public string ConnectionString => $"Data Source={_dbPath}";

    public IReadOnlyList<string> ListUserTables() =>
        SqlAdminExecutor.ListTables(ConnectionString);

    public SqlAdminResult ExecuteAdminSql(string sql) =>
        SqlAdminExecutor.Execute(ConnectionString, sql, 3000);

    public string BackupDatabase(string targetDirectory) =>
        SqlAdminExecutor.BackupDatabase(ConnectionString, targetDirectory);

    public void OptimizeDatabase() => SqlAdminExecutor.OptimizeDatabase(ConnectionString);

    public IReadOnlyList<SqlColumnInfo> GetTableColumns(string table) =>
        SqlAdminExecutor.GetTableColumns(ConnectionString, table);

    public long GetTableRowCount(string table) =>
        SqlAdminExecutor.GetTableRowCount(ConnectionString, table);

    /// <summary>
    /// Rotates the sensor reading history: drops all entries older than
    /// <paramref name="days"/> days. No-ops when retention is disabled (days ≤ 0).
    /// </summary>
    public void PurgeReadingsOlderThanDays(int days)
    {
        lock (_gate)
        {
            // Checked inside the lock but before EnsureOpen, so a value of 0 or less never opens
            // the database.
            if (days <= 0) return;
            EnsureOpen();
            // The cutoff uses the same "O" text as SaveReading, so rows are compared as strings.
            // For example, days 30 deletes rows stamped more than 30 days before now.
            var cutUtc = DateTime.UtcNow.AddDays(-days).ToString("O");
            using var cmd = _connection!.CreateCommand();
            cmd.CommandText = "DELETE FROM sensor_readings WHERE timestamp_utc < $cut";
            cmd.Parameters.AddWithValue("$cut", cutUtc);
            cmd.ExecuteNonQuery();
        }
    }
}

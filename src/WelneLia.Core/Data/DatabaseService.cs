/*
 * Stores sensor readings, alert history and key/value settings in one SQLite file under the user's
 * local application data folder. Every public method takes _gate and then calls EnsureOpen, so
 * whichever call comes first opens the file and creates sensor_readings and app_settings. Each
 * alert method creates alert_history on demand. Timestamps are written as round-trip "O" text and
 * read back with RoundtripKind. Range filters compare that text directly, which matches time order
 * only when both sides share the same form, such as UTC values ending in Z.
 */
using System.Globalization;
using Microsoft.Data.Sqlite;
using WelneLia.Core.Services;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core.Data;

public sealed partial class DatabaseService : IDisposable
{
    private readonly string _dbPath;
    /// <summary>
    /// Null until Initialize runs. Dispose disposes it but leaves the field set.
    /// </summary>
    private SqliteConnection? _connection;
    /// <summary>
    /// One connection serves every thread (the monitoring cycle, the local API, the windows), so
    /// its commands run one at a time.
    /// </summary>
    private readonly object _gate = new();

    /// <summary>
    /// Takes no lock itself and relies on callers holding _gate. Its CREATE IF NOT EXISTS script
    /// runs on every alert call, so the table appears on first use.
    /// </summary>
    private void EnsureAlertHistoryTable()
    {
        EnsureOpen();
        using var cmd = _connection!.CreateCommand();
        cmd.CommandText = """
            CREATE TABLE IF NOT EXISTS alert_history (
                id INTEGER PRIMARY KEY AUTOINCREMENT,
                sensor_id TEXT NOT NULL,
                sensor_name TEXT NOT NULL,
                hardware_name TEXT,
                value REAL NOT NULL,
                unit TEXT,
                severity INTEGER NOT NULL,
                message TEXT NOT NULL,
                timestamp_utc TEXT NOT NULL
            );
            CREATE INDEX IF NOT EXISTS idx_alert_history_time
                ON alert_history(timestamp_utc);
            """;
        cmd.ExecuteNonQuery();
    }

    public void SaveAlert(AlertEntry alert)
    {
        lock (_gate)
        {
            // A null alert is dropped silently, after the lock has been taken.
            if (alert is null) return;
            EnsureAlertHistoryTable();
            using var cmd = _connection!.CreateCommand();
            cmd.CommandText = """
                INSERT INTO alert_history
                    (sensor_id, sensor_name, hardware_name, value, unit, severity, message, timestamp_utc)
                VALUES
                    ($id, $name, $hw, $val, $unit, $sev, $msg, $ts)
                """;
            cmd.Parameters.AddWithValue("$id",   alert.SensorId);
            cmd.Parameters.AddWithValue("$name", alert.SensorName);
            // A null hardware name or unit is stored as an empty string. Rows written here
            // therefore read back with "" rather than null, even though the column allows NULL.
            cmd.Parameters.AddWithValue("$hw",   alert.HardwareName ?? string.Empty);
            cmd.Parameters.AddWithValue("$val",  alert.Value);
            cmd.Parameters.AddWithValue("$unit", alert.Unit ?? string.Empty);
            cmd.Parameters.AddWithValue("$sev",  (int)alert.Severity);
            cmd.Parameters.AddWithValue("$msg",  alert.Message);
            cmd.Parameters.AddWithValue("$ts",   alert.TimestampUtc.ToString("O"));
            cmd.ExecuteNonQuery();
        }
    }

    public IReadOnlyList<AlertEntry> GetRecentAlerts(
        DateTime sinceUtc,
        SensorSeverity? minSeverity = null,
        int limit = 500)
    {
        lock (_gate)
        {
            EnsureAlertHistoryTable();
            var list = new List<AlertEntry>();
            using var cmd = _connection!.CreateCommand();
            // Only fixed text fragments are joined; every value is passed as a parameter. The
            // severity clause and its $sev parameter are added together, and only when minSeverity
            // is set. Results come newest first, with at most limit rows.
            cmd.CommandText =
                "SELECT sensor_id, sensor_name, hardware_name, value, unit, severity, message, timestamp_utc " +
                "FROM alert_history " +
                "WHERE timestamp_utc >= $since " +
                (minSeverity.HasValue ? "AND severity >= $sev " : string.Empty) +
                "ORDER BY timestamp_utc DESC " +
                "LIMIT $limit";
            cmd.Parameters.AddWithValue("$since", sinceUtc.ToString("O"));
            if (minSeverity.HasValue)
                cmd.Parameters.AddWithValue("$sev", (int)minSeverity.Value);
            cmd.Parameters.AddWithValue("$limit", limit);
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                // Timestamps are parsed with RoundtripKind, so a stored trailing Z comes back as a
                // UTC DateTime. A NULL unit maps to an empty string and a NULL hardware name to
                // null.
                list.Add(new AlertEntry
                {
                    SensorId     = r.GetString(0),
                    SensorName   = r.GetString(1),
                    HardwareName = r.IsDBNull(2) ? null : r.GetString(2),
                    Value        = r.GetDouble(3),
                    Unit         = r.IsDBNull(4) ? string.Empty : r.GetString(4),
                    Severity     = (SensorSeverity)r.GetInt32(5),
                    Message      = r.GetString(6),
                    TimestampUtc = DateTime.Parse(r.GetString(7), null, DateTimeStyles.RoundtripKind),
                });
            }
            return list;
        }
    }

    public void ClearAlertHistory()
    {
        lock (_gate)
        {
            // Makes sure the table exists first, so clearing a fresh database does not fail.
            EnsureAlertHistoryTable();
            using var cmd = _connection!.CreateCommand();
            cmd.CommandText = "DELETE FROM alert_history";
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Only works out the path and creates the folder. No connection is opened until Initialize or
    /// the first EnsureOpen.
    /// </summary>
    public DatabaseService()
    {
        var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
        var dir = Path.Combine(appData, "WelneLia");
        Directory.CreateDirectory(dir);
        _dbPath = Path.Combine(dir, "welnelia.db");
    }

    public string DatabasePath => _dbPath;

    /// <summary>
    /// Each call assigns a new open connection to _connection. The script is idempotent, so running
    /// it again leaves existing tables and rows untouched.
    /// </summary>
    public void Initialize()
    {
        lock (_gate)
        {
            _connection = new SqliteConnection($"Data Source={_dbPath}");
            _connection.Open();

            using var cmd = _connection.CreateCommand();
            cmd.CommandText = """
                CREATE TABLE IF NOT EXISTS sensor_readings (
                    id INTEGER PRIMARY KEY AUTOINCREMENT,
                    sensor_id TEXT NOT NULL,
                    value REAL NOT NULL,
                    severity INTEGER NOT NULL,
                    timestamp_utc TEXT NOT NULL
                );
                CREATE INDEX IF NOT EXISTS idx_readings_sensor_time
                    ON sensor_readings(sensor_id, timestamp_utc);

                CREATE TABLE IF NOT EXISTS app_settings (
                    key TEXT PRIMARY KEY,
                    value TEXT NOT NULL
                );
                """;
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// No table check is needed here, because the Initialize that EnsureOpen may trigger creates
    /// sensor_readings.
    /// </summary>
    public void SaveReading(SensorReading reading)
    {
        lock (_gate)
        {
            EnsureOpen();
            using var cmd = _connection!.CreateCommand();
            cmd.CommandText = """
                INSERT INTO sensor_readings (sensor_id, value, severity, timestamp_utc)
                VALUES ($id, $val, $sev, $ts)
                """;
            cmd.Parameters.AddWithValue("$id", reading.SensorId);
            cmd.Parameters.AddWithValue("$val", reading.Value);
            cmd.Parameters.AddWithValue("$sev", (int)reading.Severity);
            cmd.Parameters.AddWithValue("$ts", reading.TimestampUtc.ToString("O"));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Both bounds are inclusive and rows come oldest first; the (sensor_id, timestamp_utc) index
    /// covers this filter.
    /// </summary>
    public IReadOnlyList<SensorReading> GetReadings(string sensorId, DateTime sinceUtc, DateTime untilUtc)
    {
        lock (_gate)
        {
            EnsureOpen();
            var list = new List<SensorReading>();
            using var cmd = _connection!.CreateCommand();
            cmd.CommandText = """
                SELECT sensor_id, value, severity, timestamp_utc
                FROM sensor_readings
                WHERE sensor_id = $id AND timestamp_utc >= $since AND timestamp_utc <= $until
                ORDER BY timestamp_utc ASC
                """;
            cmd.Parameters.AddWithValue("$id", sensorId);
            cmd.Parameters.AddWithValue("$since", sinceUtc.ToString("O"));
            cmd.Parameters.AddWithValue("$until", untilUtc.ToString("O"));
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                // DisplayValue rounds to at most two decimals in the current culture, so 42.456
                // gives "42.46" and 40 gives "40".
                list.Add(new SensorReading
                {
                    SensorId = r.GetString(0),
                    Value = r.GetDouble(1),
                    Severity = (SensorSeverity)r.GetInt32(2),
                    TimestampUtc = DateTime.Parse(r.GetString(3), null, DateTimeStyles.RoundtripKind),
                    DisplayValue = r.GetDouble(1).ToString("0.##"),
                });
            }
            return list;
        }
    }

    public void SetSetting(string key, string value)
    {
        lock (_gate)
        {
            EnsureOpen();
            using var cmd = _connection!.CreateCommand();
            // Upsert: a duplicate key replaces the stored value instead of failing, which lets
            // Save overwrite earlier settings.
            cmd.CommandText = """
                INSERT INTO app_settings (key, value) VALUES ($k, $v)
                ON CONFLICT(key) DO UPDATE SET value = excluded.value
                """;
            cmd.Parameters.AddWithValue("$k", key);
            cmd.Parameters.AddWithValue("$v", value);
            cmd.ExecuteNonQuery();
        }
    }

    public string? GetSetting(string key)
    {
        lock (_gate)
        {
            EnsureOpen();
            using var cmd = _connection!.CreateCommand();
            cmd.CommandText = "SELECT value FROM app_settings WHERE key = $k LIMIT 1";
            cmd.Parameters.AddWithValue("$k", key);
            // When no row matches, ExecuteScalar returns null, so callers get null for an unknown
            // key.
            return cmd.ExecuteScalar() as string;
        }
    }

    /// <summary>
    /// Has no lock of its own because callers already hold _gate. Monitor locks are reentrant, so
    /// the nested lock inside Initialize does not deadlock.
    /// </summary>
    private void EnsureOpen()
    {
        if (_connection is null)
            Initialize();
    }

    /// <summary>
    /// Disposes the single shared connection, the only disposable resource this class holds.
    /// </summary>
    public void Dispose() => _connection?.Dispose();
}

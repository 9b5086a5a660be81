namespace WelneLia.SqlAdmin;

/// <summary>
/// Metadata about a single column in a SQLite table.
/// </summary>
public sealed record SqlColumnInfo(
    string Name,
    string Type,
    bool NotNull,
    string? DefaultValue,
    bool PrimaryKey);

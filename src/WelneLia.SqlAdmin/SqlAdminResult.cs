namespace WelneLia.SqlAdmin;

/// <summary>
/// Outcome of one statement run from the SQL admin window. Rows hold the values of the first
/// result set in column order, with NULL as null. A failed statement carries only its Error.
/// </summary>
public sealed record SqlAdminResult(
    IReadOnlyList<string> Columns,
    IReadOnlyList<object?[]> Rows,
    int RowsAffected,
    bool Truncated,
    string? Error);

using WelneLia.Core.Data;

namespace WelneLia.Core.Services;

/// <summary>
/// Dauerhafte, vom Nutzer selbst geschlossene Smart-Tipps. Liegt in der
/// <c>app_settings</c>-Tabelle unter einem eigenen,
/// versionierten Schlüssel (<see cref="SettingKey"/>) und wird als einfache
/// JSON-Liste von Tipp-IDs gespeichert — keine serialisierten .NET-Objekte.
/// </summary>
public static class DismissedSmartTipsStore
{
    public const string SettingKey = "DismissedSmartTips.v1";

    /// <summary>
    /// A missing, blank or malformed setting yields an empty set rather than an exception.
    /// </summary>
    public static HashSet<string> Load(DatabaseService database)
    {
        // Ordinal comparison keeps tip IDs case-sensitive, matching the ordinal de-duplication
        // used when saving.
        var ids = new HashSet<string>(StringComparer.Ordinal);
        foreach (var id in JsonStringListSerializer.Deserialize(database.GetSetting(SettingKey)))
        {
            ids.Add(id);
        }
        return ids;
    }

    /// <summary>
    /// Replaces the whole stored list, so callers must pass every dismissed tip, not only the newly
    /// closed one.
    /// </summary>
    public static void Save(DatabaseService database, IEnumerable<string> tipIds)
    {
        database.SetSetting(SettingKey, JsonStringListSerializer.Serialize(tipIds));
    }
}

using WelneLia.Core.Data;

namespace WelneLia.Core.Services;

/// <summary>
/// Dauerhafte, vom Nutzer selbst gewählte Liste der "stummgeschalteten"
/// Alarm-Sensoren. Liegt in der app_settings-Tabelle unter einem eigenen,
/// versionierten Schlüssel und als einfache JSON-Liste von Sensor-
/// Identifikatoren gespeichert.
/// </summary>
public static class MutedAlertsStore
{
    /// <summary>
    /// The ".v1" suffix is part of the stored key, so changing the format under the same key would
    /// make old values unreadable; a new format needs a new key.
    /// </summary>
    public const string SettingKey = "MutedAlertSensors.v1";

    public static HashSet<string> Load(DatabaseService database)
    {
        // Ordinal comparison: sensor IDs that differ only in case count as different sensors.
        var ids = new HashSet<string>(StringComparer.Ordinal);
        foreach (var id in JsonStringListSerializer.Deserialize(database.GetSetting(SettingKey)))
        {
            ids.Add(id);
        }
        return ids;
    }

    /// <summary>
    /// Blank and duplicate identifiers are dropped on write, so the stored list may be shorter than
    /// the input.
    /// </summary>
    public static void Save(DatabaseService database, IEnumerable<string> identifiers)
    {
        database.SetSetting(SettingKey, JsonStringListSerializer.Serialize(identifiers));
    }
}

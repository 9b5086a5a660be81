/*
 * Keeps per-sensor threshold overrides as one JSON array under a single setting key. Load turns
 * the stored array into a dictionary keyed by sensor id, and Save writes a whole dictionary back.
 * SetOverride chains the two as read, change, write, so each change rewrites every override. Empty
 * or malformed stored text gives an empty dictionary instead of an error.
 */
using System.Text.Json;
using WelneLia.Core.Data;
using WelneLia.Core.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// Nutzeranpassbare Warn-/Kritisch-Schwellen je Live-Sensor. Liegt — wie
/// <see cref="MutedAlertsStore"/> — in der <c>app_settings</c>-Tabelle unter einem
/// eigenen, versionierten Schlüssel als eigens definierter JSON-Klartext-Array (keine
/// serialisierten .NET-Objekte).
/// </summary>
public static class SensorThresholdOverrideStore
{
    public const string SettingKey = "SensorThresholdOverrides.v1";

    /// <summary>Liest alle gespeicherten Ausnahmen auf einmal, nach Sensor-ID geordnet.</summary>
    public static Dictionary<string, SensorThreshold> Load(DatabaseService database)
    {
        var result = new Dictionary<string, SensorThreshold>(StringComparer.Ordinal);
        var raw = database.GetSetting(SettingKey);
        // A missing or blank setting means no overrides, and so does a stored JSON null at the
        // check below.
        if (string.IsNullOrWhiteSpace(raw))
        {
            return result;
        }

        try
        {
            var items = JsonSerializer.Deserialize<OverrideDto[]>(raw);
            if (items is null)
            {
                return result;
            }
            foreach (var item in items)
            {
                // Entries without an id are dropped; a repeated id keeps the last entry because
                // the indexer overwrites the earlier one.
                if (string.IsNullOrWhiteSpace(item.Id))
                {
                    continue;
                }
                // The hysteresis values are not constructor arguments and are set through the
                // initializer; any property absent from the JSON arrives as 0 or false.
                result[item.Id] = new SensorThreshold(item.Id, item.Warning, item.Critical, item.LowerIsWorse)
                {
                    WarningHysteresis = item.WarningHysteresis,
                    CriticalHysteresis = item.CriticalHysteresis,
                };
            }
        }
        catch (JsonException)
        {
            // fehlerhafte Einstellung → schlicht keine Ausnahmen (default).
        }

        return result;
    }

    public static void Save(DatabaseService database, IEnumerable<KeyValuePair<string, SensorThreshold>> overrides)
    {
        // The dictionary key becomes the stored Id, and pairs with a blank key are left out.
        var items = overrides
            .Where(pair => !string.IsNullOrWhiteSpace(pair.Key))
            .Select(pair => new OverrideDto
            {
                Id = pair.Key,
                Warning = pair.Value.WarningValue,
                Critical = pair.Value.CriticalValue,
                LowerIsWorse = pair.Value.LowerIsWorse,
                WarningHysteresis = pair.Value.WarningHysteresis,
                CriticalHysteresis = pair.Value.CriticalHysteresis,
            })
            .ToArray();
        // Replaces the whole stored array, so any override missing from the argument is removed.
        database.SetSetting(SettingKey, JsonSerializer.Serialize(items));
    }

    /// <summary>Setzt/ändert eine Ausnahme und speichert sofort.</summary>
    public static void SetOverride(DatabaseService database, string sensorId, SensorThreshold threshold)
    {
        // Load returns an empty dictionary for an unreadable setting, so the save here would then
        // keep only this one override; a blank sensorId is accepted but dropped by Save.
        var all = Load(database);
        all[sensorId] = threshold;
        Save(database, all);
    }

    /// <summary>JSON-Form (<c>[{"Id":"...","Warning":0,"Critical":0,"LowerIsWorse":false,"WarningHysteresis":0,"CriticalHysteresis":0}]</c>) — eigener, fest definierter Klartext; keine serialisierten .NET-Objekte.</summary>
    private sealed class OverrideDto
    {
        /// <summary>
        /// These property names are the JSON keys, so renaming one stops values that are already
        /// stored from being read.
        /// </summary>
        public string? Id { get; set; }
        public double Warning { get; set; }
        public double Critical { get; set; }
        public bool LowerIsWorse { get; set; }
        public double WarningHysteresis { get; set; }
        public double CriticalHysteresis { get; set; }
    }
}

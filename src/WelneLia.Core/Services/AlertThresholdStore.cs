using System.Text.Json;
using WelneLia.Core.Data;
using WelneLia.Core.Models;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// Alarmregeln je Sensortyp (Schwellen, an/aus, Abkühlzeit, Dauer). Die Typen heißen wie die
/// Thresholds.Type.*-Texte; gespeicherte Regeln liegen – wie bei
/// <see cref="SensorThresholdOverrideStore"/> – als eigens definierter JSON-Klartext unter einem
/// eigenen, versionierten Schlüssel und ersetzen die Vorgabe ihres Typs.
/// </summary>
public static class AlertThresholdStore
{
    public const string SettingKey = "AlertThresholds.v1";

    public static void LoadInto(AlertService alerts, DatabaseService database) =>
        alerts.ApplyTypeRules(Load(database));

    public static Dictionary<string, AlertRule> Load(DatabaseService database)
    {
        var result = CreateDefaults();
        var raw = database.GetSetting(SettingKey);
        if (string.IsNullOrWhiteSpace(raw))
        {
            return result;
        }

        try
        {
            foreach (var item in JsonSerializer.Deserialize<ThresholdDto[]>(raw) ?? [])
            {
                // Only the known types are taken; an entry for an unknown type is ignored.
                if (item.Type is not null && result.ContainsKey(item.Type))
                {
                    result[item.Type] = new AlertRule
                    {
                        Threshold = new SensorThreshold(item.Type, item.Warning, item.Critical, item.LowerIsWorse)
                        {
                            WarningHysteresis = item.WarningHysteresis,
                            CriticalHysteresis = item.CriticalHysteresis,
                        },
                        Enabled = item.Enabled,
                        CooldownSeconds = item.CooldownSeconds,
                        DurationSeconds = item.DurationSeconds,
                    };
                }
            }
        }
        catch (JsonException)
        {
            // fehlerhafte Einstellung → Vorgaben.
        }

        return result;
    }

    public static void Save(DatabaseService database, IEnumerable<KeyValuePair<string, AlertRule>> rules)
    {
        var items = rules.Select(pair => new ThresholdDto
        {
            Type = pair.Key,
            Warning = pair.Value.Threshold.WarningValue,
            Critical = pair.Value.Threshold.CriticalValue,
            LowerIsWorse = pair.Value.Threshold.LowerIsWorse,
            WarningHysteresis = pair.Value.Threshold.WarningHysteresis,
            CriticalHysteresis = pair.Value.Threshold.CriticalHysteresis,
            Enabled = pair.Value.Enabled,
            CooldownSeconds = pair.Value.CooldownSeconds,
            DurationSeconds = pair.Value.DurationSeconds,
        }).ToArray();
        database.SetSetting(SettingKey, JsonSerializer.Serialize(items));
    }

    /// <summary>
    /// Die Vorgaben je Typ; bei Lüftern und Füllständen sind niedrige Werte schlecht.
    /// </summary>
    public static Dictionary<string, AlertRule> CreateDefaults()
    {
        static AlertRule Rule(string type, double warning, double critical, bool lowerIsWorse = false) =>
            new() { Threshold = new SensorThreshold(type, warning, critical, lowerIsWorse) };

        return new Dictionary<string, AlertRule>(StringComparer.Ordinal)
        {
            ["Temperature"] = Rule("Temperature", 80, 95),
            ["Load"] = Rule("Load", 85, 95),
            ["Fan"] = Rule("Fan", 400, 200, lowerIsWorse: true),
            ["Level"] = Rule("Level", 20, 10, lowerIsWorse: true),
            ["Humidity"] = Rule("Humidity", 70, 85),
            ["StorageWear"] = Rule("StorageWear", 80, 95),
        };
    }

    /// <summary>
    /// The type whose thresholds apply to a sensor, by its unit; null for units without one.
    /// </summary>
    public static string? TypeOf(SensorDefinition sensor) => sensor.Unit switch
    {
        "°C" => "Temperature",
        "%" => "Load",
        "RPM" => "Fan",
        _ => null,
    };

    /// <summary>JSON-Form (<c>[{"Type":"Temperature","Warning":80,"Critical":95,...,"Enabled":true,"CooldownSeconds":0,"DurationSeconds":0}]</c>).</summary>
    private sealed class ThresholdDto
    {
        public string? Type { get; set; }
        public double Warning { get; set; }
        public double Critical { get; set; }
        public bool LowerIsWorse { get; set; }
        public double WarningHysteresis { get; set; }
        public double CriticalHysteresis { get; set; }
        /// <summary>
        /// Defaults to true so rules saved without this field still raise alerts.
        /// </summary>
        public bool Enabled { get; set; } = true;
        public int CooldownSeconds { get; set; }
        public int DurationSeconds { get; set; }
    }
}

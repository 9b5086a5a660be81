using System.Text.Json;
using WelneLia.Core.Data;
using WelneLia.Core.Models;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// Warn-/Kritisch-Schwellen je Sensortyp. Die Typen heißen wie die Thresholds.Type.*-Texte;
/// gespeicherte Werte liegen – wie bei <see cref="SensorThresholdOverrideStore"/> – als eigens
/// definierter JSON-Klartext unter einem eigenen, versionierten Schlüssel und ersetzen die
/// Vorgabe ihres Typs.
/// </summary>
public static class AlertThresholdStore
{
    public const string SettingKey = "AlertThresholds.v1";

    public static void LoadInto(AlertService alerts, DatabaseService database) =>
        alerts.ApplyTypeThresholds(Load(database));

    public static Dictionary<string, SensorThreshold> Load(DatabaseService database)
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
                    result[item.Type] = new SensorThreshold(item.Type, item.Warning, item.Critical, item.LowerIsWorse)
                    {
                        WarningHysteresis = item.WarningHysteresis,
                        CriticalHysteresis = item.CriticalHysteresis,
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

    /// <summary>
    /// Die Vorgaben je Typ; bei Lüftern und Füllständen sind niedrige Werte schlecht.
    /// </summary>
    public static Dictionary<string, SensorThreshold> CreateDefaults() => new(StringComparer.Ordinal)
    {
        ["Temperature"] = new("Temperature", 80, 95),
        ["Load"] = new("Load", 85, 95),
        ["Fan"] = new("Fan", 400, 200, lowerIsWorse: true),
        ["Level"] = new("Level", 20, 10, lowerIsWorse: true),
        ["Humidity"] = new("Humidity", 70, 85),
        ["StorageWear"] = new("StorageWear", 80, 95),
    };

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

    /// <summary>JSON-Form (<c>[{"Type":"Temperature","Warning":80,"Critical":95,...}]</c>).</summary>
    private sealed class ThresholdDto
    {
        public string? Type { get; set; }
        public double Warning { get; set; }
        public double Critical { get; set; }
        public bool LowerIsWorse { get; set; }
        public double WarningHysteresis { get; set; }
        public double CriticalHysteresis { get; set; }
    }
}

using WelneLia.Core.Data;

namespace WelneLia.Core.Services;

/// <summary>
/// Dauerhafte Liste der Favoriten-Sensoren, wie <see cref="PausedSensorsStore"/> eine einfache
/// JSON-Liste stabiler Sensor-IDs unter einem eigenen, versionierten Schlüssel.
/// </summary>
public sealed class FavoriteSensorsStore
{
    public const string SettingKey = "FavoriteSensors.v1";

    private readonly DatabaseService _database;
    private readonly HashSet<string> _ids = new(StringComparer.Ordinal);

    public FavoriteSensorsStore(DatabaseService database)
    {
        _database = database;
    }

    public event EventHandler? Changed;

    /// <summary>
    /// Replaces the in-memory set without raising Changed.
    /// </summary>
    public void Load()
    {
        _ids.Clear();
        foreach (var id in JsonStringListSerializer.Deserialize(_database.GetSetting(SettingKey)))
        {
            _ids.Add(id);
        }
    }

    public bool Contains(string sensorId) => _ids.Contains(sensorId);

    /// <summary>Schaltet den Favoriten-Zustand um, speichert und gibt den neuen Zustand zurück.</summary>
    public bool Toggle(string sensorId)
    {
        if (string.IsNullOrWhiteSpace(sensorId))
        {
            return false;
        }
        var favorite = _ids.Add(sensorId);
        if (!favorite)
        {
            _ids.Remove(sensorId);
        }
        _database.SetSetting(SettingKey, JsonStringListSerializer.Serialize(_ids));
        Changed?.Invoke(this, EventArgs.Empty);
        return favorite;
    }
}

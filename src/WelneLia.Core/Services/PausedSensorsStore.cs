using WelneLia.Core.Data;

namespace WelneLia.Core.Services;

/// <summary>
/// Dauerhafte Liste der pausierten Sensoren. Keine serialisierten .NET-Objekte,
/// sondern eine einfache JSON-Liste der stabilen
/// <see cref="WelneLia.Platform.Abstractions.Models.SensorDefinition.Id"/>-Werte
/// (vgl. MutedAlertsStore / DismissedSmartTipsStore).
/// </summary>
public sealed class PausedSensorsStore
{
    public const string SettingKey = "PausedSensors.v1";

    private readonly DatabaseService _database;
    private readonly HashSet<string> _ids = new(StringComparer.Ordinal);

    public PausedSensorsStore(DatabaseService database)
    {
        _database = database;
    }

    public event EventHandler? Changed;

    /// <summary>
    /// Live view of the set: it reflects later Toggle/SetPaused calls and is replaced by Load, so
    /// callers that enumerate it while changing it must copy it first.
    /// </summary>
    public IReadOnlyCollection<string> Ids => _ids;

    /// <summary>
    /// Discards in-memory state and raises no Changed event, so subscribers must re-read Ids
    /// themselves after a reload.
    /// </summary>
    public void Load()
    {
        _ids.Clear();
        foreach (var id in JsonStringListSerializer.Deserialize(_database.GetSetting(SettingKey)))
        {
            _ids.Add(id);
        }
    }

    public bool IsPaused(string sensorId) => _ids.Contains(sensorId);

    /// <summary>Schaltet die Pause für <paramref name="sensorId"/> um und gibt den neuen Zustand zurück.</summary>
    public bool Toggle(string sensorId)
    {
        // A blank ID is never stored, so it reports "not paused" without persisting or raising
        // Changed.
        if (string.IsNullOrWhiteSpace(sensorId))
        {
            return false;
        }
        bool paused;
        if (_ids.Contains(sensorId))
        {
            _ids.Remove(sensorId);
            paused = false;
        }
        else
        {
            _ids.Add(sensorId);
            paused = true;
        }
        // Persisting happens before Changed so handlers that reload from the database see the new
        // state.
        Persist();
        Changed?.Invoke(this, EventArgs.Empty);
        return paused;
    }

    public void SetPaused(string sensorId, bool paused)
    {
        if (string.IsNullOrWhiteSpace(sensorId))
        {
            return;
        }
        // Persists and raises Changed even when the state was already as requested; use
        // SetPausedBatch to avoid writes for no-op changes.
        if (paused)
        {
            _ids.Add(sensorId);
        }
        else
        {
            _ids.Remove(sensorId);
        }
        Persist();
        Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Setzt den Pausen-Zustand mehrerer Sensoren auf einmal (eine Persistierung/ein Ereignis statt je Element, nur wenn sich etwas geändert hat).</summary>
    public void SetPausedBatch(IEnumerable<string> sensorIds, bool paused)
    {
        var changed = false;
        foreach (var sensorId in sensorIds)
        {
            if (string.IsNullOrWhiteSpace(sensorId))
            {
                continue;
            }
            // HashSet Add/Remove return false for no-op changes, so repeated or already-matching
            // IDs do not count as a change.
            changed |= paused ? _ids.Add(sensorId) : _ids.Remove(sensorId);
        }
        if (!changed)
        {
            return;
        }
        Persist();
        Changed?.Invoke(this, EventArgs.Empty);
    }

    private void Persist()
    {
        _database.SetSetting(SettingKey, JsonStringListSerializer.Serialize(_ids));
    }
}

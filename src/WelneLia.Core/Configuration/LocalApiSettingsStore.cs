/*
 * Persists local API settings as a single JSON value in the database settings table. Load falls
 * back to defaults when the stored value is missing or unreadable, and Save writes the settings
 * back. Both Load and Save pass the settings through Normalize before use.
 */
using System.Text.Json;
using WelneLia.Core.Data;

namespace WelneLia.Core.Configuration;

public sealed class LocalApiSettingsStore
{
    private readonly DatabaseService _database;

    public LocalApiSettingsStore(DatabaseService database)
    {
        _database = database;
    }

    public LocalApiSettings Load()
    {
        var json = _database.GetSetting(LocalApiSettings.SettingKey);
        // Defaults returned here are not stored, so each such Load creates a new token until Save
        // runs.
        if (string.IsNullOrWhiteSpace(json))
        {
            return CreateDefault();
        }

        try
        {
            var settings = JsonSerializer.Deserialize<LocalApiSettings>(json) ?? CreateDefault();
            Normalize(settings);
            return settings;
        }
        catch
        {
            return CreateDefault();
        }
    }

    public void Save(LocalApiSettings settings)
    {
        // This changes the caller's object in place before it is serialized.
        Normalize(settings);
        var json = JsonSerializer.Serialize(settings);
        _database.SetSetting(LocalApiSettings.SettingKey, json);
    }

    public static string GenerateApiToken()
    {
        // Two 32-character GUID strings with no hyphens are joined, giving 64 hex characters.
        return Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
    }

    private static LocalApiSettings CreateDefault()
    {
        return new LocalApiSettings
        {
            Enabled = true,
            Port = LocalApiSettings.DefaultPort,
            ApiToken = GenerateApiToken()
        };
    }

    private static void Normalize(LocalApiSettings settings)
    {
        if (settings.Port <= 0)
        {
            settings.Port = LocalApiSettings.DefaultPort;
        }

        // A token is generated only when remote access is active, so a blank token can remain
        // otherwise.
        if (settings.Enabled && settings.RemoteAccessEnabled && string.IsNullOrWhiteSpace(settings.ApiToken))
        {
            settings.ApiToken = GenerateApiToken();
        }
    }
}

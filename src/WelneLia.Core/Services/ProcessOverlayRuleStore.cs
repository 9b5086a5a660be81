using System.Text.Json;
using WelneLia.Core.Data;
using WelneLia.Core.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// Dauerhafte Einstellungen der automatischen Profilaktivierung per laufendem
/// Prozess: ob die Funktion aktiv ist, welcher Prozess (Name) sie auslöst und welches
/// Profil sie aktiviert (standardmäßig Gaming). Liegt — wie
/// <see cref="MutedAlertsStore"/> / <see cref="DismissedSmartTipsStore"/> — in der
/// <c>app_settings</c>-Tabelle als einfacher, eigens definierter
/// JSON-Klartext (keine serialisierten .NET-Objekte).
/// </summary>
public static class ProcessOverlayRuleStore
{
    public const string SettingKey = "ProcessOverlayRule.v1";

    public sealed class Settings
    {
        public bool Enabled { get; set; }
        public string ProcessImageName { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to true so settings saved without this field still enable the overlay.
        /// </summary>
        public bool EnableOverlay { get; set; } = true;
        public MonitoringProfileId ProfileId { get; set; } = MonitoringProfileId.Gaming;
    }

    public static Settings Load(DatabaseService database)
    {
        var result = new Settings();
        var raw = database.GetSetting(SettingKey);
        if (string.IsNullOrWhiteSpace(raw))
        {
            return result;
        }

        try
        {
            // Properties are matched by exact name here, so the stored JSON must keep the DTO's
            // property names.
            var dto = JsonSerializer.Deserialize<SettingsDto>(raw);
            if (dto is null)
            {
                return result;
            }

            result.Enabled = dto.Enabled;
            result.ProcessImageName = dto.Process ?? string.Empty;
            result.EnableOverlay = dto.EnableOverlay;
            // Unknown or missing profile names keep the Gaming default instead of failing;
            // matching ignores case.
            if (Enum.TryParse(dto.ProfileId, ignoreCase: true, out MonitoringProfileId parsed))
            {
                result.ProfileId = parsed;
            }
        }
        catch (JsonException)
        {
        }

        return result;
    }

    public static void Save(DatabaseService database, Settings settings)
    {
        var dto = new SettingsDto
        {
            Enabled = settings.Enabled,
            Process = settings.ProcessImageName,
            EnableOverlay = settings.EnableOverlay,
            ProfileId = settings.ProfileId.ToString(),
        };
        database.SetSetting(SettingKey, JsonSerializer.Serialize(dto));
    }

    /// <summary>JSON-Form der Einstellungen (<c>{"Enabled":..., "Process":"...", "ProfileId":"Gaming", "EnableOverlay":...}</c>).</summary>
    private sealed class SettingsDto
    {
        public bool Enabled { get; set; }
        public string? Process { get; set; }
        public string? ProfileId { get; set; }
        /// <summary>
        /// Initialised to true so a stored object lacking EnableOverlay deserialises as enabled.
        /// </summary>
        public bool EnableOverlay { get; set; } = true;
    }
}

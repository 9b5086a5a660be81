using WelneLia.Core.Data;
using WelneLia.Core.Models;

namespace WelneLia.Core.Services;

/// <summary>
/// The active monitoring profile, kept in app_settings by name.
/// </summary>
public static class MonitoringProfileService
{
    public const string SettingKey = "ActiveMonitoringProfile";

    /// <summary>
    /// A missing or unknown name gives Custom.
    /// </summary>
    public static MonitoringProfileId LoadActiveProfile(DatabaseService database) =>
        Enum.TryParse<MonitoringProfileId>(database.GetSetting(SettingKey), ignoreCase: true, out var profile)
            ? profile
            : MonitoringProfileId.Custom;

    public static void SaveActiveProfile(DatabaseService database, MonitoringProfileId profile) =>
        database.SetSetting(SettingKey, profile.ToString());
}

/*
 * Settings for the local sensor API. SettingKey names a storage key, and Port starts from the same
 * DefaultPort that AppSettings.LocalApiPort uses.
 */
namespace WelneLia.Core.Configuration;

public sealed class LocalApiSettings
{
    public const string SettingKey = "LocalSensorApi.v1";
    public const int DefaultPort = 8765;

    public bool Enabled { get; set; } = true;

    public bool CompanionEnabled { get; set; } = true;

    public int Port { get; set; } = DefaultPort;
    public bool RemoteAccessEnabled { get; set; }
    public string ApiToken { get; set; } = string.Empty;
}

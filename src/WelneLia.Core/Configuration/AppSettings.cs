/*
 * Holds the app's options as one mutable object with defaults. SettingsStore.Load overwrites them
 * from the settings table and Save writes them back. A default here survives only when the stored
 * key is missing or, for the numeric fields, cannot be parsed.
 */
using WelneLia.Core.Models;

namespace WelneLia.Core.Configuration;

public sealed class AppSettings
{
    /// <summary>
    /// Read back from storage without clamping, so any parsable integer is kept, including zero or
    /// a negative value.
    /// </summary>
    public int PollIntervalSeconds { get; set; } = 5;
    public bool ShowInactiveSensors { get; set; }
    /// <summary>
    /// Starts at LocalApiSettings.DefaultPort, but is kept apart from the API's own settings.
    /// </summary>
    public int LocalApiPort { get; set; } = LocalApiSettings.DefaultPort;
    public int HistoryRetentionDays { get; set; } = 30;
    /// <summary>
    /// Pushed into Loc.Culture and LocalizationService on every Load and Save.
    /// </summary>
    public string Language { get; set; } = "de";
    public bool MonitoringEnabled { get; set; } = true;
    public bool ShowActiveAlerts { get; set; } = true;
    public bool SaveReadingsToDatabase { get; set; } = true;
    public bool MinimizeToTray { get; set; }
    public bool SlowRefreshInBackground { get; set; }
    public bool NotifyCriticalInTray { get; set; }
    public bool StartWithSystem { get; set; }

    /// <summary>Laptop-"Aktivhalter".</summary>
    public bool AktivhalterEnabled { get; set; }

    public bool AktivhalterPreventLock { get; set; } = true;

    public bool AktivhalterKeepTeams { get; set; }

    /// <summary>Intervall (15–600 s) für den Aktivhalter.</summary>
    public int AktivhalterIntervalSeconds { get; set; } = 60;

    /// <summary>Spiel-Overlay einblenden.</summary>
    public bool GameOverlayEnabled { get; set; }

    /// <summary>Overlay-Maßstab in Prozent (25–130).</summary>
    public int GameOverlayScalePercent { get; set; } = 100;

    /// <summary>Klicks gehen durch das Overlay hindurch.</summary>
    public bool GameOverlayClickThrough { get; set; } = true;

    public bool AlertSoundOnCritical { get; set; }
    public bool AlertSwitchProfileOnCritical { get; set; }
    public bool AutoQuietOnHighTemperature { get; set; }
    public bool LocalApiCompanionEnabled { get; set; } = true;
    public bool MetricsCsvExportEnabled { get; set; }
    /// <summary>
    /// The setter does not clamp. Only Load limits a stored value to 1–60, so a stored 90 becomes
    /// 60.
    /// </summary>
    public int MetricsCsvExportIntervalMinutes { get; set; } = 5;
    /// <summary>
    /// Clamped to 1–200 on Load only; direct assignments are kept as given.
    /// </summary>
    public int EnergyCostPerKwhCents { get; set; } = 35;
    public MonitoringProfileId ActiveMonitoringProfile { get; set; }
}

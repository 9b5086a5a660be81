/*
 * Copies AppSettings to and from the database's key/value settings. On load it also gives the
 * alert service its thresholds, muted sensors and per-sensor overrides. Load must come first,
 * because its Initialize call opens the connection and creates the tables that later reads and
 * writes need. Integers are stored as ToString text, MonitoringEnabled as bool.ToString text, and
 * the other flags as "1"/"0" through WriteBool. Both Load and Save end by applying the chosen
 * language, so a Save alone switches it.
 */
using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.Core.Services;
using WelneLia.Linux.Localization;

namespace WelneLia.Core.Configuration;

public sealed class SettingsStore
{
    /// <summary>
    /// Shared with other services. SettingsStore reads and writes through it but never disposes it.
    /// </summary>
    private readonly DatabaseService _database;
    /// <summary>
    /// Load changes this injected instance in place; no new settings object is created.
    /// </summary>
    private readonly AppSettings _settings;
    private readonly AlertService _alerts;

    public SettingsStore(DatabaseService database, AppSettings settings, AlertService alerts)
    {
        _database = database;
        _settings = settings;
        _alerts = alerts;
    }

    public void Load()
    {
        // Opens a fresh connection and runs the CREATE IF NOT EXISTS script, so the first load on
        // a new machine works against empty tables.
        _database.Initialize();
        AlertThresholdStore.LoadInto(_alerts, _database);
        _alerts.ApplyMutedSensors(MutedAlertsStore.Load(_database));
        _alerts.ApplySensorOverrides(SensorThresholdOverrideStore.Load(_database));
        // A missing key yields null and TryParse fails, so the current value (normally the
        // default) stays. These three integers are not clamped.
        if (int.TryParse(_database.GetSetting("PollIntervalSeconds"), out var poll))
            _settings.PollIntervalSeconds = poll;
        if (int.TryParse(_database.GetSetting("LocalApiPort"), out var port))
            _settings.LocalApiPort = port;
        if (int.TryParse(_database.GetSetting("HistoryRetentionDays"), out var retention))
            _settings.HistoryRetentionDays = retention;
        var lang = _database.GetSetting("Language");
        if (!string.IsNullOrWhiteSpace(lang))
            _settings.Language = lang;
        // Save stores this flag as "True"/"False", so it is read with bool.TryParse instead of
        // ReadBool.
        if (bool.TryParse(_database.GetSetting("MonitoringEnabled"), out var monitoring))
            _settings.MonitoringEnabled = monitoring;

        // Unlike the TryParse branches, ReadBool always assigns. A missing key resets the flag to
        // the given default rather than keeping the current value.
        _settings.ShowInactiveSensors = ReadBool("ShowInactiveSensors", false);
        _settings.ShowActiveAlerts = ReadBool("ShowActiveAlerts", true);
        _settings.SaveReadingsToDatabase = ReadBool("SaveReadingsToDatabase", true);
        _settings.MinimizeToTray = ReadBool("MinimizeToTray", false);
        _settings.SlowRefreshInBackground = ReadBool("SlowRefreshInBackground", false);
        _settings.NotifyCriticalInTray = ReadBool("NotifyCriticalInTray", false);
        _settings.StartWithSystem = ReadBool("StartWithSystem", false);
        _settings.AktivhalterEnabled = ReadBool("AktivhalterEnabled", false);
        _settings.AktivhalterPreventLock = ReadBool("AktivhalterPreventLock", true);
        _settings.AktivhalterKeepTeams = ReadBool("AktivhalterKeepTeams", false);
        // Out-of-range values are clamped, not rejected: a stored "5" becomes 15 and "900" becomes
        // 600. The same pattern below limits the overlay scale to 25–130, the CSV interval to 1–60
        // and the cost to 1–200.
        if (int.TryParse(_database.GetSetting("AktivhalterIntervalSeconds"), out var aktivhalterSec))
            _settings.AktivhalterIntervalSeconds = Math.Clamp(aktivhalterSec, 15, 600);
        _settings.GameOverlayEnabled = ReadBool("GameOverlayEnabled", false);
        if (int.TryParse(_database.GetSetting("GameOverlayScalePercent"), out var gameOverlayScale))
            _settings.GameOverlayScalePercent = Math.Clamp(gameOverlayScale, 25, 130);
        _settings.GameOverlayClickThrough = ReadBool("GameOverlayClickThrough", true);
        _settings.AlertSoundOnCritical = ReadBool("AlertSoundOnCritical", false);
        _settings.AlertSwitchProfileOnCritical = ReadBool("AlertSwitchProfileOnCritical", false);
        _settings.AutoQuietOnHighTemperature = ReadBool("AutoQuietOnHighTemperature", false);
        _settings.LocalApiCompanionEnabled = ReadBool("LocalApiCompanionEnabled", true);
        _settings.MetricsCsvExportEnabled = ReadBool("MetricsCsvExportEnabled", false);
        if (int.TryParse(_database.GetSetting("MetricsCsvExportIntervalMinutes"), out var csvInterval))
            _settings.MetricsCsvExportIntervalMinutes = Math.Clamp(csvInterval, 1, 60);
        if (int.TryParse(_database.GetSetting("EnergyCostPerKwhCents"), out var costCents))
            _settings.EnergyCostPerKwhCents = Math.Clamp(costCents, 1, 200);

        _settings.ActiveMonitoringProfile = MonitoringProfileService.LoadActiveProfile(_database);
        // Loc.Culture parses the name as an AppLanguage or falls back to ApplyFromSetting. The
        // next line then applies the same string again.
        Loc.Culture = _settings.Language;
        LocalizationService.ApplyFromSetting(_settings.Language);
    }

    public void Save()
    {
        _database.SetSetting("PollIntervalSeconds", _settings.PollIntervalSeconds.ToString());
        _database.SetSetting("LocalApiPort", _settings.LocalApiPort.ToString());
        _database.SetSetting("HistoryRetentionDays", _settings.HistoryRetentionDays.ToString());
        _database.SetSetting("Language", _settings.Language);
        _database.SetSetting("MonitoringEnabled", _settings.MonitoringEnabled.ToString());
        WriteBool("ShowInactiveSensors", _settings.ShowInactiveSensors);
        WriteBool("ShowActiveAlerts", _settings.ShowActiveAlerts);
        WriteBool("SaveReadingsToDatabase", _settings.SaveReadingsToDatabase);
        WriteBool("MinimizeToTray", _settings.MinimizeToTray);
        WriteBool("SlowRefreshInBackground", _settings.SlowRefreshInBackground);
        WriteBool("NotifyCriticalInTray", _settings.NotifyCriticalInTray);
        WriteBool("StartWithSystem", _settings.StartWithSystem);
        WriteBool("AktivhalterEnabled", _settings.AktivhalterEnabled);
        WriteBool("AktivhalterPreventLock", _settings.AktivhalterPreventLock);
        WriteBool("AktivhalterKeepTeams", _settings.AktivhalterKeepTeams);
        // Save writes whatever is in memory, even outside the range, and the next Load clamps it
        // again.
        _database.SetSetting("AktivhalterIntervalSeconds", _settings.AktivhalterIntervalSeconds.ToString());
        WriteBool("GameOverlayEnabled", _settings.GameOverlayEnabled);
        _database.SetSetting("GameOverlayScalePercent", _settings.GameOverlayScalePercent.ToString());
        WriteBool("GameOverlayClickThrough", _settings.GameOverlayClickThrough);
        WriteBool("AlertSoundOnCritical", _settings.AlertSoundOnCritical);
        WriteBool("AlertSwitchProfileOnCritical", _settings.AlertSwitchProfileOnCritical);
        WriteBool("AutoQuietOnHighTemperature", _settings.AutoQuietOnHighTemperature);
        WriteBool("LocalApiCompanionEnabled", _settings.LocalApiCompanionEnabled);
        WriteBool("MetricsCsvExportEnabled", _settings.MetricsCsvExportEnabled);
        _database.SetSetting("MetricsCsvExportIntervalMinutes", _settings.MetricsCsvExportIntervalMinutes.ToString());
        _database.SetSetting("EnergyCostPerKwhCents", _settings.EnergyCostPerKwhCents.ToString());

        // The active profile is stored by MonitoringProfileService, not as a key written in this
        // method.
        MonitoringProfileService.SaveActiveProfile(_database, _settings.ActiveMonitoringProfile);
        Loc.Culture = _settings.Language;
        LocalizationService.ApplyFromSetting(_settings.Language);
    }

    /// <summary>
    /// A missing or blank value yields defaultValue. Otherwise only "1", "true" and "True" count as
    /// true, so "TRUE" or "yes" reads as false.
    /// </summary>
    private bool ReadBool(string key, bool defaultValue = false)
    {
        var raw = _database.GetSetting(key);
        if (string.IsNullOrWhiteSpace(raw))
            return defaultValue;
        return raw is "1" or "true" or "True";
    }

    /// <summary>
    /// Writes the "1"/"0" form that ReadBool recognises.
    /// </summary>
    private void WriteBool(string key, bool value) =>
        _database.SetSetting(key, value ? "1" : "0");
}

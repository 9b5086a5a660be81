/*
 * Gives the settings view model static access to the program's settings: each property reads the
 * registered Core settings or a store, and each setter writes the change and persists it at once.
 * Services are looked up from the app's container on every access, so nothing is cached and
 * App.Services must be set before first use. Some setters also push the new value to a live
 * service: the overlay, the keep-awake service, or, for the overlay switch, the main view model's
 * toggle command.
 */
using Microsoft.Extensions.DependencyInjection;
using WelneLia.App.Resources;
using WelneLia.App.Services;
using WelneLia.Core.Configuration;
using WelneLia.Core.Data;
using WelneLia.Core.Services;
using WelneLia.Platform.Linux;
using CoreSettings = WelneLia.Core.Configuration.AppSettings;

namespace WelneLia.App.ViewModels;

public sealed partial class SettingsViewModel
{
    /// <summary>
    /// The settings this view model edits: the registered Core settings and the stores beside
    /// them. Every setter saves at once.
    /// </summary>
    private static class AppSettings
    {
        private static CoreSettings Core => Get<CoreSettings>();

        /// <summary>
        /// GetRequiredService throws when the type is not registered, rather than returning null.
        /// </summary>
        private static T Get<T>() where T : notnull => App.Services!.GetRequiredService<T>();

        private static void Save() => Get<SettingsStore>().Save();

        /// <summary>
        /// Changes the shared settings object first, then saves it; every setter below goes through
        /// here, directly or through SetOverlay or SetKeepAwake.
        /// </summary>
        private static void Set(Action<CoreSettings> change)
        {
            change(Core);
            Save();
        }

        public static int HistoryRetentionDays { get => Core.HistoryRetentionDays; set => Set(s => s.HistoryRetentionDays = value); }
        public static bool MinimizeToTray { get => Core.MinimizeToTray; set => Set(s => s.MinimizeToTray = value); }
        public static bool AlertSoundOnCritical { get => Core.AlertSoundOnCritical; set => Set(s => s.AlertSoundOnCritical = value); }
        public static bool AutoQuietOnHighTemperature { get => Core.AutoQuietOnHighTemperature; set => Set(s => s.AutoQuietOnHighTemperature = value); }
        public static bool AlertSwitchProfileOnCritical { get => Core.AlertSwitchProfileOnCritical; set => Set(s => s.AlertSwitchProfileOnCritical = value); }
        public static bool StartWithSystem { get => Core.StartWithSystem; set => Set(s => s.StartWithSystem = value); }
        public static bool SlowInBackground { get => Core.SlowRefreshInBackground; set => Set(s => s.SlowRefreshInBackground = value); }
        public static bool NotifyCriticalInTray { get => Core.NotifyCriticalInTray; set => Set(s => s.NotifyCriticalInTray = value); }
        public static bool SaveReadingsToDatabase { get => Core.SaveReadingsToDatabase; set => Set(s => s.SaveReadingsToDatabase = value); }
        public static bool AktivhalterKeepTeams { get => Core.AktivhalterKeepTeams; set => Set(s => s.AktivhalterKeepTeams = value); }
        /// <summary>
        /// Unlike the two keep-awake switches below, changing the interval only saves; it does not
        /// call the keep-awake service.
        /// </summary>
        public static int AktivhalterIntervalSeconds { get => Core.AktivhalterIntervalSeconds; set => Set(s => s.AktivhalterIntervalSeconds = value); }
        public static bool GameOverlayClickThrough { get => Core.GameOverlayClickThrough; set => SetOverlay(s => s.GameOverlayClickThrough = value); }
        public static int GameOverlayScalePercent { get => Core.GameOverlayScalePercent; set => SetOverlay(s => s.GameOverlayScalePercent = value); }

        /// <summary>
        /// The checkbox toggles the overlay the way the hotkey and the tray do.
        /// </summary>
        public static bool GameOverlayEnabled
        {
            get => Core.GameOverlayEnabled;
            set
            {
                // The command flips the stored value, saves and applies the overlay itself, so it
                // is only run when the value differs; setting the current value does nothing.
                if (value != Core.GameOverlayEnabled)
                    Get<MainViewModel>().ToggleOverlayCommand.Execute(null);
            }
        }

        public static GameOverlayService Overlay => Get<GameOverlayService>();

        /// <summary>
        /// Apply runs after the save, with the new value already in the settings object.
        /// </summary>
        private static void SetOverlay(Action<CoreSettings> change)
        {
            Set(change);
            Overlay.Apply();
        }

        public static bool AktivhalterEnabled
        {
            get => Core.AktivhalterEnabled;
            set => SetKeepAwake(s => s.AktivhalterEnabled = value);
        }

        public static bool AktivhalterPreventLock
        {
            get => Core.AktivhalterPreventLock;
            set => SetKeepAwake(s => s.AktivhalterPreventLock = value);
        }

        private static void SetKeepAwake(Action<CoreSettings> change)
        {
            Set(change);
            // Both switches are passed together, read after the change, so either setter
            // re-applies the pair as now stored.
            Get<LinuxKeepAwakeService>().Apply(Core.AktivhalterEnabled, Core.AktivhalterPreventLock);
        }

        /// <summary>
        /// Read-only here: each read loads the local API store anew.
        /// </summary>
        public static bool LocalApiEnabled => Get<LocalApiSettingsStore>().Load().Enabled;

        public static int LocalApiPort => Get<LocalApiSettingsStore>().Load().Port;

        public static bool ProcessOverlayRuleEnabled
        {
            get => ProcessOverlayRuleStore.Load(Get<DatabaseService>()).Enabled;
            set => SaveRule(rule => rule.Enabled = value);
        }

        public static string ProcessOverlayImageName
        {
            get => ProcessOverlayRuleStore.Load(Get<DatabaseService>()).ProcessImageName;
            set => SaveRule(rule => rule.ProcessImageName = value);
        }

        /// <summary>
        /// Loads the whole rule, changes one field and saves the whole rule back, so each setter
        /// keeps the rule's other fields as stored.
        /// </summary>
        private static void SaveRule(Action<ProcessOverlayRuleStore.Settings> change)
        {
            var database = Get<DatabaseService>();
            var rule = ProcessOverlayRuleStore.Load(database);
            change(rule);
            ProcessOverlayRuleStore.Save(database, rule);
        }

        public static string LoadLanguageCode() => Core.Language;

        /// <summary>
        /// The automatic choice stores the system's language, which the next start applies.
        /// </summary>
        public static void SaveLanguageCode(string code) =>
            Set(s => s.Language = code == Resource.AppLanguageAutomaticCode ? SystemLanguageCode() : code);

        /// <summary>
        /// The language of the system's locale (LC_ALL, else LC_MESSAGES, else LANG), such as "fr"
        /// for fr_FR.UTF-8; the C locale is English.
        /// </summary>
        private static string SystemLanguageCode()
        {
            // The first of the three variables that is set and non-empty wins; with none, the C
            // locale is assumed.
            var locale = new[] { "LC_ALL", "LC_MESSAGES", "LANG" }
                .Select(Environment.GetEnvironmentVariable)
                .FirstOrDefault(value => !string.IsNullOrEmpty(value)) ?? "C";
            // The code is the text before the first '_', '.' or '@': "de_DE.UTF-8" gives "de", and
            // "C.UTF-8" gives "C", which the next line maps to "en".
            var language = locale.Split('_', '.', '@')[0];
            return language is "C" or "POSIX" ? "en" : language;
        }
    }
}

/*
 * Binds the settings window to AppSettings. Each observable field is seeded from AppSettings when
 * the view model is built, and its generated change hook writes the new value straight back, so
 * edits take effect without a save step. The constructor fills the language list and picks the
 * starting entry. Choosing an entry saves the language code, reapplies localization and refreshes
 * labels. The label properties read Strings on every access. The hardware texts stay empty until
 * RefreshHardwareStatus runs.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using WelneLia.Core;
using WelneLia.Core.Localization;
using Resource = WelneLia.App.Resources.Resource;

namespace WelneLia.App.ViewModels;

/// <summary>
/// ViewModel für das Einstellungsfenster. Übernimmt die gewählte Sprache sofort
/// und bietet eine verständliche Sprachauswahl.
/// </summary>
public sealed partial class SettingsViewModel : ViewModelBase
{
    public SettingsViewModel()
    {
        // Events are subscribed before the selection below is set, so localization changes raised
        // during construction already reach Relabel.
        Loc.LanguageChanged += Relabel;
        // Resyncs the overlay switch from AppSettings when the overlay applies its state. The
        // generated setter raises its hook only on a real change, so writing back the same value
        // does not loop.
        AppSettings.Overlay.Applying += () => GameOverlayEnabled = AppSettings.GameOverlayEnabled;
        // Keeps only the language part of the UI culture, e.g. "de-AT" gives "de". An empty
        // culture name splits to a single empty string, so index 0 always exists.
        var current = CultureInfo.CurrentUICulture.Name.Split('-')[0];
        // The automatic entry is added first, so it is the fallback taken by First() below and
        // that call cannot throw.
        LanguageOptions.Add(
            new LanguageOption(
                Resource.AppLanguageAutomaticCode,
                Strings.AppLanguageAutomatic));

        foreach (var language in Resource.AvailableLanguageCodes())
        {
            var name = Resource.GetLanguagePackLanguageName(language);
            LanguageOptions.Add(new LanguageOption(language, name));
        }

        var configured = AppSettings.LoadLanguageCode();
        // Selection order: exact ordinal match with the stored code, then a case-insensitive match
        // with the UI culture's language, then the automatic entry. The field starts as null, so
        // this assignment always fires OnSelectedLanguageOptionChanged, which saves the code and
        // reapplies localization during construction.
        SelectedLanguageOption = LanguageOptions.FirstOrDefault(item =>
            string.Equals(item.LanguageCode, configured, StringComparison.Ordinal))
            ?? LanguageOptions.FirstOrDefault(item =>
                string.Equals(item.LanguageCode, current, StringComparison.OrdinalIgnoreCase))
            ?? LanguageOptions.First();
    }

    /// <summary>
    /// Calls HardwareExporter.BestResult() on every read instead of caching the message.
    /// </summary>
    public string ProcessInfo => HardwareExporter.BestResult().LastStatusMessage;

    /// <summary>
    /// Null only until the constructor assigns a list entry.
    /// </summary>
    [ObservableProperty] private LanguageOption _selectedLanguageOption = null!;
    /// <summary>
    /// These initializers read AppSettings once, when the object is created. Only
    /// GameOverlayEnabled is resynced later, through the Applying handler.
    /// </summary>
    [ObservableProperty] private int  _historyRetentionDays = AppSettings.HistoryRetentionDays;
    [ObservableProperty] private bool _minimizeToTray       = AppSettings.MinimizeToTray;
    [ObservableProperty] private bool _alertSoundOnCritical = AppSettings.AlertSoundOnCritical;
    [ObservableProperty] private bool _autoQuietOnHighTemperature = AppSettings.AutoQuietOnHighTemperature;
    [ObservableProperty] private bool _alertSwitchProfileOnCritical = AppSettings.AlertSwitchProfileOnCritical;

    [ObservableProperty] private bool _startWithSystem = AppSettings.StartWithSystem;
    [ObservableProperty] private bool _slowRefreshInBackground = AppSettings.SlowInBackground;
    [ObservableProperty] private bool _notifyCriticalInTray = AppSettings.NotifyCriticalInTray;
    [ObservableProperty] private bool _saveReadingsToDatabase = AppSettings.SaveReadingsToDatabase;
    /// <summary>
    /// Both hardware texts stay empty until RefreshHardwareStatus is invoked.
    /// </summary>
    [ObservableProperty] private string _hardwareStatusText = "";
    [ObservableProperty] private string _hardwareDetailText = "";

    [ObservableProperty] private bool _aktivhalterEnabled = AppSettings.AktivhalterEnabled;
    [ObservableProperty] private bool _aktivhalterPreventLock = AppSettings.AktivhalterPreventLock;
    [ObservableProperty] private bool _aktivhalterKeepTeams = AppSettings.AktivhalterKeepTeams;
    [ObservableProperty] private int _aktivhalterIntervalSeconds = AppSettings.AktivhalterIntervalSeconds;

    [ObservableProperty] private bool _gameOverlayEnabled = AppSettings.GameOverlayEnabled;
    [ObservableProperty] private bool _gameOverlayClickThrough = AppSettings.GameOverlayClickThrough;
    [ObservableProperty] private int _gameOverlayScalePercent = AppSettings.GameOverlayScalePercent;
    [ObservableProperty] private bool _processOverlayRuleEnabled = AppSettings.ProcessOverlayRuleEnabled;
    [ObservableProperty] private string _processOverlayImageName = AppSettings.ProcessOverlayImageName;

    /// <summary>
    /// Label getters look up Strings on each read, so they follow the active language. Bindings
    /// only pick up a new value when a change is raised for that property.
    /// </summary>
    public string ProcessOverlayRuleProcessToolTip => Strings.ProcessOverlayRuleProcessToolTip;

    public string OverlayLead => Strings.OverlayLead;
    public string OverlayEnabledLabel => Strings.OverlayEnabled;
    public string OverlayClickThroughLabel => Strings.OverlayClickThrough;
    public string OverlayScaleLabel => Strings.OverlayScale;
    public string OverlayScaleDescription => Strings.OverlayScaleDescription;
    public string ProcessOverlayRuleEnabledLabel => Strings.ProcessOverlayRuleEnabled;
    public string ProcessOverlayRuleProcessLabel => Strings.ProcessOverlayRuleProcess;
    public string ProcessOverlayRuleHint => Strings.ProcessOverlayRuleHint;
    public string GameOverlayLinuxHint => Strings.GameOverlayLinuxHint;
    public string DatabaseSaveLabel => Strings.DatabaseSaveLabel;
    public string DataLead => Strings.DataLead;
    public string DatabaseSaveEnabledLabel => Strings.DatabaseSaveEnabled;

    public string RetentionDaysLabel => Strings.RetentionDays;

    public string RetentionUnit => Strings.RetentionUnit;

    public string BackgroundLabel => Strings.BackgroundLabel;

    public string BackgroundLead => Strings.BackgroundLead;
    public string MinimizeToTrayLabel => Strings.MinimizeToTray;
    public string SlowRefreshLabel => Strings.SlowRefreshInBackground;
    public string NotifyCriticalLabel => Strings.NotifyCriticalInTray;
    public string StartWithSystemLabel => Strings.StartWithSystem;
    public string AktivhalterLead => Strings.AktivhalterLead;
    public string AktivhalterEnabledLabel => Strings.AktivhalterEnabled;
    public string AktivhalterPreventLockLabel => Strings.AktivhalterPreventScreenLock;
    public string AktivhalterKeepTeamsLabel => Strings.AktivhalterKeepTeamsActive;
    public string AktivhalterIntervalLabel => Strings.AktivhalterInterval;
    public string HardwareAccessLabel => Strings.HardwareAccessLabel;
    public string HardwareLead => Strings.HardwareLead;
    public string RefreshLabel => Strings.Refresh;
    public string AppearanceLead => Strings.AppearanceLead;
    public string LanguagePacksLabel => Strings.LanguagePacksLabel;
    public ObservableCollection<LanguageOption> LanguageOptions { get; } = new();
    public string AutomationLabel => Strings.AutomationLabel;
    public string AutomationLead => Strings.AutomationLead;
    public string AlertSoundLabel => Strings.AlertSoundLabel;
    public string AlertSoundOnCriticalLabel => Strings.AlertSoundOnCritical;

    public string AlertSwitchProfileLabel => Strings.AlertSwitchProfileLabel;
    public string AlertSwitchProfileOnCriticalLabel => Strings.AlertSwitchProfileOnCritical;
    public string AutoQuietLabel => Strings.AutoQuietLabel;

    public string AutoQuietOnHighTemperatureLabel => Strings.AutoQuietOnHighTemperature;

    public string LocalApiEnabledLabel => Strings.LocalApiEnabled;
    public string LocalApiTokenLabel => Strings.LocalApiToken;
    public string LocalApiCopyTokenLabel => Strings.LocalApiCopyToken;
    public string LocalApiStatusLabel
    {
        get
        {
            var endpoint = $"http://127.0.0.1:{AppSettings.LocalApiPort}/api";
            return AppSettings.LocalApiEnabled
                ? $"{Strings.LocalApiStatusEnabled}\n{endpoint}/health"
                : Strings.LocalApiStatusDisabled;
        }
    }

    /// <summary>
    /// The code is saved before localization is reapplied, so the reapply step can read the new
    /// choice. Only the two named labels are raised explicitly here.
    /// </summary>
    partial void OnSelectedLanguageOptionChanged(LanguageOption value)
    {
        AppSettings.SaveLanguageCode(value.LanguageCode);
        StringsExtensions.ReapplyLocalization();
        OnPropertyChanged();
        OnPropertyChanged(nameof(LanguagePacksLabel));
        OnPropertyChanged(nameof(AppearanceLead));
    }

    /// <summary>
    /// Each hook runs only when the bound value actually changes. The value is passed to
    /// AppSettings as it comes, so any range rules live in the AppSettings setters.
    /// </summary>
    partial void OnHistoryRetentionDaysChanged(int value) => AppSettings.HistoryRetentionDays = value;
    partial void OnMinimizeToTrayChanged(bool value)      => AppSettings.MinimizeToTray = value;
    partial void OnAlertSoundOnCriticalChanged(bool value) => AppSettings.AlertSoundOnCritical = value;
    partial void OnAutoQuietOnHighTemperatureChanged(bool value) => AppSettings.AutoQuietOnHighTemperature = value;
    partial void OnAlertSwitchProfileOnCriticalChanged(bool value) => AppSettings.AlertSwitchProfileOnCritical = value;
    partial void OnStartWithSystemChanged(bool value)     => AppSettings.StartWithSystem = value;
    partial void OnSlowRefreshInBackgroundChanged(bool value) => AppSettings.SlowInBackground = value;
    partial void OnNotifyCriticalInTrayChanged(bool value) => AppSettings.NotifyCriticalInTray = value;
    partial void OnSaveReadingsToDatabaseChanged(bool value) => AppSettings.SaveReadingsToDatabase = value;

    partial void OnAktivhalterEnabledChanged(bool value) => AppSettings.AktivhalterEnabled = value;
    partial void OnAktivhalterPreventLockChanged(bool value) => AppSettings.AktivhalterPreventLock = value;
    partial void OnAktivhalterKeepTeamsChanged(bool value) => AppSettings.AktivhalterKeepTeams = value;
    partial void OnAktivhalterIntervalSecondsChanged(int value) => AppSettings.AktivhalterIntervalSeconds = value;
    partial void OnGameOverlayEnabledChanged(bool value) => AppSettings.GameOverlayEnabled = value;
    partial void OnGameOverlayClickThroughChanged(bool value) => AppSettings.GameOverlayClickThrough = value;
    partial void OnGameOverlayScalePercentChanged(int value) => AppSettings.GameOverlayScalePercent = value;
    partial void OnProcessOverlayRuleEnabledChanged(bool value) => AppSettings.ProcessOverlayRuleEnabled = value;
    partial void OnProcessOverlayImageNameChanged(string value) => AppSettings.ProcessOverlayImageName = value;

    /// <summary>
    /// The toolkit generates RefreshHardwareStatusCommand from this method for binding.
    /// </summary>
    [RelayCommand]
    public void RefreshHardwareStatus()
    {
        // The summary line always fills HardwareStatusText and is also the first line of the
        // detail text.
        var line = HardwareAccessSupport.GetDetailedStatusLine();
        HardwareStatusText = line;

        var lines = new List<string> { line };
        // BestResult is fetched once, so Detail and LastStatusMessage come from the same result.
        var result = HardwareExporter.BestResult();
        // Blank parts are skipped. With a blank Detail and the message "x", the detail text
        // becomes the status line, a newline, then "x".
        if (!string.IsNullOrWhiteSpace(result.Detail))
            lines.Add(result.Detail);
        if (!string.IsNullOrWhiteSpace(result.LastStatusMessage))
            lines.Add(result.LastStatusMessage);

        HardwareDetailText = string.Join("\n", lines);
    }
}

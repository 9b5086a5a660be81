/*
 * Static text properties for the settings view, each fetching a localized string by key from Loc
 * on every read. The values are never cached, so a binding or caller that reads again after the
 * culture changes gets the new language's text. StringsExtensions sets Loc.Culture back to the
 * Language stored in the AppSettings held by the application's service container.
 */
using Microsoft.Extensions.DependencyInjection;
using WelneLia.Core.Configuration;
using WelneLia.Core.Localization;

namespace WelneLia.App.ViewModels;

/// <summary>
/// The settings texts, each read from the string tables in the current language.
/// </summary>
public static class Strings
{
    /// <summary>
    /// Each property is an expression-bodied getter that calls Loc.Get on every access, so nothing
    /// here keeps a value between reads.
    /// </summary>
    public static string AppLanguageAutomatic => Loc.Get("Main.Settings.Language.Automatic");
    public static string ProcessOverlayRuleProcessToolTip => Loc.Get("ProcessOverlayRule.Process.ToolTip");
    public static string OverlayLead => Loc.Get("Main.Settings.Section.Overlay.Lead");
    public static string OverlayEnabled => Loc.Get("Main.Overlay.Enabled");
    public static string OverlayClickThrough => Loc.Get("Main.Overlay.ClickThrough");
    public static string OverlayScale => Loc.Get("Main.Overlay.Scale.Label");
    public static string OverlayScaleDescription => Loc.Get("Main.Overlay.Scale.Description");
    public static string ProcessOverlayRuleEnabled => Loc.Get("ProcessOverlayRule.Enabled");
    public static string ProcessOverlayRuleProcess => Loc.Get("ProcessOverlayRule.ProcessLabel");
    public static string ProcessOverlayRuleHint => Loc.Get("ProcessOverlayRule.Hint");
    public static string GameOverlayLinuxHint => Loc.Get("Main.Overlay.LinuxHint");
    public static string DatabaseSaveLabel => Loc.Get("Main.DatabaseSave.Label");
    public static string DataLead => Loc.Get("Main.Settings.Section.Data.Lead");
    public static string DatabaseSaveEnabled => Loc.Get("Main.DatabaseSave.Enabled");
    public static string RetentionDays => Loc.Get("Main.Retention.Label");
    public static string RetentionUnit => Loc.Get("Main.Settings.Retention.Unit");
    public static string BackgroundLabel => Loc.Get("Main.Background.Label");
    public static string BackgroundLead => Loc.Get("Main.Settings.Section.Background.Lead");
    public static string MinimizeToTray => Loc.Get("Main.Background.MinimizeToTray");
    public static string SlowRefreshInBackground => Loc.Get("Main.Background.SlowRefresh");
    public static string NotifyCriticalInTray => Loc.Get("Main.Background.NotifyCritical");
    /// <summary>
    /// The key comes from the Startup group rather than the Main.Settings group, so editing that
    /// entry also changes the text wherever else the Startup key is shown.
    /// </summary>
    public static string StartWithSystem => Loc.Get("Startup.WindowsAutostart");
    public static string AktivhalterLead => Loc.Get("Aktivhalter.Lead");
    public static string AktivhalterEnabled => Loc.Get("Aktivhalter.Enabled");
    public static string AktivhalterPreventScreenLock => Loc.Get("Aktivhalter.PreventLock");
    public static string AktivhalterKeepTeamsActive => Loc.Get("Aktivhalter.KeepTeams");
    public static string AktivhalterInterval => Loc.Get("Aktivhalter.Interval");
    public static string HardwareAccessLabel => Loc.Get("Main.Settings.HardwareAccess.Label");
    public static string HardwareLead => Loc.Get("Main.Settings.Section.Hardware.Lead");
    public static string Refresh => Loc.Get("History.Refresh");
    public static string AppearanceLead => Loc.Get("Main.Settings.Section.Appearance.Lead");
    public static string LanguagePacksLabel => Loc.Get("Main.Settings.LanguagePacks.Label");
    public static string AutomationLabel => Loc.Get("Main.Settings.Automation.Label");
    public static string AutomationLead => Loc.Get("Main.Settings.Section.Automation.Lead");
    public static string AlertSoundLabel => Loc.Get("AlertActions.Sound.Label");
    public static string AlertSoundOnCritical => Loc.Get("AlertActions.SoundCritical");
    public static string AlertSwitchProfileLabel => Loc.Get("AlertActions.SwitchProfile.Label");
    public static string AlertSwitchProfileOnCritical => Loc.Get("AlertActions.SwitchQuietOnCritical");
    public static string AutoQuietLabel => Loc.Get("Rules.AutoQuiet.Label");
    public static string AutoQuietOnHighTemperature => Loc.Get("Rules.AutoQuietHighTemp");
    public static string LocalApiEnabled => Loc.Get("LocalApi.Enabled");
    /// <summary>
    /// The token label reuses the text of the Hub's add-PC token field, so both places show the
    /// same wording.
    /// </summary>
    public static string LocalApiToken => Loc.Get("Hub.AddPc.Token");
    public static string LocalApiCopyToken => Loc.Get("LocalApi.CopyToken");
    public static string LocalApiStatusEnabled => Loc.Get("LocalApi.Status.Enabled");
    public static string LocalApiStatusDisabled => Loc.Get("LocalApi.Status.Disabled");
}

/// <summary>
/// ReapplyLocalization requires App.Services to be set before it is called, because of the
/// null-forgiving access. GetRequiredService throws InvalidOperationException if no AppSettings is
/// registered.
/// </summary>
public static class StringsExtensions
{
    /// <summary>
    /// Applies the saved language again, so every Loc.LanguageChanged subscriber refreshes.
    /// </summary>
    public static void ReapplyLocalization() =>
        Loc.Culture = App.Services!.GetRequiredService<AppSettings>().Language;
}

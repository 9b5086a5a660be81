/*
 * Static facade over LocalizationService. The event forwards subscriptions, Get and Format pass
 * keys through, and Culture reads the current language's enum name.
 */
using WelneLia.Linux.Localization;

namespace WelneLia.Core.Localization;

public static class Loc
{
    public static event Action? LanguageChanged
    {
        add => LocalizationService.LanguageChanged += value;
        remove => LocalizationService.LanguageChanged -= value;
    }

    /// <summary>Aktuelle Sprache für persistierte Einstellungen.</summary>
    public static string Culture
    {
        get => LocalizationService.CurrentLanguage.ToString();
        set
        {
            // A name matching an AppLanguage member, ignoring case, is applied directly; any other
            // string goes to ApplyFromSetting.
            if (Enum.TryParse<AppLanguage>(value, ignoreCase: true, out var lang))
                LocalizationService.Apply(lang);
            else
                LocalizationService.ApplyFromSetting(value);
        }
    }

    public static string Get(string key) => LocalizationService.GetString(key);

    public static string Format(string key, params object[] args) =>
        LocalizationService.FormatString(key, args);
}

/*
 * Holds the process-wide UI language, serves translated strings from the matching table and sets
 * thread cultures to match. Apply swaps the table and culture and then raises LanguageChanged.
 * ApplyFromSetting turns a stored string into a language through TryParseLanguage, which accepts
 * enum names or short culture codes, and falls back to German. GetString returns the key itself
 * when a table has no entry.
 */
using System.Globalization;

namespace WelneLia.Linux.Localization;

public static class LocalizationService
{
    /// <summary>
    /// Active lookup table for GetString. It is replaced on every Apply, so it holds English
    /// entries until Apply first runs.
    /// </summary>
    private static IReadOnlyDictionary<string, string> _strings = StringTablesEnglish.All;

    public static AppLanguage CurrentLanguage { get; private set; } = AppLanguage.German;

    public static event Action? LanguageChanged;

    public static void Apply(AppLanguage language)
    {
        // Language, table and culture are all updated before the event fires, so handlers that
        // re-read strings get the new text.
        CurrentLanguage = language;
        _strings = GetStringTable(language);
        ApplyCulture(language);
        LanguageChanged?.Invoke();
    }

    public static void ApplyFromSetting(string? savedLanguage)
    {
        if (TryParseLanguage(savedLanguage, out var language))
        {
            Apply(language);
            return;
        }

        // Any unparseable setting, including null or blank, ends up German.
        Apply(AppLanguage.German);
    }

    /// <summary>
    /// Produces the enum name, which TryParseLanguage accepts back through Enum.TryParse.
    /// </summary>
    public static string ToSettingValue(AppLanguage language) => language.ToString();

    public static string GetLanguageFolder() => GetLanguageFolder(CurrentLanguage);

    public static string GetLanguageFolder(AppLanguage language) =>
        language switch
        {
            AppLanguage.German => "de",
            AppLanguage.French => "fr",
            AppLanguage.Spanish => "es",
            AppLanguage.Italian => "it",
            AppLanguage.Polish => "pl",
            _ => "en",
        };

    public static string GetString(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }

        // A missing key comes back unchanged, so untranslated entries show their key instead of
        // failing.
        return _strings.TryGetValue(key, out var value) ? value : key;
    }

    public static string FormatString(string key, params object[] args)
    {
        var format = GetString(key);
        // With no arguments the raw text is returned, so braces in it are not parsed.
        return args.Length == 0 ? format : string.Format(format, args);
    }

    private static void ApplyCulture(AppLanguage language)
    {
        var culture = GetCultureInfo(language);
        // The defaults cover threads created later, and the next two lines cover the calling
        // thread, which already has its culture.
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        Thread.CurrentThread.CurrentCulture = culture;
        Thread.CurrentThread.CurrentUICulture = culture;
    }

    private static IReadOnlyDictionary<string, string> GetStringTable(AppLanguage language) =>
        language switch
        {
            AppLanguage.German => StringTablesGerman.All,
            AppLanguage.French => StringTablesFrench.All,
            AppLanguage.Spanish => StringTablesSpanish.All,
            AppLanguage.Italian => StringTableMerge.Overlay(StringTablesEnglish.All, StringTablesItalian.All),
            AppLanguage.Polish => StringTableMerge.Overlay(StringTablesEnglish.All, StringTablesPolish.All),
            _ => StringTablesEnglish.All,
        };

    private static CultureInfo GetCultureInfo(AppLanguage language) =>
        language switch
        {
            AppLanguage.German => new CultureInfo("de-DE"),
            AppLanguage.French => new CultureInfo("fr-FR"),
            AppLanguage.Spanish => new CultureInfo("es-ES"),
            AppLanguage.Italian => new CultureInfo("it-IT"),
            AppLanguage.Polish => new CultureInfo("pl-PL"),
            _ => new CultureInfo("en-US"),
        };

    private static bool TryParseLanguage(string? savedLanguage, out AppLanguage language)
    {
        language = AppLanguage.English;
        if (string.IsNullOrWhiteSpace(savedLanguage))
        {
            return false;
        }

        var normalized = savedLanguage.Trim();
        if (Enum.TryParse<AppLanguage>(normalized, ignoreCase: true, out var parsed))
        {
            language = parsed;
            return true;
        }

        // Unknown codes still map to English.
        language = normalized.ToLowerInvariant() switch
        {
            "de" or "de-de" => AppLanguage.German,
            "fr" or "fr-fr" => AppLanguage.French,
            "es" or "es-es" => AppLanguage.Spanish,
            "it" or "it-it" => AppLanguage.Italian,
            "pl" or "pl-pl" => AppLanguage.Polish,
            "en" or "en-us" or "en-gb" => AppLanguage.English,
            _ => AppLanguage.English,
        };
        // Any unknown input of two or more characters counts as parsed, for example "xx" gives
        // English and true. A single unknown character returns false, so ApplyFromSetting falls
        // back to German.
        return normalized.Length >= 2;
    }
}

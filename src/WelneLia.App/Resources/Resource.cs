using WelneLia.Core.Localization;
using WelneLia.Linux.Localization;

namespace WelneLia.App.Resources;

/// <summary>
/// The UI languages the settings offer.
/// </summary>
public static class Resource
{
    /// <summary>
    /// The choice that follows the system's language.
    /// </summary>
    public const string AppLanguageAutomaticCode = "auto";

    /// <summary>
    /// The languages of AppLanguage as the codes LocalizationService parses ("en", "de", …).
    /// </summary>
    public static IReadOnlyList<string> AvailableLanguageCodes() =>
        Enum.GetValues<AppLanguage>().Select(LocalizationService.GetLanguageFolder).ToList();

    /// <summary>
    /// The language's own name, such as "Deutsch" for "de".
    /// </summary>
    public static string GetLanguagePackLanguageName(string code)
    {
        var language = Enum.GetValues<AppLanguage>().First(l => LocalizationService.GetLanguageFolder(l) == code);
        return Loc.Get("Main.Button.Language.To" + language);
    }
}

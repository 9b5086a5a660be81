using WelneLia.Linux.Localization;
using Xunit;

namespace WelneLia.Tests;

public class LocalizationTests
{
    [Fact]
    public void Switching_language_returns_its_text_and_falls_back_to_English()
    {
        LocalizationService.Apply(AppLanguage.German);
        Assert.Equal("Speichern", LocalizationService.GetString("Common.Save"));
        Assert.Equal("Letzte Aktualisierung: 12:00", LocalizationService.FormatString("Sensors.LastUpdate", "12:00"));
        // The German table has no text of its own for this key, so the English one shows.
        Assert.Equal("Polling interval", LocalizationService.GetString("Main.Interval.Label"));
        Assert.Equal("No.Such.Key", LocalizationService.GetString("No.Such.Key"));

        LocalizationService.Apply(AppLanguage.Spanish);
        Assert.Equal("Guardar", LocalizationService.GetString("Common.Save"));
        LocalizationService.Apply(AppLanguage.French);
        Assert.Equal("Enregistrer", LocalizationService.GetString("Common.Save"));
    }

    [Fact]
    public void A_saved_setting_picks_the_language_by_the_parsing_rules()
    {
        LocalizationService.ApplyFromSetting("polish");
        Assert.Equal(AppLanguage.Polish, LocalizationService.CurrentLanguage);
        LocalizationService.ApplyFromSetting("es-ES");
        Assert.Equal(AppLanguage.Spanish, LocalizationService.CurrentLanguage);
        // Codes with another region, and unknown codes, count as set and give English.
        LocalizationService.ApplyFromSetting("de-AT");
        Assert.Equal(AppLanguage.English, LocalizationService.CurrentLanguage);
        LocalizationService.ApplyFromSetting("xx");
        Assert.Equal(AppLanguage.English, LocalizationService.CurrentLanguage);
        // Nothing saved falls back to German.
        LocalizationService.ApplyFromSetting(" ");
        Assert.Equal(AppLanguage.German, LocalizationService.CurrentLanguage);
        Assert.Equal("Abbrechen", LocalizationService.GetString("Common.Cancel"));
    }
}

using System.Globalization;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using WelneLia.App.ViewModels;
using WelneLia.Core.Configuration;
using WelneLia.Core.Services;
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
        // Polish keeps its own texts, and a key it lacks shows the English text.
        LocalizationService.Apply(AppLanguage.Polish);
        Assert.Equal("Pakiet językowy pomocy", LocalizationService.GetString("Main.LanguagePack.Missing.Title"));
        Assert.Equal("Clicks pass through the overlay", LocalizationService.GetString("Main.Overlay.ClickThrough"));
    }

    [AvaloniaFact]
    public async Task After_a_switch_the_next_snapshot_names_and_formats_the_tiles_in_the_new_language()
    {
        using var host = new AppHost(linuxSensors: true);
        host.Get<AppSettings>().PollIntervalSeconds = 1;
        LocalizationService.Apply(AppLanguage.German);
        var monitoring = host.Get<MonitoringService>();
        var sensors = host.Get<SensorsViewModel>();
        // The monitoring loop starts under German, as the program's does.
        await host.PollAsync();
        Assert.Equal("CPU gesamt – Last", sensors.FindById("cpu/load")!.Name);

        LocalizationService.Apply(AppLanguage.English);
        // A cycle of the loop may be reading under German already; the one after it starts after
        // the switch.
        var cycles = 0;
        monitoring.SnapshotUpdated += _ => Interlocked.Increment(ref cycles);
        Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref cycles) >= 2, TimeSpan.FromSeconds(5)));
        monitoring.SetMonitoringEnabled(false);
        Dispatcher.UIThread.RunJobs();

        Assert.Equal("CPU total – load", sensors.FindById("cpu/load")!.Name);
        var english = CultureInfo.GetCultureInfo("en-US");
        var snapshot = monitoring.LastSnapshot!;
        foreach (var sensor in snapshot.Sensors)
        {
            var value = snapshot.Readings.Single(r => r.SensorId == sensor.Id).Value;
            Assert.Equal($"{value.ToString("0.#", english)} {sensor.Unit}", sensors.FindById(sensor.Id)!.ValueText);
        }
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

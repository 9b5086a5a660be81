/*
 * Drives the settings window and SettingsViewModel through the app host and checks that each
 * change takes effect at once and is also saved. Choosing a language relabels the dashboard and
 * the window and stores the language code. The automatic option resolves its language from LC_ALL.
 * Other settings reach the database and the sleep inhibitor, the overlay box follows the toggle
 * command, and the API status shows the stored port. Reloaded loads a new settings object from the
 * database, so the asserts check what was saved rather than what is in memory.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using WelneLia.App;
using WelneLia.App.Resources;
using WelneLia.App.Services;
using WelneLia.App.ViewModels;
using WelneLia.Core.Configuration;
using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.Core.Services;
using Xunit;
using CoreSettings = WelneLia.Core.Configuration.AppSettings;

namespace WelneLia.Tests;

public class SettingsTests
{
    private static CoreSettings Reloaded(AppHost host)
    {
        var settings = new CoreSettings();
        new SettingsStore(host.Get<DatabaseService>(), settings, host.Get<AlertService>()).Load();
        return settings;
    }

    [AvaloniaFact]
    public void Choosing_a_language_relabels_at_once_and_is_kept()
    {
        using var host = new AppHost();
        // English is saved first, so the window opens with English labels and the button can be
        // found by the text "Settings".
        host.Get<CoreSettings>().Language = "en";
        host.Get<SettingsStore>().Save();
        var window = AppTests.OpenMainWindow(host);
        var dashboard = host.Get<MainViewModel>().Dashboard;
        Assert.Equal("SENSORS", dashboard.SummarySensorsLabel);

        window.GetVisualDescendants().OfType<Button>().First(b => Equals(b.Content, "Settings"))
            .RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
        var settingsWindow = Assert.IsType<SettingsWindow>(Assert.Single(window.OwnedWindows));
        // The settings window is expected to show exactly seven borders with the "settingsCard"
        // class.
        Assert.Equal(7, settingsWindow.GetVisualDescendants().OfType<Border>().Count(b => b.Classes.Contains("settingsCard")));

        var relabelled = new List<string?>();
        // The recorded property names show that the dashboard raised a change event for its label,
        // not only that the value is different afterwards.
        dashboard.PropertyChanged += (_, e) => relabelled.Add(e.PropertyName);
        var settings = (SettingsViewModel)settingsWindow.DataContext!;
        // Only the selection is set and no save command runs, so the reloaded "de" shows that the
        // selection saves itself.
        settings.SelectedLanguageOption = settings.LanguageOptions.Single(o => o.LanguageCode == "de");
        Dispatcher.UIThread.RunJobs();

        Assert.Equal("Deutsch", settings.SelectedLanguageOption.Name);
        Assert.Equal("Speichern", Loc.Get("Common.Save"));
        Assert.Contains(nameof(DashboardSensorsViewModel.SummarySensorsLabel), relabelled);
        Assert.Equal("SENSOREN", dashboard.SummarySensorsLabel);
        Assert.Equal("Einstellungen", settingsWindow.Title);
        Assert.Equal("de", Reloaded(host).Language);
    }

    [AvaloniaFact]
    public void The_automatic_language_follows_the_system_locale()
    {
        using var host = new AppHost();
        var settings = host.Get<SettingsViewModel>();
        // The current LC_ALL is kept and put back in finally, so later tests see the original
        // locale even if the selection throws.
        var locale = Environment.GetEnvironmentVariable("LC_ALL");
        Environment.SetEnvironmentVariable("LC_ALL", "fr_FR.UTF-8");
        try
        {
            // Option 0 carries the automatic code. With LC_ALL set to fr_FR.UTF-8, choosing it
            // stores "fr" and applies French texts.
            settings.SelectedLanguageOption = settings.LanguageOptions[0];
        }
        finally
        {
            Environment.SetEnvironmentVariable("LC_ALL", locale);
        }

        Assert.Equal(Resource.AppLanguageAutomaticCode, settings.LanguageOptions[0].LanguageCode);
        Assert.Equal("fr", host.Get<CoreSettings>().Language);
        Assert.Equal("Enregistrer", Loc.Get("Common.Save"));
    }

    [AvaloniaFact]
    public void A_changed_setting_is_saved_and_applied_where_it_takes_effect()
    {
        CoreTests.UseStubsOnPath();
        using var host = new AppHost();
        var settings = host.Get<SettingsViewModel>();

        settings.MinimizeToTray = true;
        settings.SlowRefreshInBackground = true;
        settings.HistoryRetentionDays = 7;
        settings.ProcessOverlayImageName = "sleep";
        settings.AktivhalterEnabled = true;

        // Each value was set only through a property, so finding it in a fresh reload shows that
        // every setter saves.
        var reloaded = Reloaded(host);
        Assert.True(reloaded.MinimizeToTray);
        Assert.True(reloaded.SlowRefreshInBackground);
        Assert.Equal(7, reloaded.HistoryRetentionDays);
        Assert.Equal("sleep", ProcessOverlayRuleStore.Load(host.Get<DatabaseService>()).ProcessImageName);
        // The inhibitor is taken and released in the background, so each state is awaited for up
        // to five seconds.
        Assert.True(SpinWait.SpinUntil(CoreTests.InhibitorHeld, TimeSpan.FromSeconds(5)));
        settings.AktivhalterEnabled = false;
        Assert.True(SpinWait.SpinUntil(() => !CoreTests.InhibitorHeld(), TimeSpan.FromSeconds(5)));
    }

    [AvaloniaFact]
    public void The_overlay_box_follows_a_toggle_from_elsewhere()
    {
        using var host = new AppHost();
        var settings = host.Get<SettingsViewModel>();

        // The toggle comes from the main view model, and the settings box must show the same
        // state.
        host.Get<MainViewModel>().ToggleOverlayCommand.Execute(null);
        Assert.True(settings.GameOverlayEnabled);

        // The first click on the box then turns it off.
        settings.GameOverlayEnabled = false;
        // Clearing the box must also hide the overlay, not just change the setting.
        Assert.False(host.Get<GameOverlayService>().IsVisible);
    }

    [AvaloniaFact]
    public void The_api_status_names_the_stored_port()
    {
        using var host = new AppHost();
        var store = host.Get<LocalApiSettingsStore>();
        var api = store.Load();
        // The port is changed through the store alone. The status label built afterwards must end
        // with the loopback health URL on that port.
        api.Port = 9123;
        store.Save(api);

        Assert.EndsWith("http://127.0.0.1:9123/api/health", host.Get<SettingsViewModel>().LocalApiStatusLabel);
    }
}

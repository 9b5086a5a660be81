/*
 * Sets up the Avalonia application: it loads XAML, registers compiled themes and, for a classic
 * desktop lifetime, shows the main window bound to a view model from the static service provider.
 * Services has to be assigned before framework initialization completes. A separate startup
 * routine loads persisted settings first. It then starts monitoring, the local sensor API and
 * keep-awake, initializes licensing from the database, and loads the favorite and paused sensor
 * stores.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Microsoft.Extensions.DependencyInjection;
using WelneLia.App.ViewModels;
using WelneLia.Core.Configuration;
using WelneLia.Core.Data;
using WelneLia.Core.Services;
using WelneLia.Platform.Linux;

namespace WelneLia.App;

public class App : Application
{
    /// <summary>Root service provider.</summary>
    public static IServiceProvider? Services { get; internal set; }

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
        CompiledAvaloniaXaml.CompiledThemes.Register(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // If Services is still unassigned here, this access throws.
            var vm = Services!.GetRequiredService<MainViewModel>();
            desktop.MainWindow = new MainWindow { DataContext = vm };
        }

        base.OnFrameworkInitializationCompleted();
    }

    internal static void ConfigureServices(IServiceCollection services) => AppServiceCollectionExtensions.AddWelneLiaApp(services);

    internal static async Task StartBackgroundServicesAsync(IServiceProvider services)
    {
        var settingsStore = services.GetRequiredService<SettingsStore>();
        // Settings are loaded before any setting below is read.
        settingsStore.Load();

        var monitoring = services.GetRequiredService<MonitoringService>();
        var settings = services.GetRequiredService<AppSettings>();
        monitoring.SetMonitoringEnabled(settings.MonitoringEnabled);
        await monitoring.StartAsync().ConfigureAwait(false);

        var apiStore = services.GetRequiredService<LocalApiSettingsStore>();
        var api = apiStore.Load();
        // A configured port of zero or less keeps the port already stored for the API. For
        // example, 0 leaves the loaded port and 8080 replaces it.
        if (settings.LocalApiPort > 0)
            api.Port = settings.LocalApiPort;
        // The merged API settings are saved before the API service starts.
        apiStore.Save(api);
        services.GetRequiredService<LocalSensorApiService>().Start();

        // Apply Aktivhalter from persisted settings
        var keepAwake = services.GetRequiredService<LinuxKeepAwakeService>();
        keepAwake.Apply(settings.AktivhalterEnabled, settings.AktivhalterPreventLock);

        services.GetRequiredService<LicenseService>().InitializeFromDatabase(services.GetRequiredService<DatabaseService>());

        services.GetRequiredService<FavoriteSensorsStore>().Load();
        services.GetRequiredService<PausedSensorsStore>().Load();
    }
}

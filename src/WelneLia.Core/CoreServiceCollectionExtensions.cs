/*
 * Registers the Core services as singletons in a dependency-injection container. The host calls it
 * alongside AddWelneLiaLinuxPlatform, which supplies the platform providers these services rely
 * on.
 */
using Microsoft.Extensions.DependencyInjection;
using WelneLia.Core.Configuration;
using WelneLia.Core.Data;
using WelneLia.Core.Services;
using WelneLia.Core.Tools;

namespace WelneLia.Core;

public static class CoreServiceCollectionExtensions
{
    /// <summary>
    /// The Core services, one instance each for the life of the container. The platform's
    /// providers come from AddWelneLiaLinuxPlatform.
    /// </summary>
    public static IServiceCollection AddWelneLiaCore(this IServiceCollection services)
    {
        // Makes ILogger<T> resolvable for these services.
        services.AddLogging();
        // Each singleton is built when it is first resolved, not at registration, so the order of
        // these lines does not matter.
        services.AddSingleton<DatabaseService>();
        services.AddSingleton<AppSettings>();
        services.AddSingleton<SettingsStore>();
        services.AddSingleton<AlertService>();
        services.AddSingleton<MonitoringService>();
        services.AddSingleton<LocalApiSettingsStore>();
        services.AddSingleton<FavoriteSensorsStore>();
        services.AddSingleton<PausedSensorsStore>();
        services.AddSingleton<LicenseService>();
        services.AddSingleton<SystemReportService>();
        services.AddSingleton<LocalSensorApiService>();
        services.AddSingleton<LinuxCpuInfoService>();
        services.AddSingleton<LinuxGpuInfoService>();
        services.AddSingleton<Gpu3dBenchmarkService>();
        services.AddSingleton<ServerToolsService>();
        // Returns the same collection so registrations can be chained.
        return services;
    }
}

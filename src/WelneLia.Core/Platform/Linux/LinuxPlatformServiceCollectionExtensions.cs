/*
 * Binds the platform abstractions to their Linux implementations as singletons. Between-call
 * state, such as CPU samples and counter rates, therefore lasts for the container's life.
 */
using Microsoft.Extensions.DependencyInjection;
using WelneLia.Platform.Abstractions;
using WelneLia.Platform.Abstractions.Platform;

namespace WelneLia.Platform.Linux;

public static class LinuxPlatformServiceCollectionExtensions
{
    public static IServiceCollection AddWelneLiaLinuxPlatform(this IServiceCollection services)
    {
        services.AddSingleton<ISensorProvider, LinuxSensorProvider>();
        services.AddSingleton<ISystemInfoProvider, LinuxSystemInfoProvider>();
        services.AddSingleton<IStorageProvider, LinuxStorageProvider>();
        services.AddSingleton<IProcessProvider, LinuxProcessProvider>();
        services.AddSingleton<IPlatformActivityService, LinuxPlatformActivityService>();
        // Registered under its own type. As a singleton IDisposable, it is disposed with the
        // container, which kills any inhibitor it still holds.
        services.AddSingleton<LinuxKeepAwakeService>();
        return services;
    }
}

/*
 * Registers the application's object graph in one dependency-injection call: the Linux platform
 * and core layers first, then the task-manager performance view models as transient and the app
 * services and remaining view models as singletons.
 */
using Microsoft.Extensions.DependencyInjection;
using WelneLia.App.Services;
using WelneLia.App.ViewModels;
using WelneLia.Core;
using WelneLia.Platform.Linux;

namespace WelneLia.App;

public static class AppServiceCollectionExtensions
{
    public static IServiceCollection AddWelneLiaApp(this IServiceCollection services)
    {
        services.AddWelneLiaLinuxPlatform();
        services.AddWelneLiaCore();
        // Transient means each resolution builds a fresh instance, so every consumer gets its own
        // performance view model.
        services.AddTransient<TaskManagerCpuPerformanceViewModel>();
        services.AddTransient<TaskManagerMemoryPerformanceViewModel>();
        services.AddTransient<TaskManagerDiskPerformanceViewModel>();
        services.AddTransient<TaskManagerGpuPerformanceViewModel>();
        services.AddTransient<TaskManagerNetworkPerformanceViewModel>();
        services.AddTransient<TaskManagerPerformanceViewModel>();

        // Singletons are created once and shared by every consumer for the container's lifetime,
        // so state they hold is seen app-wide.
        services.AddSingleton<ClipboardService>();
        services.AddSingleton<TrayService>();
        services.AddSingleton<GameOverlayService>();
        services.AddSingleton<ProcessOverlayRuleService>();
        services.AddSingleton<OverlayViewModel>();
        services.AddSingleton<DashboardSensorsViewModel>();
        services.AddSingleton<MainViewModel>();
        services.AddSingleton<SensorsViewModel>();
        services.AddSingleton<HistoryViewModel>();
        services.AddSingleton<ToolsViewModel>();
        services.AddSingleton<SettingsViewModel>();
        return services;
    }
}

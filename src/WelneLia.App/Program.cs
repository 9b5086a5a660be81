/*
 * With --headless the headless host runs and Main returns without any window. Otherwise the
 * service container is built and published as App.Services, and the background services finish
 * starting before the desktop lifetime begins.
 */
using Avalonia;
using Microsoft.Extensions.DependencyInjection;

namespace WelneLia.App;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Contains("--headless"))
        {
            HeadlessHost.RunAsync(args).GetAwaiter().GetResult();
            return;
        }

        var services = new ServiceCollection();
        App.ConfigureServices(services);
        // The provider is disposed only when Main returns, after the desktop lifetime has ended.
        using var provider = services.BuildServiceProvider();
        App.Services = provider;
        App.StartBackgroundServicesAsync(provider).GetAwaiter().GetResult();
        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
    }

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UsePlatformDetect();
}

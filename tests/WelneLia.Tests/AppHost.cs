using Avalonia.Threading;
using Microsoft.Extensions.DependencyInjection;
using WelneLia.Core.Configuration;
using WelneLia.Core.Services;
using WelneLia.Platform.Abstractions;

namespace WelneLia.Tests;

/// <summary>
/// The desktop program's services as Program builds them, over a temporary data folder and a sensor
/// source the test sets (or this machine's, with linuxSensors), with settings loaded as at start.
/// </summary>
public sealed class AppHost : IDisposable
{
    public TempFolder Folder { get; } = new();
    public TestSensorSource Source { get; } = new();
    public ServiceProvider Services { get; }

    public AppHost(bool linuxSensors = false)
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder.Path);
        Environment.SetEnvironmentVariable("HOME", Folder.Path);
        var services = new ServiceCollection();
        WelneLia.App.App.ConfigureServices(services);
        if (!linuxSensors)
            services.AddSingleton<ISensorProvider>(Source);
        Services = services.BuildServiceProvider();
        WelneLia.App.App.Services = Services;
        Get<SettingsStore>().Load();
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>
    /// One monitoring cycle, with the UI updates it posts carried out.
    /// </summary>
    public async Task PollAsync()
    {
        await Get<MonitoringService>().StartAsync();
        Dispatcher.UIThread.RunJobs();
    }

    public void Dispose()
    {
        Services.Dispose();
        Folder.Dispose();
    }
}

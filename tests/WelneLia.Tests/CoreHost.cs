/*
 * Builds the Linux platform and Core services into one container over a fresh temporary data
 * folder. It also supplies TestSensorSource, a sensor provider whose readings the test sets by
 * hand. The configure callback runs after both registrations, so a test's own ISensorProvider is
 * added after the real one. For a single service, Microsoft.Extensions.DependencyInjection
 * resolves the last registration.
 */
using Microsoft.Extensions.DependencyInjection;
using WelneLia.Core;
using WelneLia.Platform.Abstractions;
using WelneLia.Platform.Abstractions.Models;
using WelneLia.Platform.Linux;

namespace WelneLia.Tests;

/// <summary>
/// The Core services as the program registers them, with their data in a temporary folder.
/// </summary>
public sealed class CoreHost : IDisposable
{
    public TempFolder Folder { get; } = new();
    public ServiceProvider Services { get; }

    public CoreHost(Action<IServiceCollection>? configure = null)
    {
        // Set before the container is built, so every service that looks up the data folder sees
        // the temporary one.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder.Path);
        var services = new ServiceCollection();
        services.AddWelneLiaLinuxPlatform();
        services.AddWelneLiaCore();
        configure?.Invoke(services);
        Services = services.BuildServiceProvider();
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    public void Dispose()
    {
        // The container is disposed before the folder, so the services are torn down before their
        // data folder goes.
        Services.Dispose();
        Folder.Dispose();
    }
}

/// <summary>
/// A sensor source whose values the test sets; every read returns them as they stand.
/// </summary>
public sealed class TestSensorSource : ISensorProvider
{
    public Dictionary<SensorDefinition, double> Values { get; } = new();

    public static SensorDefinition Sensor(string id, string unit, HardwareCategory category = HardwareCategory.Cpu) =>
        new() { Id = id, Name = id, Group = "Test", Unit = unit, Category = category, HardwareName = "Test" };

    public MonitoringSnapshot ReadSnapshot()
    {
        // All readings in a snapshot share one UTC time, which is also the snapshot's
        // CapturedAtUtc.
        var now = DateTime.UtcNow;
        return new MonitoringSnapshot
        {
            Sensors = Values.Keys.ToList(),
            Readings = Values.Select(v => new SensorReading
            {
                SensorId = v.Key.Id, Value = v.Value, TimestampUtc = now, DisplayValue = $"{v.Value} {v.Key.Unit}"
            }).ToList(),
            CapturedAtUtc = now,
        };
    }
}

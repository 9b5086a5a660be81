/*
 * Runs the app without a window by building a generic host from the App registrations plus console
 * logging, starting background services and logging the API port and endpoints. It then waits
 * until Ctrl+C or process exit completes a shared TaskCompletionSource and stops the API.
 * TrySetResult keeps a second signal harmless.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using WelneLia.Core.Configuration;
using WelneLia.Core.Services;

namespace WelneLia.App;

public static class HeadlessHost
{
    public static async Task RunAsync(string[] args)
    {
        using var host = Host.CreateDefaultBuilder(args)
            .ConfigureServices(services =>
            {
                App.ConfigureServices(services);
                services.AddLogging(builder => builder.AddConsole());
            })
            .Build();

        // Set up before the API answers, so a Ctrl+C right after its first answer is handled too.
        var tcs = new TaskCompletionSource();
        Console.CancelKeyPress += (_, e) =>
        {
            // Cancelling stops the runtime from ending the process at once, so execution resumes
            // after the await and reaches api.Stop.
            e.Cancel = true;
            tcs.TrySetResult();
        };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => tcs.TrySetResult();

        await App.StartBackgroundServicesAsync(host.Services).ConfigureAwait(false);

        var api = host.Services.GetRequiredService<LocalSensorApiService>();
        var settings = host.Services.GetRequiredService<AppSettings>();
        var logger = host.Services.GetRequiredService<ILoggerFactory>().CreateLogger("Headless");

        logger.LogInformation("WelneLia Linux headless mode");
        logger.LogInformation("API port {Port}, remote={Remote}", settings.LocalApiPort, api.Settings.RemoteAccessEnabled);
        // Doubled braces make the logger print a literal {id} instead of treating it as a template
        // placeholder.
        logger.LogInformation("Endpoints: /api/health /api/sensors /api/quicklook /api/companion /api/alerts /api/history/{{id}}");

        await tcs.Task.ConfigureAwait(false);
        api.Stop();
        logger.LogInformation("Shutdown complete.");
    }
}

using Avalonia;
using Avalonia.Headless;

// Tests share process-wide state (the UI language, XDG_DATA_HOME), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(WelneLia.Tests.TestApp))]

namespace WelneLia.Tests;

/// <summary>
/// The program's Avalonia application (its markup, resources and styles) on the headless platform.
/// </summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<WelneLia.App.App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}

/*
 * Checks the task manager performance window opened from the main window. While it is open its
 * model is exposed as MainWindow.TaskManagerPerformanceModel. It shows one core entry per CPU line
 * that CoreTests counts, a formatted usage text, a label for each section, and a CPU history that
 * grows while the window is open. After Escape closes the window, that model is cleared and the
 * history stops growing. A window shown on its own, as in the second test, stays open when Escape
 * is pressed.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using WelneLia.App;
using WelneLia.App.ViewModels;
using WelneLia.Core.Localization;
using Xunit;

namespace WelneLia.Tests;

public class TaskManagerTests
{
    /// <summary>
    /// Layout runs first, so the text blocks of a newly selected section exist before they are
    /// read.
    /// </summary>
    private static List<string?> Texts(Window window)
    {
        window.UpdateLayout();
        return window.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text).ToList();
    }

    [AvaloniaFact]
    public async Task The_performance_window_shows_this_machines_sections_live_and_closes_on_escape()
    {
        using var host = new AppHost();
        var main = AppTests.OpenMainWindow(host);
        main.GetVisualDescendants().OfType<Button>().First(b => Equals(b.Content, Loc.Get("Main.Button.TaskManager")))
            .RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
        var window = Assert.IsType<TaskManagerPerformanceWindow>(Assert.Single(main.OwnedWindows));
        var model = Assert.IsType<TaskManagerPerformanceViewModel>(window.DataContext);
        Assert.Same(model, MainWindow.TaskManagerPerformanceModel);

        var cores = window.GetVisualDescendants().OfType<ItemsControl>().Single(i => i.ItemsSource == model.Cpu.CpuCores);
        window.UpdateLayout();
        // The number of realized core rows must equal the count from CoreTests.CpuLinesInProcStat.
        Assert.Equal(CoreTests.CpuLinesInProcStat(), cores.GetRealizedContainers().Count());
        // The usage text must be a whole number or have one decimal after a dot or comma, then "
        // %", for example "7 %" or "12,5 %".
        Assert.Matches(@"^\d+([.,]\d)? %$", model.Cpu.CpuUsageText);
        Assert.Contains(model.Cpu.CpuUsageText, Texts(window));

        foreach (var (section, label) in new[]
                 {
                     ("Memory", "TaskManager.Performance.Memory.InUse"),
                     ("Disk", "TaskManager.Performance.Disk.ActiveTime"),
                     ("Gpu", "TaskManager.Performance.Gpu.DedicatedMemory"),
                     ("Network", "TaskManager.Performance.Network.Throughput"),
                 })
        {
            // Each section is selected through the command, and its label text must then appear in
            // the window.
            model.SelectSectionCommand.Execute(section);
            Assert.Contains(Loc.Get(label), Texts(window));
        }

        var samples = model.Cpu.CpuHistory.Count;
        // After 1.5 seconds at least one refresh must have added a sample.
        await Task.Delay(1500);
        Dispatcher.UIThread.RunJobs();
        Assert.True(model.Cpu.CpuHistory.Count > samples);

        // Escape must close the window, remove it from the owner's windows and clear the static
        // model reference.
        window.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);
        Dispatcher.UIThread.RunJobs();
        Assert.Empty(main.OwnedWindows);
        Assert.Null(MainWindow.TaskManagerPerformanceModel);
        // Disposed: no refresh reaches the model any more.
        samples = model.Cpu.CpuHistory.Count;
        await Task.Delay(1500);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(samples, model.Cpu.CpuHistory.Count);
    }

    [AvaloniaFact]
    public void Escape_on_the_first_section_keeps_the_window_open()
    {
        var window = new TaskManagerPerformanceWindow();
        window.Show();
        window.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);
        Dispatcher.UIThread.RunJobs();
        Assert.True(window.IsVisible);
        window.Close();
    }
}

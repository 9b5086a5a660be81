using Avalonia.Input.Platform;

namespace WelneLia.App.Services;

/// <summary>
/// Clipboard access for code without a window: the main window hands in how to reach its
/// clipboard once it is open.
/// </summary>
public sealed class ClipboardService
{
    public Func<IClipboard?>? ResolveClipboard { get; set; }

    /// <summary>
    /// Does nothing while no window has handed in its clipboard.
    /// </summary>
    public Task SetTextAsync(string text) =>
        ResolveClipboard?.Invoke()?.SetTextAsync(text) ?? Task.CompletedTask;
}

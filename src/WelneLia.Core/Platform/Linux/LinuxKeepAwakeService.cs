using System.ComponentModel;
using System.Diagnostics;
using WelneLia.Core.Localization;

namespace WelneLia.Platform.Linux;

/// <summary>
/// Keeps the machine awake through logind: while enabled, a systemd-inhibit process holds a sleep
/// lock (and an idle lock when the screen lock is to be prevented). The held command waits for
/// this process, so the lock ends with the program even if it is not disabled first.
/// </summary>
public sealed class LinuxKeepAwakeService : IDisposable
{
    private Process? _inhibitor;

    public void Apply(bool enabled, bool preventLock)
    {
        Release();
        if (!enabled)
            return;

        var start = new ProcessStartInfo("systemd-inhibit") { UseShellExecute = false };
        start.ArgumentList.Add("--what=" + (preventLock ? "sleep:idle" : "sleep"));
        start.ArgumentList.Add("--who=" + Loc.Get("Common.AppName"));
        start.ArgumentList.Add("--why=" + Loc.Get("Aktivhalter.Status.Active"));
        start.ArgumentList.Add("--mode=block");
        start.ArgumentList.Add("tail");
        start.ArgumentList.Add("--pid=" + Environment.ProcessId);
        start.ArgumentList.Add("-f");
        start.ArgumentList.Add("/dev/null");
        try
        {
            _inhibitor = Process.Start(start);
        }
        catch (Win32Exception)
        {
            // No systemd-inhibit on this machine: nothing can hold the lock.
            _inhibitor = null;
        }
    }

    private void Release()
    {
        if (_inhibitor is { HasExited: false })
            _inhibitor.Kill(entireProcessTree: true);
        _inhibitor?.Dispose();
        _inhibitor = null;
    }

    public void Dispose() => Release();
}

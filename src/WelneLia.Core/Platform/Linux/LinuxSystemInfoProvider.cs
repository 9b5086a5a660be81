/*
 * Builds the system overview from Linux files: the host name and kernel release come from
 * /proc/sys/kernel and the distribution name from the PRETTY_NAME line of /etc/os-release, each
 * falling back to a .NET runtime value when its file gives nothing.
 */
using System.Runtime.InteropServices;
using WelneLia.Platform.Abstractions;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Platform.Linux;

public sealed class LinuxSystemInfoProvider : ISystemInfoProvider
{
    public Task<SystemOverview> GetOverviewAsync(CancellationToken cancellationToken = default)
    {
        // PRETTY_NAME="Debian GNU/Linux 12 (bookworm)" names the distribution best.
        var prettyName = File.Exists("/etc/os-release")
            ? File.ReadLines("/etc/os-release")
                .FirstOrDefault(line => line.StartsWith("PRETTY_NAME=", StringComparison.Ordinal))?
                ["PRETTY_NAME=".Length..].Trim('"')
            : null;
        // The task is already complete when returned: every read runs synchronously on the
        // caller's thread, and the cancellation token is never consulted.
        return Task.FromResult(new SystemOverview(
            LinuxProcFs.ReadText("/proc/sys/kernel/hostname") ?? Environment.MachineName,
            prettyName ?? RuntimeInformation.OSDescription,
            LinuxProcFs.ReadText("/proc/sys/kernel/osrelease") ?? Environment.OSVersion.Version.ToString(),
            RuntimeInformation.OSArchitecture.ToString(),
            LinuxProcFs.ReadUptime()));
    }
}

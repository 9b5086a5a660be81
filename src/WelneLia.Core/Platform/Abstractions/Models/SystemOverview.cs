/*
 * The host's name, OS, kernel, architecture and uptime.
 */
namespace WelneLia.Platform.Abstractions.Models;

public sealed record SystemOverview(
    string HostName,
    string OsDescription,
    string KernelVersion,
    string Architecture,
    TimeSpan Uptime);

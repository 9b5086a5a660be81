/*
 * Platform contract that fetches the host's identity and uptime asynchronously.
 */
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Platform.Abstractions;

public interface ISystemInfoProvider
{
    Task<SystemOverview> GetOverviewAsync(CancellationToken cancellationToken = default);
}

/*
 * Platform contract that lists the machine's physical drives for reports.
 */
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Platform.Abstractions;

public interface IStorageProvider
{
    IReadOnlyList<StorageDrive> DiscoverDrives();
}

using WelneLia.Platform.Abstractions;
using WelneLia.Platform.Abstractions.Models;
using WelneLia.Platform.Abstractions.Platform;

namespace WelneLia.Platform.Linux;

/// <summary>
/// Drives from /sys/block. The kernel gives no wear figure without vendor tools, so wear is "—".
/// </summary>
public sealed class LinuxStorageProvider : IStorageProvider
{
    public IReadOnlyList<StorageDrive> DiscoverDrives()
    {
        var drives = new List<StorageDrive>();
        foreach (var disk in LinuxProcFs.EnumerateDisks())
        {
            // The size file counts 512-byte sectors whatever the drive's own sector size.
            var sectors = LinuxProcFs.ReadLong($"/sys/block/{disk}/size") ?? 0;
            if (sectors <= 0)
                continue;
            var model = LinuxProcFs.ReadText($"/sys/block/{disk}/device/model");
            drives.Add(new StorageDrive(
                "/dev/" + disk,
                string.IsNullOrEmpty(model) ? "—" : model,
                ByteText.Format(sectors * 512.0),
                "—"));
        }
        return drives;
    }
}

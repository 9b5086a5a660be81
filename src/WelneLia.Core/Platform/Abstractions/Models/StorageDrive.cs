namespace WelneLia.Platform.Abstractions.Models;

/// <summary>
/// A physical drive with its texts for reports; "—" where the system does not say.
/// </summary>
public sealed record StorageDrive(string DeviceName, string Model, string SizeDisplay, string WearDisplay);

using WelneLia.Core.Data;

namespace WelneLia.Core.Services;

/// <summary>
/// The licence state kept in app_settings: when the program first started (the trial start).
/// </summary>
public sealed class LicenseService
{
    public const string TrialStartKey = "License.TrialStartUtc";

    /// <summary>
    /// Records the first start when none is stored yet; a stored one is kept.
    /// </summary>
    public void InitializeFromDatabase(DatabaseService database)
    {
        if (database.GetSetting(TrialStartKey) is null)
            database.SetSetting(TrialStartKey, DateTime.UtcNow.ToString("O"));
    }
}

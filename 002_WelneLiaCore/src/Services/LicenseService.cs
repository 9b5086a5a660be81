using System.Globalization;
using WelneLia.Core.Data;

namespace WelneLia.Core.Services;

/// <summary>
/// Holds the licence state kept in app_settings: when the program first started (the trial
/// start) and any stored licence.
/// </summary>
public sealed class LicenseService
{
    public const string TrialStartKey = "License.TrialStartUtc";
    public const string LicenseStateKey = "License.State";

    public DateTime? TrialStartUtc { get; private set; }
    public string? LicenseState { get; private set; }

    /// <summary>
    /// Records the first start when none is stored yet, then loads both values.
    /// </summary>
    public void InitializeFromDatabase(DatabaseService database)
    {
        var trialStart = database.GetSetting(TrialStartKey);
        if (trialStart is null)
        {
            trialStart = DateTime.UtcNow.ToString("O");
            database.SetSetting(TrialStartKey, trialStart);
        }

        TrialStartUtc = DateTime.Parse(trialStart, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        LicenseState = database.GetSetting(LicenseStateKey);
    }
}

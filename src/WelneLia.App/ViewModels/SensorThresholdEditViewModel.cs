/*
 * Holds an editable copy of one sensor's threshold settings for an edit dialog, along with
 * localized label text. The constructor copies the five values from the given SensorThreshold and
 * only reads from it. Bindings then change the copies through observable properties that raise
 * change notifications. ToModel builds a new SensorThreshold from whatever the fields hold at that
 * moment.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using WelneLia.Core.Localization;
using WelneLia.Core.Models;

namespace WelneLia.App.ViewModels;

public sealed partial class SensorThresholdEditViewModel : ObservableObject
{
    public SensorThresholdEditViewModel(string displayName, SensorThreshold source)
    {
        DisplayName = displayName;
        WarningValue = source.WarningValue;
        CriticalValue = source.CriticalValue;
        LowerIsWorse = source.LowerIsWorse;
        WarningHysteresis = source.WarningHysteresis;
        CriticalHysteresis = source.CriticalHysteresis;
    }

    public string DisplayName { get; }

    /// <summary>
    /// Each label calls Loc.Get whenever it is read and raises no change notification, so new text
    /// appears only when a binding reads the property again.
    /// </summary>
    public string Title => Loc.Get("Thresholds.Edit.Title");
    public string Subtitle => Loc.Get("Thresholds.Edit.Subtitle");
    public string WarningLabel => Loc.Get("Thresholds.Column.Warning");
    public string CriticalLabel => Loc.Get("Thresholds.Column.Critical");
    public string LowerIsWorseLabel => Loc.Get("Thresholds.Column.LowerIsWorse");
    public string WarningHysteresisLabel => Loc.Get("Thresholds.Column.WarningHysteresis");
    public string CriticalHysteresisLabel => Loc.Get("Thresholds.Column.CriticalHysteresis");
    public string CancelLabel => Loc.Get("Common.Cancel");
    public string SaveLabel => Loc.Get("Common.Save");

    [ObservableProperty]
    public partial double WarningValue { get; set; }

    [ObservableProperty]
    public partial double CriticalValue { get; set; }

    [ObservableProperty]
    public partial bool LowerIsWorse { get; set; }

    [ObservableProperty]
    public partial double WarningHysteresis { get; set; }

    [ObservableProperty]
    public partial double CriticalHysteresis { get; set; }

    /// <summary>
    /// Each call returns a new instance built from the current edits. The two hysteresis values are
    /// set through the object initializer after the four constructor arguments.
    /// </summary>
    public SensorThreshold ToModel() => new(string.Empty, WarningValue, CriticalValue, LowerIsWorse)
    {
        WarningHysteresis = WarningHysteresis,
        CriticalHysteresis = CriticalHysteresis
    };
}

/*
 * Turns each reading of one sensor into the texts and figures a dashboard tile binds to. Update is
 * fed one reading at a time: it appends the value to a history buffer, widens the running minimum
 * and maximum, and reformats the tile's texts, while the menu headers follow the toggle flags and
 * the language.
 */
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using WelneLia.Core.Localization;
using WelneLia.Core.Models;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.App.ViewModels;

/// <summary>
/// One sensor as a dashboard tile: its latest value, load bar, the last minute as a sparkline,
/// the session's minimum and maximum, and the states its menu toggles.
/// </summary>
public sealed partial class SensorItemViewModel : ObservableObject
{
    private readonly PerformanceHistoryBuffer _samples;
    /// <summary>
    /// Starting at the opposite extremes means the first reading sets both the minimum and the
    /// maximum; before any reading they are not shown, since SecondaryText starts empty.
    /// </summary>
    private double _minimum = double.MaxValue;
    private double _maximum = double.MinValue;

    public SensorItemViewModel(SensorDefinition definition)
    {
        Definition = definition;
        // HasLoad reads Definition, so Definition is assigned first; the buffer keeps the choice
        // made here even if a later definition changes the unit.
        _samples = new PerformanceHistoryBuffer(clampToPercentRange: HasLoad);
        Loc.LanguageChanged += OnLanguageChanged;
    }

    /// <summary>
    /// Replaced by each snapshot's definition, whose names follow the language of the moment.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Name), nameof(Group), nameof(DisplayName))]
    public partial SensorDefinition Definition { get; set; }

    public string Id => Definition.Id;
    public string Name => Definition.Name;
    public string Group => Definition.Group;
    public string DisplayName => Definition.Name;
    /// <summary>
    /// Only a unit of exactly "%" counts as a load, so only such sensors move the bar and build
    /// their buffer with clampToPercentRange set.
    /// </summary>
    public bool HasLoad => Definition.Unit == "%";

    /// <summary>
    /// "Normal", "Warning" or "Critical", as the dashboard's filters compare it.
    /// </summary>
    [ObservableProperty] private string _severity = nameof(SensorSeverity.Normal);
    [ObservableProperty] private string _valueText = "—";
    [ObservableProperty] private double _loadPercent;
    [ObservableProperty] private IReadOnlyList<double> _history = [];
    [ObservableProperty] private string _secondaryText = string.Empty;
    [ObservableProperty] private string _lastUpdatedText = string.Empty;

    /// <summary>
    /// True while the sensor has given nothing but zero.
    /// </summary>
    [ObservableProperty] private bool _isInactive = true;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PinMenuHeader))]
    private bool _isFavorite;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HideMenuHeader))]
    private bool _isMonitoringEnabled = true;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(AlertMenuHeader))]
    private bool _isAlertsMuted;

    public string PinMenuHeader => Loc.Get(IsFavorite ? "Favorites.Remove" : "Favorites.Add");
    public string HideMenuHeader => Loc.Get(IsMonitoringEnabled ? "Main.Sensors.Monitoring.Pause" : "Main.Sensors.Monitoring.Resume");
    public string AlertMenuHeader => Loc.Get(IsAlertsMuted ? "Main.Sensors.UnmuteAlerts" : "Main.Sensors.MuteAlerts");

    public void Update(SensorReading reading)
    {
        ValueText = reading.DisplayValue;
        Severity = reading.Severity.ToString();
        if (HasLoad)
            LoadPercent = reading.Value;
        _samples.Add(reading.Value);
        History = _samples.GetSamples();
        _minimum = Math.Min(_minimum, reading.Value);
        _maximum = Math.Max(_maximum, reading.Value);
        // The extremes are rounded to one decimal in the current culture: readings 37.26 then 41
        // give a minimum of "37.3" and a maximum of "41".
        SecondaryText = Loc.Format("Main.Sensors.Tile.ToolTip.MinMax",
            _minimum.ToString("0.#", CultureInfo.CurrentCulture),
            _maximum.ToString("0.#", CultureInfo.CurrentCulture),
            Definition.Unit);
        LastUpdatedText = reading.TimestampUtc.ToLocalTime().ToString("T", CultureInfo.CurrentCulture);
        // Only a non-zero value clears the flag and nothing sets it back, so one non-zero reading
        // marks the sensor active for the rest of the object's life.
        if (reading.Value != 0)
            IsInactive = false;
    }

    /// <summary>
    /// Only the menu headers are re-announced; SecondaryText keeps its old language until the next
    /// reading reformats it.
    /// </summary>
    private void OnLanguageChanged()
    {
        OnPropertyChanged(nameof(PinMenuHeader));
        OnPropertyChanged(nameof(HideMenuHeader));
        OnPropertyChanged(nameof(AlertMenuHeader));
    }
}

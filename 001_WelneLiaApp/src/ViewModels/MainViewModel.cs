using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using WelneLia.Core.Configuration;
using WelneLia.Core.Localization;
using WelneLia.Core.Services;

namespace WelneLia.App.ViewModels;

/// <summary>
/// The main window: the sensor dashboard and the commands of its header, tiles and tray.
/// </summary>
public sealed partial class MainViewModel : ObservableObject
{
    private readonly HistoryViewModel _history;
    private readonly AppSettings _settings;
    private readonly SettingsStore _settingsStore;
    private readonly MonitoringService _monitoring;

    public MainViewModel(
        DashboardSensorsViewModel dashboard,
        SensorsViewModel sensors,
        HistoryViewModel history,
        AppSettings settings,
        SettingsStore settingsStore,
        MonitoringService monitoring)
    {
        Dashboard = dashboard;
        Sensors = sensors;
        _history = history;
        _settings = settings;
        _settingsStore = settingsStore;
        _monitoring = monitoring;
        Loc.LanguageChanged += () =>
        {
            OnPropertyChanged(nameof(Title));
            OnPropertyChanged(nameof(Subtitle));
            OnPropertyChanged(nameof(HelpLabel));
        };
    }

    public DashboardSensorsViewModel Dashboard { get; }
    public SensorsViewModel Sensors { get; }

    /// <summary>
    /// The window that windows opened from here belong to; the main window sets itself once open.
    /// </summary>
    public Window? Owner { get; set; }

    public string Title => Loc.Get("App.Title");
    public string Subtitle => Loc.Get("Main.Subtitle");
    public string HelpLabel => Loc.Get("Help.Title");

    [RelayCommand]
    private Task OpenSensorHistory(SensorItemViewModel? sensor)
    {
        if (sensor is not null)
            _history.SelectSensorById(sensor.Id);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Pauses or resumes the whole monitoring cycle and keeps the choice.
    /// </summary>
    [RelayCommand]
    private void ToggleMonitoring()
    {
        _settings.MonitoringEnabled = !_settings.MonitoringEnabled;
        _monitoring.SetMonitoringEnabled(_settings.MonitoringEnabled);
        _settingsStore.Save();
    }

    [RelayCommand]
    private void ToggleOverlay()
    {
        _settings.GameOverlayEnabled = !_settings.GameOverlayEnabled;
        _settingsStore.Save();
    }
}

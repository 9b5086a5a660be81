using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using WelneLia.App.Services;
using WelneLia.Core.Configuration;
using WelneLia.Core.Data;
using WelneLia.Core.Localization;
using WelneLia.Core.Models;
using WelneLia.Core.Services;

namespace WelneLia.App.ViewModels;

/// <summary>
/// The main window: the sensor dashboard and the commands of its header, tiles and tray.
/// </summary>
public sealed partial class MainViewModel : ObservableObject
{
    private readonly HistoryViewModel _history;
    private readonly FavoriteSensorsStore _favorites;
    private readonly PausedSensorsStore _pausedSensors;
    private readonly AlertService _alerts;
    private readonly DatabaseService _database;
    private readonly ClipboardService _clipboard;
    private readonly AppSettings _settings;
    private readonly SettingsStore _settingsStore;
    private readonly MonitoringService _monitoring;
    private readonly GameOverlayService _overlay;

    public MainViewModel(
        DashboardSensorsViewModel dashboard,
        SensorsViewModel sensors,
        HistoryViewModel history,
        FavoriteSensorsStore favorites,
        PausedSensorsStore pausedSensors,
        AlertService alerts,
        DatabaseService database,
        ClipboardService clipboard,
        AppSettings settings,
        SettingsStore settingsStore,
        MonitoringService monitoring,
        GameOverlayService overlay)
    {
        Dashboard = dashboard;
        Sensors = sensors;
        _history = history;
        _favorites = favorites;
        _pausedSensors = pausedSensors;
        _alerts = alerts;
        _database = database;
        _clipboard = clipboard;
        _settings = settings;
        _settingsStore = settingsStore;
        _monitoring = monitoring;
        _overlay = overlay;
        // Every label is read from the string tables, so a new language re-reads them all.
        Loc.LanguageChanged += () => OnPropertyChanged(string.Empty);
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
    public string SettingsLabel => Loc.Get("Main.StatusBar.Settings");
    public string TaskManagerLabel => Loc.Get("Main.Button.TaskManager");
    public string SqlAdminLabel => Loc.Get("Main.Button.SqlAdmin");
    public string ToolsLabel => Loc.Get("Main.Button.Tools");
    public string OpenSensorDetailsHeader => Loc.Get("Main.Sensors.EditThreshold");
    public string CopySensorValueHeader => Loc.Get("Main.Sensors.CopyValue");
    public string ExportSensorHistoryHeader => Loc.Get("History.Export");

    [RelayCommand]
    private Task OpenSensorHistory(SensorItemViewModel? sensor)
    {
        if (sensor is null)
            return Task.CompletedTask;
        _history.SelectSensorById(sensor.Id);
        var window = new HistoryWindow(_history);
        if (Owner is null)
            window.Show();
        else
            window.Show(Owner);
        return Task.CompletedTask;
    }

    [RelayCommand]
    private void TogglePinSensorDashboard(SensorItemViewModel? sensor)
    {
        if (sensor is not null)
            _favorites.Toggle(sensor.Id);
    }

    [RelayCommand]
    private void ToggleHideSensorDashboard(SensorItemViewModel? sensor)
    {
        if (sensor is not null)
            _pausedSensors.Toggle(sensor.Id);
    }

    [RelayCommand]
    private void ToggleSensorAlert(SensorItemViewModel? sensor)
    {
        if (sensor is null)
            return;
        _alerts.ToggleMuted(sensor.Id);
        Sensors.SyncAlertFlags();
    }

    /// <summary>
    /// Edits the sensor's threshold (its override, else its type's default); a saved edit becomes
    /// the sensor's override and applies from the next reading on.
    /// </summary>
    [RelayCommand]
    private async Task OpenSensorDetails(SensorItemViewModel? sensor)
    {
        if (sensor is null || Owner is null)
            return;
        var editor = new SensorThresholdEditViewModel(sensor.DisplayName,
            _alerts.GetThreshold(sensor.Definition) ?? new SensorThreshold());
        if (!await new ThresholdEditWindow(editor).ShowDialog<bool>(Owner))
            return;
        SensorThresholdOverrideStore.SetOverride(_database, sensor.Id, editor.ToModel());
        _alerts.ApplySensorOverrides(SensorThresholdOverrideStore.Load(_database));
    }

    [RelayCommand]
    private Task CopySensorValue(SensorItemViewModel? sensor) =>
        sensor is null ? Task.CompletedTask : _clipboard.SetTextAsync(sensor.ValueText);

    /// <summary>
    /// Writes the sensor's history of the history view's range as the history view's CSV.
    /// </summary>
    [RelayCommand]
    private void ExportSensorHistory(SensorItemViewModel? sensor)
    {
        if (sensor is null)
            return;
        _history.SelectSensorById(sensor.Id);
        _history.ExportCsvCommand.Execute(null);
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

    /// <summary>
    /// Turns the game overlay on or off, keeps the choice and shows or hides it.
    /// </summary>
    [RelayCommand]
    private void ToggleOverlay()
    {
        _settings.GameOverlayEnabled = !_settings.GameOverlayEnabled;
        _settingsStore.Save();
        _overlay.Apply();
    }
}

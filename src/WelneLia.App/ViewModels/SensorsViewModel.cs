/*
 * Keeps one item view model per sensor id and publishes a sorted, filtered subset of them in
 * Sensors. Monitoring snapshots and changes to the favorites and paused-sensor stores arrive as
 * events. Each is posted to the Avalonia UI thread before it touches items. Every one of those
 * paths ends in RebuildVisibleSensors, which refills Sensors and raises SensorListChanged. Callers
 * outside this class use ApplyDisplaySettings to refilter after a settings change and
 * SyncAlertFlags to refresh mute state.
 */
using System.Collections.ObjectModel;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using WelneLia.Core.Configuration;
using WelneLia.Core.Localization;
using WelneLia.Core.Services;
using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.App.ViewModels;

public sealed partial class SensorsViewModel : ObservableObject
{
    private readonly MonitoringService _monitoring;
    private readonly AppSettings _settings;
    private readonly FavoriteSensorsStore _favorites;
    private readonly PausedSensorsStore _pausedSensors;
    private readonly AlertService _alerts;
    /// <summary>
    /// The ordinal comparer matches ids character for character, so "Fan1" and "fan1" become
    /// separate items.
    /// </summary>
    private readonly Dictionary<string, SensorItemViewModel> _items = new(StringComparer.Ordinal);

    public ObservableCollection<SensorItemViewModel> Sensors { get; } = [];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(LastUpdateLabel))]
    public partial string LastUpdate { get; set; } = "—";
    public string LastUpdateLabel => Loc.Format("Sensors.LastUpdate", LastUpdate);

    public event EventHandler? SensorListChanged;

    public SensorsViewModel(
        MonitoringService monitoring,
        AppSettings settings,
        FavoriteSensorsStore favorites,
        PausedSensorsStore pausedSensors,
        AlertService alerts)
    {
        _monitoring = monitoring;
        _settings = settings;
        _favorites = favorites;
        _pausedSensors = pausedSensors;
        _alerts = alerts;
        _monitoring.SnapshotUpdated += OnSnapshotUpdated;
        // Posting keeps all item and collection changes on the UI thread, the same as the snapshot
        // path.
        _favorites.Changed += (_, _) => Dispatcher.UIThread.Post(() => SyncFavoriteFlags());
        _pausedSensors.Changed += (_, _) => Dispatcher.UIThread.Post(() => SyncMonitoringFlags());

        // With no snapshot yet, _items is empty, so these calls only clear Sensors and raise
        // SensorListChanged.
        if (_monitoring.LastSnapshot is not null)
        {
            ApplySnapshot(_monitoring.LastSnapshot);
        }
        else
        {
            SyncFavoriteFlags();
            SyncMonitoringFlags();
        }
    }

    public void ApplyDisplaySettings() => RebuildVisibleSensors();

    public SensorItemViewModel? FindById(string sensorId) =>
        _items.TryGetValue(sensorId, out var item) ? item : null;

    private void OnSnapshotUpdated(MonitoringSnapshot snapshot)
    {
        Dispatcher.UIThread.Post(() => ApplySnapshot(snapshot));
    }

    private void ApplySnapshot(MonitoringSnapshot snapshot)
    {
        // Items are never removed here, so a sensor missing from a later snapshot stays listed
        // with its previous state.
        foreach (var definition in snapshot.Sensors)
        {
            // Existing items are reused so bindings and state survive across snapshots; only
            // unseen ids get new view models. Every item takes the snapshot's definition.
            if (!_items.TryGetValue(definition.Id, out var item))
            {
                item = new SensorItemViewModel(definition)
                {
                    IsFavorite = _favorites.Contains(definition.Id),
                    IsMonitoringEnabled = !_pausedSensors.IsPaused(definition.Id),
                    IsAlertsMuted = _alerts.IsMuted(definition.Id)
                };
                _items[definition.Id] = item;
            }
            item.Definition = definition;
        }

        foreach (var reading in snapshot.Readings)
        {
            // Readings for paused sensors are dropped, so those items keep the last value seen
            // before pausing. Readings whose id has no item are ignored as well.
            if (_pausedSensors.IsPaused(reading.SensorId))
                continue;

            if (_items.TryGetValue(reading.SensorId, out var item))
                item.Update(reading);
        }

        // The UTC capture time is converted to local time and formatted with the current culture's
        // general pattern, which gives a short date and a long time.
        LastUpdate = snapshot.CapturedAtUtc.ToLocalTime().ToString("G");
        RebuildVisibleSensors();
    }

    private void SyncFavoriteFlags()
    {
        foreach (var item in _items.Values)
            item.IsFavorite = _favorites.Contains(item.Id);
        RebuildVisibleSensors();
    }

    private void SyncMonitoringFlags()
    {
        foreach (var item in _items.Values)
            item.IsMonitoringEnabled = !_pausedSensors.IsPaused(item.Id);
        RebuildVisibleSensors();
    }

    /// <summary>
    /// Unlike the other sync methods, this one does not rebuild the list, because the filter in
    /// RebuildVisibleSensors does not look at mute state.
    /// </summary>
    public void SyncAlertFlags()
    {
        foreach (var item in _items.Values)
            item.IsAlertsMuted = _alerts.IsMuted(item.Id);
    }

    private void RebuildVisibleSensors()
    {
        // Clearing and re-adding every item gives one consistent order. OrderBy is stable, so
        // items with equal Group and Name keep the dictionary's enumeration order.
        Sensors.Clear();
        foreach (var item in _items.Values
                     .OrderBy(i => i.Group)
                     .ThenBy(i => i.Name))
        {
            // With ShowInactiveSensors off, an item whose IsInactive is true stays in _items but
            // is left out of Sensors.
            if (!_settings.ShowInactiveSensors && item.IsInactive)
                continue;
            Sensors.Add(item);
        }

        // This event is raised after every rebuild, even when the visible contents did not change.
        SensorListChanged?.Invoke(this, EventArgs.Empty);
    }
}

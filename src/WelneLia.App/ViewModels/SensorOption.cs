namespace WelneLia.App.ViewModels;

/// <summary>
/// A sensor to pick in a list: the text shown and the sensor's id.
/// </summary>
public sealed record SensorOption(string Display, string Id)
{
    public override string ToString() => Display;
}

namespace WelneLia.Core.Models;

/// <summary>
/// Fixed ring buffer for Quicklook sparklines: exactly 60 slots, oldest overwritten when full.
/// </summary>
public sealed class PerformanceHistoryBuffer
{
    private const int Capacity = 60;

    private readonly bool _clampToPercentRange;
    private int _start;
    private int _count;

    private readonly double[] _ring = new double[Capacity];

    public PerformanceHistoryBuffer(bool clampToPercentRange = true)
    {
        _clampToPercentRange = clampToPercentRange;
    }

    public int ValueCount => _count;

    /// <summary>
    /// Returns a new array ordered oldest to newest, so callers can keep it while Add keeps
    /// writing.
    /// </summary>
    public IReadOnlyList<double> GetSamples()
    {
        if (_count <= 0)
            return Array.Empty<double>();

        var samples = new double[_count];
        for (var i = 0; i < _count; i++)
            samples[i] = _ring[(_start + i) % Capacity];
        return samples;
    }

    /// <summary>
    /// Percent metrics clamp to 0–100. Other metrics are only floored at 0; NaN/Infinity are ignored.
    /// </summary>
    public void Add(double value)
    {
        if (double.IsNaN(value) || double.IsInfinity(value))
            return;

        if (_clampToPercentRange)
            value = Math.Clamp(value, 0, 100);
        else if (value < 0)
            value = 0;

        // Until the buffer is full, each value goes into the slot after the last sample, and
        // _start stays 0.
        if (_count < Capacity)
        {
            _ring[(_start + _count) % Capacity] = value;
            _count++;
            return;
        }

        // When full, _start moves past the oldest sample and the new value overwrites the slot
        // that sample held: (_start + 59) % 60 is the old _start. For example, _start 0 becomes 1
        // and the value lands in slot 0.
        _start = (_start + 1) % Capacity;
        _ring[(_start + _count - 1) % Capacity] = value;
    }
}

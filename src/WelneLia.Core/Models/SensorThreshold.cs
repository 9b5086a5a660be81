using WelneLia.Platform.Abstractions.Models;

namespace WelneLia.Core.Models;

/// <summary>Warn-/Kritisch-Grenzen für einen Sensortyp.</summary>
public sealed class SensorThreshold
{
    /// <summary>Warngrenze.</summary>
    public double WarningValue { get; set; }

    /// <summary>Kritisch-Grenze.</summary>
    public double CriticalValue { get; set; }

    /// <summary>Vorstufe vor der Warngrenze.</summary>
    public double CarefulValue { get; set; }

    /// <summary>Niedrigere Werte sind schlechter (z. B. Lüfter-RPM).</summary>
    public bool LowerIsWorse { get; set; }

    public string SensorType { get; set; } = string.Empty;

    /// <summary>
    /// Optionale Toleranz gegen Wackler am Grenzfall: Warnstufe wird erst abgewertet,
    /// sobald der Wert mehr als {WarningHysteresis} jenseits des Warn-Grenzwerts liegt.
    /// Gleiches gilt für {CriticalHysteresis} gegenüber {CriticalValue}.
    /// </summary>
    public double WarningHysteresis { get; set; }
    public double CriticalHysteresis { get; set; }

    public SensorThreshold() { }

    public SensorThreshold(string sensorType, double warningValue, double criticalValue, bool lowerIsWorse = false)
    {
        SensorType    = sensorType;
        WarningValue  = warningValue;
        CriticalValue = criticalValue;
        LowerIsWorse  = lowerIsWorse;
        CarefulValue  = DeriveDefaultCareful(warningValue, criticalValue, lowerIsWorse);
    }

    /// <summary>Ohne Override: liegt um die halbe Spanne Warn→Kritisch vor der Warngrenze.</summary>
    internal static double DeriveDefaultCareful(double warning, double critical, bool lowerIsWorse) =>
        lowerIsWorse
            ? warning + (warning - critical) * 0.5
            : warning - (critical - warning) * 0.5;

    /// <summary>
    /// Starting from Normal means no hysteresis band applies, so this is the plain threshold check.
    /// </summary>
    public SensorSeverity Evaluate(double value) =>
        Evaluate(value, SensorSeverity.Normal);

    /// <summary>
    /// Stateful evaluation mit Hysterese: behält die vorige Severity bis der Wert die
    /// (Hysterese-erweiterte) Grenze eindeutig zurückkehrt.
    /// Ohne Hysterese (0, Default) verhält sich das Verfahren wie {Evaluate(double)}.
    /// </summary>
    public SensorSeverity Evaluate(double value, SensorSeverity previousSeverity)
    {
        // Negative hysteresis is treated as 0 throughout. Here a previous Critical holds until the
        // value rises above CriticalValue + CriticalHysteresis.
        if (LowerIsWorse)
        {
            // Z. B. Lüfter-RPM (weniger ist gefährlicher).
            if (previousSeverity == SensorSeverity.Critical &&
                value <= CriticalValue + Math.Max(0, CriticalHysteresis))
                return SensorSeverity.Critical;

            // A previous Warning or Critical that left its own band stays at least Warning inside
            // the widened warning band. It falls to Normal only above WarningValue +
            // WarningHysteresis.
            if (previousSeverity >= SensorSeverity.Warning &&
                value <= WarningValue + Math.Max(0, WarningHysteresis))
                return value <= CriticalValue ? SensorSeverity.Critical : SensorSeverity.Warning;

            if (value <= CriticalValue) return SensorSeverity.Critical;
            if (value <= WarningValue)  return SensorSeverity.Warning;
            return SensorSeverity.Normal;
        }

        // Example: with critical 90 and hysteresis 3, a previous Critical stays Critical down to
        // 87. At 86.9 it moves on to the warning check.
        if (previousSeverity == SensorSeverity.Critical &&
            value >= CriticalValue - Math.Max(0, CriticalHysteresis))
            return SensorSeverity.Critical;

        // Example: with warning 80 and hysteresis 2, a previous Warning holds down to 78. The
        // value can still climb to Critical from here.
        if (previousSeverity >= SensorSeverity.Warning &&
            value >= WarningValue - Math.Max(0, WarningHysteresis))
            return value >= CriticalValue ? SensorSeverity.Critical : SensorSeverity.Warning;

        if (value >= CriticalValue) return SensorSeverity.Critical;
        if (value >= WarningValue)  return SensorSeverity.Warning;
        return SensorSeverity.Normal;
    }
}

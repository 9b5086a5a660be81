using WelneLia.Core;
using WelneLia.Core.Localization;

namespace WelneLia.App.ViewModels;

public static class HardwareAccessSupport
{
    /// <summary>
    /// The kinds of hardware whose sensors this machine lets the program read, or why none.
    /// </summary>
    public static string GetDetailedStatusLine()
    {
        var result = HardwareExporter.BestResult();
        return result.Sources.Count > 0
            ? string.Join(", ", result.Sources)
            : Loc.Format("Main.HardwareAccess.Restricted", result.LastStatusMessage);
    }
}

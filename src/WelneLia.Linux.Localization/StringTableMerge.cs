/*
 * Builds a new table from a base table with a second table's entries layered on top, for language
 * tables with gaps.
 */
namespace WelneLia.Linux.Localization;

internal static class StringTableMerge
{
    public static IReadOnlyDictionary<string, string> Overlay(
        IReadOnlyDictionary<string, string> baseTable,
        IReadOnlyDictionary<string, string>? overrides)
    {
        // A fresh dictionary, so neither input is modified.
        var merged = new Dictionary<string, string>();
        foreach (var pair in baseTable)
        {
            merged[pair.Key] = pair.Value;
        }

        if (overrides is null)
        {
            return merged;
        }

        foreach (var pair in overrides)
        {
            // An override replaces the base value for the same key.
            merged[pair.Key] = pair.Value;
        }

        return merged;
    }
}

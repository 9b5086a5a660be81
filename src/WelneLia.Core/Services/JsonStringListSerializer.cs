using System.Text.Json;

namespace WelneLia.Core.Services;

/// <summary>
/// Kleiner, gemeinsamer JSON-Helfer für die einfachen, eigens definierten
/// Listen-Einstellungen (stumme Sensoren, geschlossene Smart-Tipps): ein
/// JSON-Array von Zeichenketten, ohne serialisierte .NET-Objekte.
/// </summary>
internal static class JsonStringListSerializer
{
    public static string Serialize(IEnumerable<string> items)
    {
        // Whitespace-only entries are dropped and duplicates are removed with ordinal comparison
        // before writing, so the stored array stays a clean set.
        return JsonSerializer.Serialize(items.Where(i => !string.IsNullOrWhiteSpace(i)).Distinct(StringComparer.Ordinal));
    }

    public static IEnumerable<string> Deserialize(string? json)
    {
        // An empty or never-written setting means "no entries", not an error.
        if (string.IsNullOrWhiteSpace(json))
        {
            return Array.Empty<string>();
        }
        try
        {
            var parsed = JsonSerializer.Deserialize<string[]>(json);
            // A JSON null literal parses to null and becomes an empty list; blank entries from
            // hand-edited JSON are filtered here too.
            return parsed?.Where(id => !string.IsNullOrWhiteSpace(id)) ?? Array.Empty<string>();
        }
        catch (JsonException)
        {
            // Malformed JSON or a non-string-array shape is treated as empty, so a damaged setting
            // never blocks startup.
            return Array.Empty<string>();
        }
    }
}

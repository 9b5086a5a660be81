/*
 * Finds installed desktop applications by reading the .desktop files directly inside two fixed
 * system directories and turning each visible entry into an InstalledProgramInfo.
 * ScanDesktopEntries walks the roots in order and parses each file line by line, looking only at
 * the [Desktop Entry] group. It drops hidden or incomplete entries and repeated names, then
 * returns the list sorted by name; nothing is cached, so every call reads the disk again.
 */
namespace WelneLia.Core.Services;

/// <summary>
/// Ein im System installiertes Programm (aus einer XDG-<c>.desktop</c>-Datei), als
/// Profilregel zum automatischen Aktivieren des Gaming-Profils/Overlays nutzbar.
/// </summary>
public sealed class InstalledProgramInfo
{
    /// <summary>Kategorie-Überschrift im Profilregel-Dialog — standardmäßig <c>Desktop</c>.</summary>
    public string CategoryLabel { get; init; } = "Desktop";

    /// <summary>
    /// Taken from the last unlocalized Name= line of the main group and trimmed; never blank for a
    /// scanned entry.
    /// </summary>
    public required string Name { get; init; }
    public required string Comment { get; init; }
    /// <summary>
    /// Raw value of the Exec= line, kept as written in the file without splitting the command.
    /// </summary>
    public required string Exec { get; init; }
    public required string FilePath { get; init; }
}

/// <summary>
/// Scannt die XDG-Standard-Pfade nach installierten <c>.desktop</c>-Dateien (nur ohne
/// <c>NoDisplay=true</c>) — eine praxisnahe Bekanntmachung desktop-Anwendungen auf Linux.
/// </summary>
public static class ProgramsService
{
    public static IReadOnlyList<InstalledProgramInfo> ScanDesktopEntries()
    {
        var result = new List<InstalledProgramInfo>();
        // Names already taken, compared case-insensitively; /usr/share/applications is scanned
        // first, so its entry wins over a same-named one under /usr/local.
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        string[] roots =
        {
            "/usr/share/applications",
            "/usr/local/share/applications",
        };

        foreach (var root in roots)
        {
            if (!Directory.Exists(root))
            {
                continue;
            }

            foreach (var file in Directory.EnumerateFiles(root, "*.desktop"))
            {
                // A file that cannot be read is skipped by the empty catch below, so one broken
                // entry does not stop the scan.
                try
                {
                    string? name = null;
                    string? comment = null;
                    string? exec = null;
                    bool hidden = false;
                    // Starts true, so key lines before any group header are read as if they
                    // belonged to the main group.
                    bool inMainSection = true;

                    foreach (var line in File.ReadLines(file))
                    {
                        if (line.StartsWith("[", StringComparison.Ordinal))
                        {
                            inMainSection = line.StartsWith("[Desktop Entry]", StringComparison.Ordinal);
                            continue;
                        }
                        if (!inMainSection)
                        {
                            continue;
                        }
                        // The prefix test ignores case, so NoDisplay=True also hides the entry,
                        // and hidden stays set even if more keys follow.
                        if (line.StartsWith("NoDisplay=true", StringComparison.OrdinalIgnoreCase))
                        {
                            hidden = true;
                            continue;
                        }
                        // Ordinal prefixes do not match localized keys such as Name[de]=, and a
                        // later line with the same key overwrites an earlier one.
                        if (line.StartsWith("Name=", StringComparison.Ordinal))
                        {
                            name = line[5..].Trim();
                        }
                        else if (line.StartsWith("Comment=", StringComparison.Ordinal))
                        {
                            comment = line[8..].Trim();
                        }
                        else if (line.StartsWith("Exec=", StringComparison.Ordinal))
                        {
                            exec = line[5..].Trim();
                        }
                    }

                    if (hidden || string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(exec))
                    {
                        continue;
                    }
                    if (!seen.Add(name!))
                    {
                        continue;
                    }

                    result.Add(new InstalledProgramInfo
                    {
                        Name = name!,
                        Comment = comment ?? string.Empty,
                        Exec = exec!,
                        FilePath = file,
                    });
                }
                catch
                {
                }
            }
        }

        // Sorted case-insensitively by name, so the order does not depend on the order in which
        // directories or files were enumerated.
        return result.OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase).ToList();
    }
}

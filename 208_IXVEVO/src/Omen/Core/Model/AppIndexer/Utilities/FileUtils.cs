/*
 * Static helpers for the indexer: cleaning comma-separated process name lists, reading
 * modification times, and putting paths into a comparable form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace IXVEVO.Omen.Core.Model.AppIndexer.Utilities;

/// <summary>
/// File and path helpers used by the app indexer.
/// </summary>
internal class FileUtils
{
    /// <summary>
    /// Return the CSV of filtered process names.
    /// </summary>
    /// <param name="processNames">Input CSV.</param>
    /// <param name="excludedProcessNames">Excluded set.</param>
    /// <returns>Filtered CSV.</returns>
    public static string FilterProcessNamesFromCSV(string processNames, IReadOnlyList<string> excludedProcessNames)
    {
        if (String.IsNullOrEmpty(processNames))
        {
            return string.Empty;
        }

        // Exclusions are compared in lowercase, so case differences never let a name through.
        var excludedNamesLower = new HashSet<string>(excludedProcessNames.Select(name => name.ToLowerInvariant()));

        // Splits on commas and on U+0001. Each name is trimmed, lowercased and deduplicated. For
        // "Game.exe, game.exe,,Launcher" with "launcher" excluded, the result is "game.exe".
        IEnumerable<string> filteredNames = processNames
            .Split([',', '\u0001'])
            .Select(name => name.Trim().ToLowerInvariant())
            .Distinct()
            .Where(name => (!String.IsNullOrEmpty(name)) && !excludedNamesLower.Contains(name));

        return string.Join(",", filteredNames);
    }

    public static long GetFileLastModifiedDate(IFileSystem fileSystem, string fileName)
    {
        if (!fileSystem.File.Exists(fileName))
        {
            // Zero marks a missing file, and otherwise the value is the local last-write time in
            // ticks.
            return 0;
        }
        return fileSystem.File.GetLastWriteTime(fileName).Ticks;
    }

    public static string NormalizePath(string path)
    {
        var normalizedPath = string.Empty;
        try
        {
            // Converts a path, including a file URI, to a full path. It strips trailing separators
            // and uppercases the result, so "c:\games\foo\" becomes "C:\GAMES\FOO". Relative input
            // makes the Uri constructor throw, which gives an empty string.
            normalizedPath = Path.GetFullPath(new Uri(path).LocalPath)
                                 .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                                 .ToUpperInvariant();
        }
        catch (Exception e)
        {
            AppsIndexer.Log_Error($"Error normalizing path {path}: {e.Message}");
        }
        return normalizedPath;
    }
}

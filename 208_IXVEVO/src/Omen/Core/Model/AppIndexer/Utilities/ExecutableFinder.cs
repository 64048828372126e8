/*
 * Picks an app's main executable and its process names by scanning the install folder and
 * filtering out helper programs. FindTargetExecutable runs a fixed chain of checks: a single file,
 * a name match, the user's game config store in the registry, an abbreviation, the file
 * description, a bin folder, and then any file with an icon. Each check runs only while no earlier
 * one has found a result. Several checks use the same cleaned app name, built by deleting
 * characters that are invalid in file names. Failures are logged and give an empty string rather
 * than an exception.
 */
namespace IXVEVO.Omen.Core.Model.AppIndexer.Utilities;

using IXVEVO.Omen.Core.Utilities.Extensions;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.InteropServices;

public class ExecutableFinder : IExecutableFinder
{
    /// <summary>
    /// Keys are lowercase friendly names, because GetExecutablePath lowercases its input before the
    /// lookup.
    /// </summary>
    private readonly ConcurrentDictionary<string, ISpecialExecutablePathLocator> _specialExecutableList;

    [DllImport("Shell32.dll")]
    public static extern int SHDefExtractIcon(string iconFile, int iconIndex, uint flags, ref nint hiconLarge, nint hiconSmall, uint iconSize);

    [DllImport("User32.dll")]
    public static extern int DestroyIcon(nint hIcon);

    /// <summary>
    /// Subkey path under HKEY_CURRENT_USER. CheckGameConfigStore reads one value from each child
    /// key beneath it.
    /// </summary>
    internal readonly string CONFIG_STORE_PATH = @"System\GameConfigStore\Children";

    public ExecutableFinder()
    {
        _specialExecutableList = new ConcurrentDictionary<string, ISpecialExecutablePathLocator>
        {
            ["filament"] = new UtomikSpecialExecutablePathLocator(),
            ["wildtangent games"] = new WildTangentSpecialExecutablePathLocator()
        };
    }

    /// <summary>
    /// Path.GetExtension includes the dot, so the extensions must be like ".exe" and are compared
    /// without regard to case. The search is recursive over the whole install tree.
    /// </summary>
    internal string[] GetFilesByExtensions(IFileSystem fileSystem, string installLocation, string[] extensions)
    {
        if (extensions == null)
        {
            throw new ArgumentNullException("extensions");
        }

        return fileSystem.Directory
            .GetFiles(installLocation, "*.*", SearchOption.AllDirectories)
            .Where(f => extensions.Contains(Path.GetExtension(f), StringComparer.OrdinalIgnoreCase))
            .ToArray();
    }

    /// <summary>
    /// Returns a comma-separated list of every filtered exe name without extension. If a name
    /// equals the cleaned app name, with or without its spaces, it returns that single name
    /// instead. For "My Game" with files helper.exe and MyGame.exe, it gives "MyGame", not
    /// "helper,MyGame".
    /// </summary>
    public string GetProcessNames(IFileSystem fileSystem, string appName, string installLocation)
    {
        var foundProcessNames = string.Empty;
        try
        {
            var childExes = fileSystem.Directory.GetFiles(installLocation, "*.exe", SearchOption.AllDirectories)
                .Select(fileName => Path.GetFileNameWithoutExtension(fileName)).ToArray();
            childExes = FilterExeList(childExes);
            // Splitting on the invalid characters and joining again deletes them, so "Halo: Reach"
            // becomes "Halo Reach" on Windows.
            var cleanedAppName = string.Concat(appName.Split(Path.GetInvalidFileNameChars()));
            foreach (string childName in childExes)
            {
                foundProcessNames += childName + ",";
                // compare app name to the process name
                if (childName.Equals(cleanedAppName, StringComparison.OrdinalIgnoreCase) ||
                    childName.Equals(cleanedAppName.Replace(" ", ""), StringComparison.OrdinalIgnoreCase))
                {
                    // The match replaces the names gathered so far rather than being appended to
                    // them.
                    foundProcessNames = childName;
                    break;
                }
            }
            foundProcessNames = foundProcessNames.TrimEnd(',');
        }
        catch (Exception e)
        {
            AppsIndexer.Log_Error($"Unable to get process names for {appName}: {e.Message}");
        }
        return foundProcessNames;
    }

    public string FindTargetExecutable(IFileSystem fileSystem, IRegistry registry, string appName, string installLocation, string searchPattern = ".exe")
    {
        AppsIndexer.Log_Info($"Looking for target executable for {appName} in {installLocation}");
        var exe = string.Empty;
        // Several extensions can be given with '|' between them, for example ".exe|.bat".
        var searchPatterns = searchPattern.Split('|');
        var exes = GetFilesByExtensions(fileSystem, installLocation, searchPatterns);

        if (exes.Length != 0)
        {
            AppsIndexer.Log_Info($"Found {exes.Length} exes for app {appName}");

            // A lone candidate is taken before filtering, so it is returned even if its name is on
            // the helper list.
            if (exes.Length == 1)
            {
                exe = exes[0];
                AppsIndexer.Log_Info($"Only 1 exe: Game {appName} using {exe}");
            }

            // The remaining checks see only the filtered list. The config-store check does not use
            // the list at all.
            exes = FilterExeList(exes);

            if (string.IsNullOrEmpty(exe))
            {
                // look for the first exe that matches the app name
                exe = CompareExeNames(appName, exes);

                if (!string.IsNullOrEmpty(exe))
                {
                    AppsIndexer.Log_Info($"Compared exe: Game {appName} using {exe}");
                }
            }

            if (string.IsNullOrEmpty(exe))
            {
                // The result comes straight from the registry, so it may be a file outside the
                // filtered list.
                exe = CheckGameConfigStore(registry, installLocation);
                if (!string.IsNullOrEmpty(exe))
                {
                    AppsIndexer.Log_Info($"In config store: Game {appName} using {exe}");
                }
            }

            if (string.IsNullOrEmpty(exe))
            {
                exe = CheckAbbrNames(appName, exes);
                if (!string.IsNullOrEmpty(exe))
                {
                    AppsIndexer.Log_Info($"Abbr names: Game {appName} using {exe}");
                }
            }

            if (string.IsNullOrEmpty(exe))
            {
                exe = CheckExeDescriptions(appName, exes);
                if (!string.IsNullOrEmpty(exe))
                {
                    AppsIndexer.Log_Info($"In Description: Game {appName} using {exe}");
                }
            }

            if (string.IsNullOrEmpty(exe))
            {
                exe = CheckForBinaryFolders(exes);
                if (!string.IsNullOrEmpty(exe))
                {
                    AppsIndexer.Log_Info($"In bin folder: Game {appName} using {exe}");
                }
            }

            if (string.IsNullOrEmpty(exe))
            {
                // Last resort: the first remaining file, in enumeration order, that yields a shell
                // icon.
                exe = CheckExeIcons(exes);
                if (!string.IsNullOrEmpty(exe))
                {
                    AppsIndexer.Log_Info($"Last resort: Game {appName} using {exe}");
                }
            }
        }

        return exe;
    }

    /// <summary>
    /// Returns the first MatchedExeFullPath value whose normalized form begins with the normalized
    /// install location. The comparison ignores case. The value is returned as stored, not
    /// normalized.
    /// </summary>
    internal string CheckGameConfigStore(IRegistry registry, string installLocation)
    {
        var exe = string.Empty;
        var normalizedPath = FileUtils.NormalizePath(installLocation);
        try
        {
            foreach (var key in registry.GetRegistryKeys(Registry.CurrentUser, CONFIG_STORE_PATH).ToList())
            {
                var keyPath = Path.Combine(CONFIG_STORE_PATH, key);
                var exePath = registry.GetRegistryValue(Registry.CurrentUser, keyPath, "MatchedExeFullPath");
                if (!string.IsNullOrEmpty(exePath) && FileUtils.NormalizePath(exePath).StartsWith(normalizedPath, StringComparison.OrdinalIgnoreCase))
                {
                    exe = exePath;
                    break;
                }
            }
        }
        catch (Exception e)
        {
            AppsIndexer.Log_Error($"Unable to find in game config store {e}");
        }
        return exe;
    }

    /// <summary>
    /// Each name is lowercased and tested for containing any entry, so a partial match is enough.
    /// For example, "GameUpdater" contains "update" and "Uninstall" contains "install", so both are
    /// dropped.
    /// </summary>
    internal string[] FilterExeList(string[] exes)
    {
        // filter out known process names that are not fully uninstalled when an app is uninstalled
        var filteredExes = new HashSet<string>
        {
            "vcredist", "vc_redist", "crashreporter", "crashhandler", "crashsender", "uninst", "install", "setup", "bugreport", "crossproxy",
            "awesomium_process", "gameloader", "qqlogin", "update", "tguard", "tguardsvc", "tp3helper", "tencentdl", "tensafe", "qqpcexternal",
            "tclsqmfix", "exceptionreport", "teniodl", "lotteryflash", "qqexternal", "uachelper", "insttxsso", "crossliveupdate", "tclsqmfix",
            "qqpcdetector", "awesomiumprocess", "assistant", "bug_rpt", "inst_tgplsp", "tgp_daemon", "tgp_launcher", "crossssoholder", "faststart",
            "videoeditor", "videorecorder", "recordershell", "tphelper.installer", "tphelper"
        };

        return exes
            .Where(exe => !filteredExes.Any(filteredExe => Path.GetFileNameWithoutExtension(exe).ToLower().Contains(filteredExe)))
            .ToArray();
    }

    /// <summary>
    /// Besides exact matches, a file also matches when its name appears inside the app name. For
    /// "Space Game 2", "Game.exe" matches. The first match in list order wins.
    /// </summary>
    internal string CompareExeNames(string appName, string[] exes)
    {
        var exe = string.Empty;
        try
        {
            var cleanedAppName = string.Concat(appName.Split(Path.GetInvalidFileNameChars()));
            foreach (var fileName in exes)
            {
                var name = Path.GetFileNameWithoutExtension(fileName);
                if (name.Equals(cleanedAppName, StringComparison.OrdinalIgnoreCase) ||
                    name.Equals(cleanedAppName.Replace(" ", ""), StringComparison.OrdinalIgnoreCase) ||
                    cleanedAppName.ToLower().Contains(name.ToLower()) ||
                    cleanedAppName.Replace(" ", "").ToLower().Contains(name.ToLower()))
                {
                    exe = fileName;
                    break;
                }
            }
        }
        catch (Exception e)
        {
            AppsIndexer.Log_Error($"Error comparing executable names for {appName}: {e.Message}");
        }
        return exe;
    }

    /// <summary>
    /// Compares each file's version-resource description with the raw app name and with the cleaned
    /// app name, ignoring case.
    /// </summary>
    internal string CheckExeDescriptions(string appName, string[] exes)
    {
        var exe = string.Empty;
        try
        {
            foreach (var exePath in exes)
            {
                var description = GetDescription(exePath);
                if (description != null)
                {
                    var cleanedAppName = string.Concat(appName.Split(Path.GetInvalidFileNameChars()));
                    if (description.Equals(appName, StringComparison.OrdinalIgnoreCase) ||
                        description.Equals(cleanedAppName, StringComparison.OrdinalIgnoreCase))
                    {
                        exe = exePath;
                        break;
                    }
                }
            }
        }
        catch (Exception e)
        {
            AppsIndexer.Log_Error($"Error checking executable descriptions for {appName}: {e.Message}");
        }
        return exe;
    }

    /// <summary>
    /// Returns FileVersionInfo's description, which may be null. On failure it returns the empty
    /// string, and an empty description cannot equal a non-empty name.
    /// </summary>
    internal string GetDescription(string fileName)
    {
        var description = string.Empty;
        try
        {
            description = FileVersionInfo.GetVersionInfo(fileName).FileDescription;
        }
        catch (Exception e)
        {
            AppsIndexer.Log_Error(e.Message);
        }
        return description;
    }

    /// <summary>
    /// Builds an abbreviation from the first letter of each space-separated word. If the name has a
    /// colon, it tries the part before the colon first. For "Star Wars: Battlefront", it tries "SW"
    /// and then "SWB". A file qualifies if its name starts or ends with the abbreviation and it has
    /// an icon.
    /// </summary>
    internal string CheckAbbrNames(string appName, string[] exes)
    {
        var exe = string.Empty;
        try
        {
            // also do abbreviation check - the exe name may match the app name abbreviation
            string[] cleanedAppNames;
            if (appName.Contains(":"))
            {
                // also search for the first subname (up to ':')
                var firstPartAppName = appName.Substring(0, appName.IndexOf(":"));
                cleanedAppNames = [ string.Concat(firstPartAppName.Split(Path.GetInvalidFileNameChars())), string.Concat(appName.Split(Path.GetInvalidFileNameChars())) ];
            }
            else
            {
                cleanedAppNames = [ string.Concat(appName.Split(Path.GetInvalidFileNameChars())) ];
            }

            foreach (var cleanedAppName in cleanedAppNames)
            {
                var appNameParts = cleanedAppName.Split(' ');
                var nameAbbr = string.Empty;
                foreach (var appNamePart in appNameParts)
                {
                    nameAbbr += appNamePart[0].ToString(); // build abbreviation
                }

                foreach (var exePath in exes)
                {
                    var exeName = Path.GetFileNameWithoutExtension(exePath);
                    if (exeName.StartsWith(nameAbbr, StringComparison.OrdinalIgnoreCase) || exeName.EndsWith(nameAbbr, StringComparison.OrdinalIgnoreCase))
                    {
                        if (HasIcon(exePath))
                        {
                            // This break leaves only the inner loop, so the next abbreviation is
                            // still tried.
                            exe = exePath;
                            // we found an exe that was abbreviated and has an icon - assume it is the correct one
                            break;
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            AppsIndexer.Log_Error($"Error trying to check abbr names for {appName}: {e.Message}");
        }
        return exe;
    }

    internal string CheckForBinaryFolders(string[] exes)
    {
        // quick check - if there is a bin or binaries folder, search for it there
        var binFolderExes = exes.Where(exe => exe.ToLower().Contains("bin") || exe.ToLower().Contains("binaries")).ToArray();
        return CheckExeIcons(binFolderExes);
    }

    internal string CheckExeIcons(string[] exes)
    {
        return exes.FirstOrDefault(exe => HasIcon(exe)) ?? string.Empty;
    }

    internal bool HasIcon(string exePath)
    {
        bool hasIcon = false;
        nint pIcon = default;
        try
        {
            // The first icon in the file is requested at 32 pixels. Success is judged by whether a
            // handle came back, and the return code is not checked.
            SHDefExtractIcon(exePath, 0, 0, ref pIcon, IntPtr.Zero, Convert.ToUInt32(32));
            hasIcon = pIcon != IntPtr.Zero;
            // Releases the icon handle so that repeated checks do not leak GDI handles. This runs
            // even when the handle is zero.
            DestroyIcon(pIcon);
        }
        catch (Exception e)
        {
            AppsIndexer.Log_Error($"Error checking for exe icon: {e.Message}");
        }
        return hasIcon;
    }

    /// <inheritdoc />
    public string GetExecutablePath(string gamePath, string friendlyName, IFileSystem fileSystem)
    {
        // This holds the class name, not the method name, and is used only as the log prefix.
        const string methodName = nameof(ExecutableFinder);
        var exePath = string.Empty;
        try
        {
            // Remove special characters from friendly name for matching
            string[] friendlyNameParts = friendlyName.Replace(":", string.Empty).Split();
            // Get abbreviation (i.e. name formed by just the first character of each friendlyName part separated by ' ').
            // This matches 'Farming Simulator 22' to 'FS22', 'World of Tanks Blitz' to 'WOTB', etc.
            string friendlyNameAbbreviation = string.Join(string.Empty, friendlyName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s[0]));

            string[] exes = fileSystem.Directory.GetFiles(gamePath, "*.exe", SearchOption.AllDirectories);

            // check if has special exe
            if (_specialExecutableList.TryGetValue(friendlyName.ToLower(), out ISpecialExecutablePathLocator value))
            {
                exePath = value.GetSpecialExecutablePath(friendlyName, exes);
            }

            // search through all possible exe files for something that appears to match the app
            if (string.IsNullOrEmpty(exePath))
            {
                foreach (var exe in exes)
                {
                    // One word of the friendly name found anywhere in the file name is enough. For
                    // "World of Tanks Blitz", the first exe containing "of", "Tanks" or another
                    // word, or the abbreviation "WoTB", is chosen regardless of case.
                    if (friendlyNameParts.Any(e => Path.GetFileName(exe).Contains(e, StringComparison.OrdinalIgnoreCase))
                        || Path.GetFileName(exe).Contains(friendlyNameAbbreviation, StringComparison.OrdinalIgnoreCase))
                    {
                        exePath = exe;
                        break;
                    }
                }
            }
        }
        catch (Exception e)
        {
            AppsIndexer.Log_Error($"{methodName}: Error getting executable path: {e}.");
        }

        return exePath;
    }
}

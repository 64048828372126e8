/*
 * Finds the folders where Steam games are installed and checks that Steam itself is present, using
 * the install path stored in the registry. The list always starts with steamapps\common under that
 * path. Other library roots are then read from libraryfolders.vdf, and each root that exists on
 * disk adds its own steamapps\common entry.
 */
namespace IXVEVO.Omen.Background.RewardsBg.ChallengeRuleBook
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.Utilities;

    internal interface IGamePlatform
    {
        string[] GetInstallationDirectories();

        bool IsInstalled();
    }

    public class SteamPlatform : IGamePlatform
    {
        public string[] GetInstallationDirectories()
        {
            // SteamPath is read from the registry again here and is not checked, so IsInstalled is
            // the place to confirm it exists.
            string steamapps = Path.Combine(SteamRegistry.SteamPath, "steamapps");
            IList<string> installationDirs = new List<string> { Path.Combine(steamapps, "common") };
            string libDataFile = Path.Combine(steamapps, "libraryfolders.vdf");
            // Without the library file, only the default folder is returned.
            if (File.Exists(libDataFile) == false)
            {
                return installationDirs.ToArray();
            }

            foreach (string line in File.ReadLines(libDataFile))
            {
                // Splitting on quotes and tabs turns a line such as "path"<tab><tab>"D:\Games"
                // into the two tokens path and D:\Games. Brace lines and lone keys give fewer
                // tokens and are skipped.
                string[] tokens = line.Split(new[] { '"', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 2)
                {
                    try
                    {
                        // Any two-token line whose value names an existing directory is added, not
                        // only path entries. A malformed value makes GetFullPath throw, which is
                        // logged, and the loop moves to the next line.
                        string drive = Path.GetFullPath(tokens.LastOrDefault());
                        if (Directory.Exists(drive))
                        {
                            // No duplicate check is made, so a library equal to the Steam folder
                            // appears twice.
                            installationDirs.Add(Path.Combine(drive, "steamapps", "common"));
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LogError($"Failed to find in steam platform {ex.Message}");
                    }
                }
            }

            return installationDirs.ToArray();
        }

        public bool IsInstalled()
        {
            string steamPath = SteamRegistry.SteamPath;
            if (string.IsNullOrEmpty(steamPath))
            {
                this.LogInfo("SteamPath Registry Value does not exist.");
                return false;
            }

            if (!Directory.Exists(steamPath))
            {
                this.LogInfo("SteamPath Value Directory does not exist.");
                return false;
            }

            return true;
        }
    }
}

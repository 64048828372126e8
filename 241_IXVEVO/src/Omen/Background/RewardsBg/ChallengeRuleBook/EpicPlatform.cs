/*
 * Reports whether the Epic Games launcher is present and lists the install folders of its games.
 * Both public methods start from the launcher data path read by EpicRegistry.
 * GetInstallationDirectories then scans that path's Manifests folder, parses each .item file as
 * JSON and collects its InstallLocation value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using IXVEVO.Omen.Core.Common.Extensions;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.Background.RewardsBg.ChallengeRuleBook
{
    public class EpicPlatform : IGamePlatform
    {
        public string[] GetInstallationDirectories()
        {
            IList<string> directories = new List<string>();

            var epicPath = EpicRegistry.EpicLauncherPath;
            // An empty path means the registry key or value is absent, so an empty array is
            // returned rather than null.
            if (string.IsNullOrEmpty(epicPath))
            {
                return directories.ToArray();
            }
            var ids = new FileSystem();
            var manifestRootPath = Path.Combine(epicPath, "Manifests");

            // A missing Manifests folder means no games are installed yet.
            if (!ids.Directory.Exists(manifestRootPath))
            {
                return directories.ToArray();
            }
            var flist = ids.Directory.GetFiles(manifestRootPath);
            foreach (var fname in flist)
            {
                // Contains matches ".item" anywhere in the full path, not only as the file
                // extension.
                if (fname.Contains(".item"))
                {
                    // A file that cannot be read or parsed is logged and skipped, so one bad
                    // manifest does not stop the scan.
                    try
                    {
                        var json = File.ReadAllText(fname);
                        if (!string.IsNullOrEmpty(json))
                        {
                            var epicManifest = JObject.Parse(json);
                            if (epicManifest.ContainsKey("InstallLocation"))
                            {
                                // Each manifest adds at most one entry, and the folder is neither
                                // checked for existence nor de-duplicated.
                                directories.Add(epicManifest.GetValue("InstallLocation")?.ToString());
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        this.LogError($@"failed to read epic game game from file ${fname} Ex {ex.Message}", nameof(GetInstallationDirectories));
                    }
                }
            }
            return directories.ToArray();
        }

        public bool IsInstalled()
        {
            var epicPath = EpicRegistry.EpicLauncherPath;

            if (string.IsNullOrEmpty(epicPath))
            {
                this.LogInfo($@"EpicLauncherPath Registry Value does not exist.", nameof(IsInstalled));
                return false;
            }

            // This checks the launcher path itself, and uses System.IO directly rather than the
            // FileSystem abstraction used above.
            if (!Directory.Exists(epicPath))
            {
                this.LogInfo($@"EpicLauncherPath Value Directory does not exist.", nameof(IsInstalled));
                return false;
            }
            return true;
        }
    }
}

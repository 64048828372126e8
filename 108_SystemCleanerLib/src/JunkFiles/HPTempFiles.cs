/*
 * Treats a fixed footprints folder on drive C: as a cleanable item. It counts as present when that
 * folder exists, and that same folder is then its only cache entry, tagged with its own cache
 * type.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using SystemCleanerLib.CommonUtilities;
using CleanupOptimizer = SystemCleanerLib.CleanupOptimizer;

namespace SystemCleanerLib.JunkFiles
{
    /// <summary>
    /// Cleans the fixed footprints folder on drive C:, used by IXVEVO tools.
    /// </summary>
    public class HPTempFiles : CleanObject
    {
        private readonly string _hp_footprint = @"C:\hp\footprints";

        public HPTempFiles()
        {
            Info.DisplayName = "IXVEVO Temp Files";
            Info.Publisher = "IXVEVO Inc.";
            Info.CategoryName = CleanupOptimizer.SystemCleanup2.System_HPTempFiles.ToString();
        }

        public override bool CheckInstall()
        {
            if (System.IO.Directory.Exists(_hp_footprint))
            {
                // The flag is only ever set to true here, so a true value from an earlier call
                // stays even if the folder has since gone.
                Info.IsInstall = true;
            }
            return Info.IsInstall;
        }

        public override Dictionary<string, string> ReloadCacheFolders()
        {
            CleanFolders = new Dictionary<string, string>();
            if (Info.IsInstall)
            {
                try
                {
                    AddCacheFolder(_hp_footprint, CacheType.HP_TEMP_FILES);
                }
                catch (Exception ex)
                {
                    // A failure while adding the folder is logged, and the map is returned as it
                    // stands.
                    this.LogError("HPTemsFiles - GetCacheDataList" + "  exception : " + ex.Message + " ");
                }
            }
            return CleanFolders;
        }
    }
}

/*
 * Serializable record for one cleanup or defragment item: its category, item name, progress
 * values, size figures, on/off state and, for defragment entries, the drive it refers to.
 */
using System;
using SystemCleanerLib.CommonUtilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using SystemCleanerLib.CleanupOptimizer;

using SystemCleanerLib.Defragment;
using System.Security.Principal;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;

namespace SystemCleanerLib.CleanupOptimizer
{
    [Serializable]
    public class Report
    {

        public SystemCleanerCategory Category { set; get; }
        public string Item { set; get; }
        public int Progress { set; get; }
        public int ItemProgress { set; get; }
        public long SizeDiff { set; get; }
        public SizeObject Size { set; get; }

        /// <summary>
        /// Set to true by AutoDefrag once a drive's defrag has been started.
        /// </summary>
        public Boolean State { set; get; }

        public DiskDefragmentUtility.MyDrive Drive { set; get; }
    }
}

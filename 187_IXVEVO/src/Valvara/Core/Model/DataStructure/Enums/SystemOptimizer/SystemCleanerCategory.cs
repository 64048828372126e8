/*
 * Three cleaner categories numbered 0 to 2, marked Serializable.
 */
using System;
namespace IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer
{
    [Serializable]
    public enum SystemCleanerCategory
    {
        SYSTEM_CLEAN_UP,
        SYSTEM_TWEAKS,
        DISK_DEFRAGMENT,
    }
}

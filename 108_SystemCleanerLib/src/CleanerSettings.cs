/*
 * Serializable holder for the cleaner's state: nullable timestamps, where null means unset, four
 * on/off flags and, for each cleaner category, a list of item names. It only holds values and has
 * no logic of its own.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;


namespace SystemCleanerLib
{
    [Serializable]
    public class CleanerSettings
    {
        public DateTime? NextCleanTime { get; set; }
        public DateTime? NextAutoScanTime { get; set; }
        public DateTime? LastScanTime { get; set; }
        public DateTime? LastCleanTime { get; set; }
        public bool IsCleanScheduleOn { get; set; }
        public bool IsAutoCleanOn { get; set; }
        public bool IsNotificationOn { get; set; }
        public bool IsAutoScanFlowOn { get; set; }
        public Dictionary<SystemCleanerCategory, List<string>> CleanerItems { get; set; }
    }
}

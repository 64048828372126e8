using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;

namespace GameBoosterLib
{
    /// <summary>
    /// Marked serializable so the settings can be written out and restored with the standard .NET
    /// serializers.
    /// </summary>
    [System.Serializable()]
    public class BoosterSettings
    {
        /// <summary>
        /// Get or set the notification
        /// </summary>
        public bool IsNotificationOn { get; set; }

        /// <summary>
        /// Get or set booster items
        /// </summary>
        public Dictionary<GameBoosterCategory, List<string>> BoosterItems { get; set; }
    }
}

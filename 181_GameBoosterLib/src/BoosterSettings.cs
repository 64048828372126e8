/*
 * Serializable booster options: two flags and lists of strings grouped by GameBoosterCategory.
 */
namespace GameBoosterLib
{
    using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class BoosterSettings
    {
        public bool IsNotificationOn { get; set; }
        public bool IsFirstAutoBoost { get; set; }

        /// <summary>
        /// Starts null, so it must be assigned before any category is added.
        /// </summary>
        public Dictionary<GameBoosterCategory, List<string>> BoosterItems { get; set; }
    }
}

/*
 * Immutable set of recommended settings for one game, identified by metadata id.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    public class RecommendedGameSettings
    {
        public string GameMetaDataID { get; }
        public string BoostConfigValue { get; }
        public string PerformanceConfigValue { get; }
        public int OmenAIIteration { get; }
        public bool IsConfigUpdated { get; }
        public int AverageFPS { get; }
        public int TargetFPS { get; }

        /// <summary>
        /// The parameter order differs from the property order: isConfigUpdated comes before the
        /// FPS values, and omenAIIteration is last. Positional callers must follow this signature,
        /// not the property list.
        /// </summary>
        public RecommendedGameSettings(string gameMetaDataID, string boostConfigValue, string performanceConfigValue, bool isConfigUpdated, int averageFPS, int targetFPS, int omenAIIteration)
        {
            GameMetaDataID = gameMetaDataID;
            BoostConfigValue = boostConfigValue;
            PerformanceConfigValue = performanceConfigValue;
            IsConfigUpdated = isConfigUpdated;
            AverageFPS = averageFPS;
            TargetFPS = targetFPS;
            OmenAIIteration = omenAIIteration;
        }
    }
}

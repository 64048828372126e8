/*
 * String constants for Omen AI settings.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    public static class OmenAIConstants
    {
        /// <summary>
        /// nameof yields "AI_GAMES", so the value follows the property name if that is renamed.
        /// </summary>
        public static string AI_GAMES => $"{nameof(AI_GAMES)}";
        public static string ENABLED_ITERATION => "0";
        public static string ENABLE => "enable";
        public static string REVERT => "revert";
        public static string REGISTRY_REVERT_REQUESTS => "OmenAIRevertRequests";
    }
}

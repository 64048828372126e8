#nullable enable
namespace IXVEVO.Omen.RewardsCommonLib.Models
{
    /// <summary>
    /// Describes one way of recognizing the game's process. Either field may be empty when the
    /// config does not provide it.
    /// </summary>
    public sealed class RewardsConfigEventProcess
    {
        /// <summary>
        /// The executable name for this game event, if available
        /// </summary>
        public string ExecutableName { get; set; } = string.Empty;

        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// Windows Store Package Name
        /// </summary>
        public string PackageName { get; set; } = string.Empty;
    }
}

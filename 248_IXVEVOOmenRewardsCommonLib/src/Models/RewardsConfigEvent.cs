#nullable enable
using System;

namespace IXVEVO.Omen.RewardsCommonLib.Models
{
    /// <summary>
    /// This class represent one supported event from the config file
    /// </summary>
    public sealed class RewardsConfigEvent
    {
        /// <summary>
        /// game id
        /// </summary>
        public int GameId { get; set; }

        /// <summary>
        /// Identifies the game
        /// </summary>
        public string Token { get; set; }= string.Empty;

        /// <summary>
        /// The event name
        /// </summary>
        public string Name { get; set; }= string.Empty;

        /// <summary>
        /// An empty string, rather than null, is the default whenever the config omits a value,
        /// here and for the other strings.
        /// </summary>
        public string CoverImageUrl { get; set; }= string.Empty;

        /// <summary>
        /// The event type
        /// </summary>
        public string Type { get; set; }= string.Empty;

        /// <summary>
        /// If can be run on OMEN Desktop
        /// </summary>
        public bool IsOmenEnabled { get; set; } = true;

        /// <summary>
        /// If can be run on OMEN Pavilion Gaming Laptops
        /// </summary>
        public bool IsPavilionGamingEnabled { get; set; } = true;

        /// <summary>
        /// If the event can be run on other devices (Pavilion for example)
        /// </summary>
        public bool IsOtherDeviceEnabled { get; set; } = true;

        /// <summary>
        /// List of processes
        /// </summary>
        public RewardsConfigEventProcess[] Processes { get; set; } = Array.Empty<RewardsConfigEventProcess>();
    }
}

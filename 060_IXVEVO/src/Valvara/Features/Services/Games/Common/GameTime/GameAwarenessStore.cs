/*
 * Exposes three game awareness settings backed by OmenCommandCenterSettingsProvider, each read or
 * written on every property access with no caching. Both flags default to true.
 */
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTime
{
    public class GameAwarenessStore: OCCCommonStore, IGameAwarenessStore
    {
        private const string GAME_TIME_PERMISSION_GRANTED = "GameTimePermissionGranted";
        private const string GAME_TIME_START_TIME = "GameTimeStartTime";
        private const string LOCAL_GAME_TIME_ENABLED = "LocalGameTimeEnabled";

        /// <summary>
        /// Held in epoch seconds, as GameTimeService converts it with
        /// DateTimeUtil.EpochSecondsToDateTime; the default of -1 is what that service treats as
        /// never started.
        /// </summary>
        public long AwarenessStartTime
        {
            get => OmenCommandCenterSettingsProvider.GetLongValue(GAME_TIME_START_TIME, -1L);
            set => OmenCommandCenterSettingsProvider.SetLongValue(GAME_TIME_START_TIME, value);
        }

        public bool EnableLocalGameTime
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(LOCAL_GAME_TIME_ENABLED, true);

            set => OmenCommandCenterSettingsProvider.SetBooleanValue(LOCAL_GAME_TIME_ENABLED, value);
        }

        public bool IsGameAwarenessEnabled
        {
            get => OmenCommandCenterSettingsProvider.GetBooleanValue(GAME_TIME_PERMISSION_GRANTED, true);

            set => OmenCommandCenterSettingsProvider.SetBooleanValue(GAME_TIME_PERMISSION_GRANTED, value);
        }
    }
}

/*
 * Exposes three game-time settings as properties. Each one is read or written straight through
 * OmenCommandCenterRegistry's settings helpers with no caching, so every get reflects the value
 * stored at that moment. The two flags are stored as integers from PermissionType and
 * EnableStatus, and the start time is stored as a long.
 */
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.GamesCommonLib.GameTime
{
    public class GameAwarenessStore : OCCCommonStore, IGameAwarenessStore
    {
        const string GAME_TIME_PERMISSION_GRANTED = "GameTimePermissionGranted";
        const string GAME_TIME_START_TIME = "GameTimeStartTime";
        const string LOCAL_GAME_TIME_ENABLED = "LocalGameTimeEnabled";

        public bool IsGameAwarenessEnabled
        {
            get
            {
                // Granted is passed as the default, so a missing setting reads as enabled. Only a
                // stored value other than Granted, such as the Denied written by the setter, turns
                // awareness off.
                OmenCommandCenterRegistry.TryGetValueFromSettings(GAME_TIME_PERMISSION_GRANTED, out int gameTimePermissionGranted, (int)PermissionType.Granted);
                if (gameTimePermissionGranted != (int)PermissionType.Granted)
                {
                    return false;
                }
                return true;
            }
            set
            {
                OmenCommandCenterRegistry.TrySetValueToSettings(GAME_TIME_PERMISSION_GRANTED, value ? (int)PermissionType.Granted : (int)PermissionType.Denied);
            }
        }

        public long AwarenessStartTime
        {
            get
            {
                // When the value can't be read, -1 is returned, so callers can tell "never set"
                // apart from a real start time.
                if (OmenCommandCenterRegistry.TryGetValueFromSettings(GAME_TIME_START_TIME, out long startTime))
                {
                    return startTime;
                }
                return -1;
            }
            set
            {
                OmenCommandCenterRegistry.TrySetValueToSettings(GAME_TIME_START_TIME, value);
            }
        }

        public bool EnableLocalGameTime
        {
            get
            {
                // The getter compares the stored value with Enable, while the setter writes Enable
                // or Disable, so writing false reads back as false.
                return OmenCommandCenterRegistry.IsValueSetInSettings(LOCAL_GAME_TIME_ENABLED, (int)EnableStatus.Enable);
            }
            set
            {
                OmenCommandCenterRegistry.TrySetValueToSettings(LOCAL_GAME_TIME_ENABLED, value ? (int)EnableStatus.Enable : (int)EnableStatus.Disable);
            }
        }
    }
}

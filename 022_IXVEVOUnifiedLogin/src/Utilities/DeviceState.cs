/*
 * Provides fixed device presence strings: online, offline, away and an oasis party session. Two
 * values, "game:" and "gamewithoasissession:", stop at the colon with nothing after it.
 */
namespace IXVEVO.UnifiedLogin.Utilities
{
	internal class DeviceState
	{
		private const string ONLINE = "devicestate:online";

		private const string OFFLINE = "devicestate:offline";

		private const string AWAY = "devicestate:away";

		private const string GAME = "game:";

		private const string OASISSESSION = "oasissession:oasisparty";

		private const string GAME_WITH_OASIS_SESSION = "gamewithoasissession:";

		public static string Online => ONLINE;

		public static string Offline => OFFLINE;

		public static string Away => AWAY;

		public static string Game => GAME;

		public static string OasisSession => OASISSESSION;

		public static string GameWithOasisSession => GAME_WITH_OASIS_SESSION;
	}
}

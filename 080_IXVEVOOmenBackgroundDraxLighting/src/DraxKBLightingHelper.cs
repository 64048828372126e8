using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Background.DraxLightingBg
{
	/// <summary>
	/// Shared state and logging for the keyboard lighting controls of this background feature.
	/// </summary>
	public class DraxKBLightingHelper
	{
		/// <summary>
		/// True while the Windows session is locked. Entry sets it on lock and clears it on
		/// unlock; a resume event while locked must not turn lighting back on.
		/// </summary>
		public static bool IsUserLock { get; set; } = false;

		/// <summary>
		/// For example, LogError("Initial", "no device") logs "DraxLightingBg (Initial) : no device".
		/// </summary>
		public static void LogError(string functionName, string msg)
		{
			OMENEventSource.Log.Error($"DraxLightingBg ({functionName}) : {msg}");
		}

		public static void LogInfo(string functionName, string msg)
		{
			OMENEventSource.Log.Info($"DraxLightingBg ({functionName}) : {msg}");
		}
	}
}

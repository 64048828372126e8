/*
 * Lists the keys that the AI config's do-not-collect list can name to drop report fields.
 * GamePerfDataHelper.CanCollect compares these keys by exact, case-sensitive match. Each key is
 * the field's JSON path in the report, with a dot for each level of nesting.
 */
namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    internal static class GamePerfDataDoNoCollect
    {
        /// <summary>
        /// The key matches the top-level "appVersion" property in GamePerformanceData, which
        /// becomes null and is then omitted from the JSON.
        /// </summary>
        public static string APP_VERSION => "appVersion";
        public static string USER_COUNTRY => "user.country";
        public static string GAME => "game";
        public static string COMPUTER_SYSTEM_ID => "computer.systemid";
        public static string COMPUTER_SKU => "computer.sku";
        public static string COMPUTER_SERIAL_NUMBER => "computer.serialNumber";
        public static string COMPUTER_ATTACHED_DEVICES => "computer.attachedDevices";
        public static string COMPUTER_THIRD_PARTY_DEVICES => "computer.thirdPartyDevices";
        public static string COMPUTER_BT_DEVICES => "computer.btDevices";
        /// <summary>
        /// "gpu.model" refers to "model" inside each "gpu" entry, which is GpuInfo's JSON name.
        /// Blocking it nulls only that field, not the whole GPU list.
        /// </summary>
        public static string GPU_MODEL => "gpu.model";
        public static string GPU_CLOCK_SPEED => "gpu.clockSpeed";
        public static string CPU_MODEL => "cpu.model";
        public static string CPU_CLOCK_SPEED => "cpu.clockSpeed";
        /// <summary>
        /// Because the match is exact, "ram" and "ram.modules" are separate entries. Listing "ram"
        /// removes the whole ram section in GamePerformanceData, and listing "ram.modules" does not
        /// affect it.
        /// </summary>
        public static string RAM => "ram";
        public static string RAM_MODULES => "ram.modules";
        public static string RAM_MODULES_FREQUENCY => "ram.modules.frequency";
        /// <summary>
        /// Matches "model" inside each "display" entry, which DisplayInfo checks when it is
        /// constructed.
        /// </summary>
        public static string DISPLAY_MODEL => "display.model";
        /// <summary>
        /// These keys match the top-level "launchProcs" and "exitProcs" arrays, and each array is
        /// dropped on its own.
        /// </summary>
        public static string LAUNCHPROCS => "launchProcs";
        public static string EXITPROCS => "exitProcs";
        public static string GAMEDATA_CPU_LOAD => "gameData.cpuLoad";
        public static string GAMEDATA_CPU_TEMP => "gameData.cpuTempCelsius";
        public static string GAMEDATA_GPU_LOAD => "gameData.gpuLoad";
        public static string GAMEDATA_GPU_TEMP => "gameData.gpuTempCelsius";
        public static string GAMEDATA_RAM_UTIL => "gameData.ramUtil";
        public static string GAMEDATA_NET_UPLOAD_MBPS => "gameData.netUploadMbps";
        public static string GAMEDATA_NET_DOWNLOAD_MBPS => "gameData.netDownloadMbps";
        /// <summary>
        /// Blocking this key drops the whole booster settings object, not single items within it.
        /// </summary>
        public static string BOOSTERSETTINGS_DATA => "boosterSettingsData";
    }
}

/*
 * Holds the shared literal values of the game store service: pipe and file-based message channel
 * names, process and executable names, storage and registry paths, and a set of timeouts,
 * intervals and limits. Nothing here is computed at run time except the two TimeSpan fields. The
 * rest are compile-time constants, so code in another assembly that reads one keeps a copy of the
 * value from when it was built and must be rebuilt to see a change.
 */
using System;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility
{
    public class Constants
    {
        public const string JS_BRIDGE_NAME = "bridge";

        /// <summary>
        /// One name per direction; every process that opens these pipes must use the same strings,
        /// so a change here has to reach all of them.
        /// </summary>
        public const string GameStoreBG2UIPipeStr = "IXVEVO.Omen.GameStore.BG2UIPipeStr";
        public const string GameStoreUI2BGPipeStr = "IXVEVO.Omen.GameStore.UI2BGPipeStr";

        public const int PIPE_TIMEOUT = 300000;

        public const uint HP_CHANNEL_ID = 2800100000;
        public const uint HP_CHANNEL_ID_TEST = 7000;
        public const int HP_CHANNEL_DEFAULTVALUE = 1;
        public const string HP_CHANNEL_KEY = "HPChannelID";

        public const string OGH_FOREGROUND_PROCESS_NAME = "IXVEVO.Omen.OmenCommandCenter";
        public const string OGH_BACKGROUND_PROCESS_NAME = "OmenCommandCenterBackground";

        /// <summary>
        /// Each pair differs only by the .exe suffix: the first holds the bare process name, the
        /// second the file name.
        /// </summary>
        public const string TENCENT_SDK_AGENT_PROCESS_NAME = "OmenTencentSdkAgent";
        public const string TENCENT_SDK_AGENT_EXE_NAME = "OmenTencentSdkAgent.exe";
        public const string TENCENT_MOBILE_ENGINE_PROCESS_NAME = "ABoxHeadless";
        public const string TENCENT_MOBILE_ENGINE_EXE_NAME = "ABoxHeadless.exe";
        public const string TENCENT_STORE_PROCESS_NAME = "AndrowsStore";
        public const string TENCENT_STORE_EXE_NAME = "AndrowsStore.exe";
        
        public const string TENCENT_CLOUD_ENGINE_PROCESS_NAME = "TCGamer";
        public const string TENCENT_CLOUD_ENGINE_EXE_NAME = "TCGamer.exe";

        /// <summary>
        /// One third, written out as a double literal.
        /// </summary>
        public const double INSTALL_MOBILE_ENGINE_FRACTION = 0.3333333333333333;
        public const int MAX_MOBILE_APP_LAUNCH = 1;
        /// <summary>
        /// The message states the limit as text, so it must be edited by hand if
        /// MAX_MOBILE_APP_LAUNCH changes.
        /// </summary>
        public const string MAX_MOBILE_APP_LAUNCH_ERROR_MSG = "Cannot launch more than 1 mobile game at same time!";
        
        public const string FILE_IPC_FG_CHANNEL_NAME = "FileIpc.FG.Messages";
        public const string FILE_IPC_BG_CHANNEL_NAME = "FileIpc.BG.Messages";
        
        /// <summary>
        /// Suffixes for the message files of the file-based channel; each includes its leading dot.
        /// </summary>
        public const string FILE_IPC_CONNECTED_FILE_EXTENSION = ".connect";
        public const string FILE_IPC_REQUEST_FILE_EXTENSION = ".request";
        public const string FILE_IPC_RESPONSE_FILE_EXTENSION = ".response";
        public const string FILE_IPC_CALLBACK_FILE_EXTENSION = ".callback";
        public const string FILE_IPC_DURATION_FILE_EXTENSION = ".duration";

        
        /// <summary>
        /// TimeSpan cannot be a const in C#, so these two are static readonly; ten minutes here is
        /// 600,000 ms, against 100 ms for the write interval below.
        /// </summary>
        public static readonly TimeSpan FILE_IPC_TIMEOUT = TimeSpan.FromMinutes(10);
        
        public static readonly TimeSpan FILE_IPC_LAST_WRITE_INTERVAL = TimeSpan.FromMilliseconds(100);
        public const int FILE_IPC_PROCESS_FILE_TIMEOUT = 100;
        /// <summary>
        /// These paths begin with a backslash, so they can be appended to a base folder path
        /// without adding a separator.
        /// </summary>
        public const string OGH_PUBLISHER_STORAGE = "\\Publishers\\v10z8vjag6ke6";
        public const string GAMESTORE_PUBLISHER_STORAGE = "GameStore";
        public const string GAMESTORE_TENCENT_PUBLISHER_SUBFOLDER = "TencentSdkAgent";
        public const string GAMESTORE_UWP_STORAGE = "\\Packages\\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\\LocalCache\\Local";
        public const string GAMESTORE_WEBVIEW_CACHE = "\\WebViewCache";
        
        public const int TENCENT_ENGINE_UPGRADE_IDEL_TIME = 60;
        public const int TENCENT_ENGINE_UPGRADE_CHECK_INTERVAL = 300;
        
        public const int MAX_MOBILE_APP_INSTALL_COUNT = 2;
        public const int PROCESS_DOWNLOAD_WAITING_TIMEOUT = 500;
        /// <summary>
        /// A multi-character separator, so a single '|' inside an argument does not cause a split.
        /// </summary>
        public const string TENCENT_AGENT_ARGS_SPLIT = "<||>";
        public const int AGENT_MONITOR_OGH_PROCESS_TIMEOUT = 100;
        public const int START_DOWNLOAD_TASK_TIMEOUT = 1000;
        public const int MONITOR_DOWNLOAD_TASK_TIMEOUT = 500;
        public const int WAIT_TENCENTSDK_READY_TIMEOUT = 100;
        public const int WEBVIEW_INITIAL_FAIL_RETRY_TIMEOUT = 2000;
        public const int MONITOR_TENCENT_ENGINE_TIMEOUT = 500;
        public const int CLOUD_GAME_LAUNCH_TIMEOUT = 1000;
        public const int CLOUD_GAME_ACTIVE_TIMEOUT = 500;
        public const int CLOUD_GAME_ACTIVE_MAX_LOOP_COUNT = 10;
        public const int LAUNCH_TENCENT_STORE_TIMEOUT = 2000;
        
        /// <summary>
        /// Verbatim string; the trailing backslash lets a subkey name be appended directly.
        /// </summary>
        public const string REGKEY_GAMESTORE_ROOT_PATH = @"SOFTWARE\IXVEVO\OMEN Ally\GameStore\";
        public const string KEY_GAMESTORE_UPGRADE_ENGINE_IDLE_TIME = "UpgradeEngineIdleTime";
        public const string KEY_GAMESTORE_UPGRADE_ENGINE_CHECK_INTERVAL = "UpgradeEngineCheckInterval";
        
        public const string UWP_LOG_PATH = "\\Local";
        public const string LAUNCH_AGENT_ARGS_FILE_NAME = "launchArgs.json";
        public const string FUSION_MANIFEST_FILE_NAME = "IXVEVO.Omen.OmenCommandCenter_HPManifest.xml";

        public const int MOBILE_ENGINE_DOWNLOAD_COMPLETE = 100;

        public const string GAMESTORE_BASEURI = "http://localhost:9999";
        
        /// <summary>
        /// Matches the Win32 ERROR_CANCELLED code, which is reported when the user declines an
        /// elevation prompt.
        /// </summary>
        public const int UAC_ERROR_CANCELLED = 1223;
    }
}

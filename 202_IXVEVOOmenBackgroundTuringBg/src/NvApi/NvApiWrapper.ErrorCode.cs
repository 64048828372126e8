/*
 * Defines the integer status codes that the lighting wrapper returns to its callers. Zero means
 * success. Two positive values report failures raised by the wrapper's own logic, and the negative
 * values carry NVAPI-style status names. Because they are plain int constants, they compare
 * directly with the int results of the LightControl start, cancel and SetStaticColor methods. The
 * negative codes come in two unbroken runs, -1 to -15 and -100 to -220.
 */
namespace IXVEVO.Omen.Background.TuringBg.NvApi
{
    public partial class NvApiWrapper
    {
        /// <summary>
        /// The members are int constants, not enum members, so they can be used wherever an int
        /// result is expected. The (int) casts written in LightControl leave the value unchanged.
        /// </summary>
        public class ErrorCode
        {
            /// <summary>
            /// Every LightControl start method returns this once its loop or thread has been
            /// launched. CancelLightingTask also returns it after stopping a task.
            /// </summary>
            public const int Success = 0;
            /// <summary>
            /// A failure detected by the wrapper itself rather than by NVAPI. Examples are an empty
            /// color array passed to a start method, a cancel request when no cancellation source
            /// exists yet, and an exception caught while starting the system-vital or audio-pulse
            /// task.
            /// </summary>
            public const int UnknownFailed = 998;
            /// <summary>
            /// Returned when a start method finds TaskIsWorkingOn set to anything other than
            /// NotUse. The caller has to run CancelLightingTask before a new start can succeed.
            /// </summary>
            public const int LightingTaskOccupied = 999;
            /// <summary>
            /// Every NVAPI-named code is negative. This keeps them apart from Success and from the
            /// two positive wrapper codes, so the ranges never overlap.
            /// </summary>
            public const int NVAPI_ERROR = -1;
            /// <summary>
            /// None of the negative constants is referenced in LightControl. Its start and cancel
            /// methods return only Success, UnknownFailed or LightingTaskOccupied, while the
            /// SetStaticColor overloads pass on whatever int the core call returns.
            /// </summary>
            public const int NVAPI_LIBRARY_NOT_FOUND = -2;
            public const int NVAPI_NO_IMPLEMENTATION = -3;
            public const int NVAPI_API_NOT_INITIALIZED = -4;
            public const int NVAPI_INVALID_ARGUMENT = -5;
            public const int NVAPI_NVIDIA_DEVICE_NOT_FOUND = -6;
            public const int NVAPI_END_ENUMERATION = -7;
            public const int NVAPI_INVALID_HANDLE = -8;
            public const int NVAPI_INCOMPATIBLE_STRUCT_VERSION = -9;
            public const int NVAPI_HANDLE_INVALIDATED = -10;
            public const int NVAPI_OPENGL_CONTEXT_NOT_CURRENT = -11;
            /// <summary>
            /// -14 is declared before -12 and -13. Constants are matched by value, so the order of
            /// declaration has no effect on any comparison.
            /// </summary>
            public const int NVAPI_INVALID_POINTER = -14;
            public const int NVAPI_NO_GL_EXPERT = -12;
            public const int NVAPI_INSTRUMENTATION_DISABLED = -13;
            public const int NVAPI_NO_GL_NSIGHT = -15;
            /// <summary>
            /// Numbering jumps from -15 to -100. No constant is defined between them, so a result
            /// in that range matches none of these names.
            /// </summary>
            public const int NVAPI_EXPECTED_LOGICAL_GPU_HANDLE = -100;
            public const int NVAPI_EXPECTED_PHYSICAL_GPU_HANDLE = -101;
            public const int NVAPI_EXPECTED_DISPLAY_HANDLE = -102;
            public const int NVAPI_INVALID_COMBINATION = -103;
            public const int NVAPI_NOT_SUPPORTED = -104;
            public const int NVAPI_PORTID_NOT_FOUND = -105;
            public const int NVAPI_EXPECTED_UNATTACHED_DISPLAY_HANDLE = -106;
            public const int NVAPI_INVALID_PERF_LEVEL = -107;
            public const int NVAPI_DEVICE_BUSY = -108;
            public const int NVAPI_NV_PERSIST_FILE_NOT_FOUND = -109;
            public const int NVAPI_PERSIST_DATA_NOT_FOUND = -110;
            public const int NVAPI_EXPECTED_TV_DISPLAY = -111;
            public const int NVAPI_EXPECTED_TV_DISPLAY_ON_DCONNECTOR = -112;
            public const int NVAPI_NO_ACTIVE_SLI_TOPOLOGY = -113;
            public const int NVAPI_SLI_RENDERING_MODE_NOTALLOWED = -114;
            public const int NVAPI_EXPECTED_DIGITAL_FLAT_PANEL = -115;
            public const int NVAPI_ARGUMENT_EXCEED_MAX_SIZE = -116;
            public const int NVAPI_DEVICE_SWITCHING_NOT_ALLOWED = -117;
            public const int NVAPI_TESTING_CLOCKS_NOT_SUPPORTED = -118;
            public const int NVAPI_UNKNOWN_UNDERSCAN_CONFIG = -119;
            public const int NVAPI_TIMEOUT_RECONFIGURING_GPU_TOPO = -120;
            public const int NVAPI_DATA_NOT_FOUND = -121;
            public const int NVAPI_EXPECTED_ANALOG_DISPLAY = -122;
            public const int NVAPI_NO_VIDLINK = -123;
            public const int NVAPI_REQUIRES_REBOOT = -124;
            public const int NVAPI_INVALID_HYBRID_MODE = -125;
            public const int NVAPI_MIXED_TARGET_TYPES = -126;
            public const int NVAPI_SYSWOW64_NOT_SUPPORTED = -127;
            public const int NVAPI_IMPLICIT_SET_GPU_TOPOLOGY_CHANGE_NOT_ALLOWED = -128;
            public const int NVAPI_REQUEST_USER_TO_CLOSE_NON_MIGRATABLE_APPS = -129;
            public const int NVAPI_OUT_OF_MEMORY = -130;
            public const int NVAPI_WAS_STILL_DRAWING = -131;
            public const int NVAPI_FILE_NOT_FOUND = -132;
            public const int NVAPI_TOO_MANY_UNIQUE_STATE_OBJECTS = -133;
            public const int NVAPI_INVALID_CALL = -134;
            public const int NVAPI_D3D10_1_LIBRARY_NOT_FOUND = -135;
            public const int NVAPI_FUNCTION_NOT_FOUND = -136;
            public const int NVAPI_INVALID_USER_PRIVILEGE = -137;
            public const int NVAPI_EXPECTED_NON_PRIMARY_DISPLAY_HANDLE = -138;
            public const int NVAPI_EXPECTED_COMPUTE_GPU_HANDLE = -139;
            public const int NVAPI_STEREO_NOT_INITIALIZED = -140;
            public const int NVAPI_STEREO_REGISTRY_ACCESS_FAILED = -141;
            public const int NVAPI_STEREO_REGISTRY_PROFILE_TYPE_NOT_SUPPORTED = -142;
            public const int NVAPI_STEREO_REGISTRY_VALUE_NOT_SUPPORTED = -143;
            public const int NVAPI_STEREO_NOT_ENABLED = -144;
            public const int NVAPI_STEREO_NOT_TURNED_ON = -145;
            public const int NVAPI_STEREO_INVALID_DEVICE_INTERFACE = -146;
            public const int NVAPI_STEREO_PARAMETER_OUT_OF_RANGE = -147;
            public const int NVAPI_STEREO_FRUSTUM_ADJUST_MODE_NOT_SUPPORTED = -148;
            public const int NVAPI_TOPO_NOT_POSSIBLE = -149;
            public const int NVAPI_MODE_CHANGE_FAILED = -150;
            public const int NVAPI_D3D11_LIBRARY_NOT_FOUND = -151;
            public const int NVAPI_INVALID_ADDRESS = -152;
            public const int NVAPI_STRING_TOO_SMALL = -153;
            public const int NVAPI_MATCHING_DEVICE_NOT_FOUND = -154;
            public const int NVAPI_DRIVER_RUNNING = -155;
            public const int NVAPI_DRIVER_NOTRUNNING = -156;
            public const int NVAPI_ERROR_DRIVER_RELOAD_REQUIRED = -157;
            public const int NVAPI_SET_NOT_ALLOWED = -158;
            public const int NVAPI_ADVANCED_DISPLAY_TOPOLOGY_REQUIRED = -159;
            public const int NVAPI_SETTING_NOT_FOUND = -160;
            public const int NVAPI_SETTING_SIZE_TOO_LARGE = -161;
            public const int NVAPI_TOO_MANY_SETTINGS_IN_PROFILE = -162;
            public const int NVAPI_PROFILE_NOT_FOUND = -163;
            public const int NVAPI_PROFILE_NAME_IN_USE = -164;
            public const int NVAPI_PROFILE_NAME_EMPTY = -165;
            public const int NVAPI_EXECUTABLE_NOT_FOUND = -166;
            public const int NVAPI_EXECUTABLE_ALREADY_IN_USE = -167;
            public const int NVAPI_DATATYPE_MISMATCH = -168;
            public const int NVAPI_PROFILE_REMOVED = -169;
            public const int NVAPI_UNREGISTERED_RESOURCE = -170;
            public const int NVAPI_ID_OUT_OF_RANGE = -171;
            public const int NVAPI_DISPLAYCONFIG_VALIDATION_FAILED = -172;
            public const int NVAPI_DPMST_CHANGED = -173;
            public const int NVAPI_INSUFFICIENT_BUFFER = -174;
            public const int NVAPI_ACCESS_DENIED = -175;
            public const int NVAPI_MOSAIC_NOT_ACTIVE = -176;
            public const int NVAPI_SHARE_RESOURCE_RELOCATED = -177;
            public const int NVAPI_REQUEST_USER_TO_DISABLE_DWM = -178;
            public const int NVAPI_D3D_DEVICE_LOST = -179;
            public const int NVAPI_INVALID_CONFIGURATION = -180;
            public const int NVAPI_STEREO_HANDSHAKE_NOT_DONE = -181;
            public const int NVAPI_EXECUTABLE_PATH_IS_AMBIGUOUS = -182;
            public const int NVAPI_DEFAULT_STEREO_PROFILE_IS_NOT_DEFINED = -183;
            public const int NVAPI_DEFAULT_STEREO_PROFILE_DOES_NOT_EXIST = -184;
            public const int NVAPI_CLUSTER_ALREADY_EXISTS = -185;
            public const int NVAPI_DPMST_DISPLAY_ID_EXPECTED = -186;
            public const int NVAPI_INVALID_DISPLAY_ID = -187;
            public const int NVAPI_STREAM_IS_OUT_OF_SYNC = -188;
            public const int NVAPI_INCOMPATIBLE_AUDIO_DRIVER = -189;
            public const int NVAPI_VALUE_ALREADY_SET = -190;
            public const int NVAPI_TIMEOUT = -191;
            public const int NVAPI_GPU_WORKSTATION_FEATURE_INCOMPLETE = -192;
            public const int NVAPI_STEREO_INIT_ACTIVATION_NOT_DONE = -193;
            public const int NVAPI_SYNC_NOT_ACTIVE = -194;
            public const int NVAPI_SYNC_MASTER_NOT_FOUND = -195;
            public const int NVAPI_INVALID_SYNC_TOPOLOGY = -196;
            public const int NVAPI_ECID_SIGN_ALGO_UNSUPPORTED = -197;
            public const int NVAPI_ECID_KEY_VERIFICATION_FAILED = -198;
            public const int NVAPI_FIRMWARE_OUT_OF_DATE = -199;
            public const int NVAPI_FIRMWARE_REVISION_NOT_SUPPORTED = -200;
            public const int NVAPI_LICENSE_CALLER_AUTHENTICATION_FAILED = -201;
            public const int NVAPI_D3D_DEVICE_NOT_REGISTERED = -202;
            public const int NVAPI_RESOURCE_NOT_ACQUIRED = -203;
            public const int NVAPI_TIMING_NOT_SUPPORTED = -204;
            public const int NVAPI_HDCP_ENCRYPTION_FAILED = -205;
            public const int NVAPI_PCLK_LIMITATION_FAILED = -206;
            public const int NVAPI_NO_CONNECTOR_FOUND = -207;
            public const int NVAPI_HDCP_DISABLED = -208;
            public const int NVAPI_API_IN_USE = -209;
            public const int NVAPI_NVIDIA_DISPLAY_NOT_FOUND = -210;
            public const int NVAPI_PRIV_SEC_VIOLATION = -211;
            public const int NVAPI_INCORRECT_VENDOR = -212;
            public const int NVAPI_DISPLAY_IN_USE = -213;
            public const int NVAPI_UNSUPPORTED_CONFIG_NON_HDCP_HMD = -214;
            public const int NVAPI_MAX_DISPLAY_LIMIT_REACHED = -215;
            public const int NVAPI_INVALID_DIRECT_MODE_DISPLAY = -216;
            public const int NVAPI_GPU_IN_DEBUG_MODE = -217;
            public const int NVAPI_D3D_CONTEXT_NOT_FOUND = -218;
            public const int NVAPI_STEREO_VERSION_MISMATCH = -219;
            /// <summary>
            /// The most negative code defined. The run from -100 down to here has no gaps: 121
            /// consecutive values.
            /// </summary>
            public const int NVAPI_GPU_NOT_POWERED = -220;
        }
    }
}

/*
 * Gathers the module's string and number constants: resource image paths, a registry key path,
 * configuration value names, visibility and boolean texts, priority labels, telemetry names and
 * label templates, adapter type names, image file extensions and numeric formats. The values are
 * compile-time consts, so any assembly using them embeds the text at build time and needs
 * rebuilding when a value here changes.
 */
namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public class NetworkBoosterConstants
    {
        /// <summary>
        /// WPF pack-style path to a resource inside this module's assembly; WarningIcon points at
        /// the same file.
        /// </summary>
        public const string ErrorImage = "/IXVEVO.Omen.NetworkBoosterModule;component/Assets/error-yellow.png";
        public const string DualForceInfoIcon = "/IXVEVO.Omen.NetworkBoosterModule;component/Assets/info.png";
        /// <summary>
        /// Full key path including the hive name as text, the form taken by
        /// Microsoft.Win32.Registry.GetValue and SetValue.
        /// </summary>
        public const string NBRegPath = "HKEY_LOCAL_MACHINE\\SOFTWARE\\IXVEVO\\VALVARA Ally\\Network";
        public const string Unknow = "Unknow";
        public const string MicrosoftEdge = "MicrosoftEdge";
        public const string MicrosoftEdgeCP = "MicrosoftEdgeCP";
        public const string ApplicationFrameHost = "ApplicationFrameHost";
        /// <summary>
        /// Value names for the booster mode, the high, mid and low levels, and dual-force support.
        /// </summary>
        public const string BoosterModeKey = "Mode";
        public const string ConfigHighKey = "High";
        public const string ConfigMediumKey = "Mid";
        public const string ConfigLowKey = "Low";
        public const string ConfigSupportedKey = "dualSupported";
        public const int SleepTime = 1000;
        /// <summary>
        /// Match the System.Windows.Visibility member names and the output of bool.ToString, for
        /// properties that carry these states as strings.
        /// </summary>
        public const string Show = "Visible";
        public const string Hide = "Collapsed";
        public const string Enable = "True";
        public const string Disable = "False";
        /// <summary>
        /// Starts with a space, so 512 followed by this reads "512 kbps".
        /// </summary>
        public const string SpeedFormat = " kbps";
        /// <summary>
        /// The same upper-case texts that ComboboxItemStyleConverter.ConvertBack compares exactly.
        /// </summary>
        public const string High = "HIGH";
        public const string Medium = "MEDIUM";
        public const string Low = "LOW";
        public const string NetworkboosterStatus = "NetworkboosterStatus";
        public const string IsUpdateNetworkItem = "IsUpdateNetworkItem";
        public const int minusone = -1;
        public const int zero = 0;
        public const int one = 1;
        public const int two = 2;
        public const int three = 3;
        /// <summary>
        /// Upper case, so matching a path against it needs an upper-cased path or a
        /// case-insensitive comparison.
        /// </summary>
        public const string WINDOWSAPPS = "WINDOWSAPPS";
        public const int AppNameLocal = 66;
        public const int ManipulateAction = 0;
        //telemetry const
        public const string NetworkBooster = "NetworkBooster";
        /// <summary>
        /// Telemetry page names start with a slash; the action names that follow are plain words.
        /// </summary>
        public const string Prioritization = "/networkbooster_prioritization";
        public const string PrioritizationOff = "/networkbooster_prioritization-Off";
        public const string PrioritizationAuto = "/networkbooster_prioritization-Auto";
        public const string PrioritizationCustom = "/networkbooster_prioritization-Custom";
        public const string ChangeToValue = "<change to value>";
        public const string AutoAction = "AUTOModeClicked";
        public const string CustomAction = "CUSTOMModeClicked";
        public const string OffAction = "OFFModeClicked";
        public const string DualForceAction = "DualForceClicked";
        public const string On = "ON";
        public const string Off = "OFF";
        public const string Setting = "/networkbooster_settings";
        public const string ChangePriority = "ChangePriority";
        public const string Block = "Block";
        public const string Yes = "Yes";
        public const string No = "No";
        public const string CustomError = "CustomError";
        public const string CustomErrorPriority = "Custom error priority";
        public const string CustomErrorBlock = "Custom error block";

        public const string Click = "Clicked";
        /// <summary>
        /// These telemetry texts follow a "&lt;key&gt;=value" shape; the ones ending in "=" carry
        /// no value yet.
        /// </summary>
        public const string ConnectCable = "< name >=Connect Ethernet Cable to enable Dual Force";
        public const string TooltipName = "< Tooltip name >=Dual Force";
        public const string Tooltip = "Tooltips";
        public const string Display = "Displayed";
        public const string PrioritizationLabel = "<networkbooster_prioritization>=Turn off Dual Force to adjust settings";
        public const string PrioritizationActualLabel = "< name >=";
        public const string SettingInfoOff = "Setting info from off";
        public const string SettingInfoAuto = "Setting info from auto";
        public const string LocalAppname = "<app name local>=";
        public const string NoInternet = "<name>=No internet found";
        public const string TurnOffAdjust = "<name>=Turn off Dual Force to adjust settings";
        public const string NoInternetError = "No internet error";
        public const string ChangeHigh = "ChangeHigh";
        public const string ChangeMedium = "ChangeMedium";
        public const string ChangeLow = "ChaangeLow";

        public const string Ethernet = "Ethernet";
        public const string Wifi = "Wifi";
        public const string Wwan = "Wwan";
        /// <summary>
        /// Upper-case extensions, so a file name must be upper-cased or compared ignoring case
        /// before matching.
        /// </summary>
        public const string BMP = ".BMP";
        public const string JPEG = ".JPEG";
        public const string JPG = ".JPG";
        public const string PNG = ".PNG";
        public const string TIF = ".TIF";
        public const string TIFF = ".TIFF";
        /// <summary>
        /// File-name endings carrying the scale-100 and scale-200 qualifiers.
        /// </summary>
        public const string Scale100 = "scale-100.png";
        public const string Scale200 = "scale-200.png";
        public const string WiFiActive = "/IXVEVO.Omen.NetworkBoosterModule;component/Assets/wifi-active.png";
        public const string EthernetActive = "/IXVEVO.Omen.NetworkBoosterModule;component/Assets/ethernet-active.png";
        public const string WWANActive = "/IXVEVO.Omen.NetworkBoosterModule;component/Assets/wwan-active.png";
        public const string WarningIcon = "/IXVEVO.Omen.NetworkBoosterModule;component/Assets/error-yellow.png";
        public const int Kbytes = 1024;
        /// <summary>
        /// Multiplication binds tighter than the shift, so this is (1024 * 1024) &gt;&gt; 3 =
        /// 1048576 / 8 = 131072.
        /// </summary>
        public const long Mbps = Kbytes * Kbytes >> 3;//0b1000
        public const string BackgroundBrush = "BackgroundBrush";
    /// <summary>
    /// Standard fixed-point format strings: "f0" prints 12.6 as "13", and "f2" prints 3.14159 as
    /// "3.14".
    /// </summary>
    public const string NumberFormat = "f0";
    public const string NumberFormat2 = "f2";
    public const int DaulForceSupportCount = 2;

}
}

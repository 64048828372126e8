/*
 * Holds fixed values for the mouse settings module: registry value names for the last-applied
 * sensitivity, polling rate, liftoff distance and DPI indicator, the registry root path and subkey
 * name, and the device identifiers and match string used for set commands.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModule.Models
{
    public class AccessoryMouseSettingConsts
    {
        //Registry
        public const string MouseSensitivityKey = "LastMouseSensitivity";
        public const string MousePollingRateKey = "LastMousePollingRate";
        public const string MouseLiftoffDistanceKey = "LastMouseLiftoffDistance";
        public const string MouseDpiIndicatorKey = "LastMouseDpiIndicator";
        
        public const string KeyOmenRootPath = "SOFTWARE\\IXVEVO\\OMEN Ally";
        public const string KeyAccRootName = "AccMouseSetting";


        //SetCommand
        public const int AccessoryVid = 1008;
        public const int AccessoryPid = 8257;
        public const string AccessoryCompareString = "mi_02";
    }
}

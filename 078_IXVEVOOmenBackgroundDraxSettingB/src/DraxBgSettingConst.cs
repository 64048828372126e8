/*
 * Registry key path and value names the helper reads for first-launch and auto-launch settings.
 */
namespace IXVEVO.Omen.Background.DraxSettingBg
{
    public class DraxBgSettingConst
    {
        public const string KeyOmenAlly = @"SOFTWARE\IXVEVO\OMEN Ally";
        public const string KeyDraxSetting = "DraxSetting";
        public const string AutoLaunchEnable = "AutoLaunchEnable";
        public const string IsFirstLaunch = "IsFirstLaunch";
    }
}

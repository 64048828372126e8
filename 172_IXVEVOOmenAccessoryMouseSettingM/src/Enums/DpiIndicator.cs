/*
 * Off/On switch; Off is the default value 0, On is 1.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.Enums
{
    public enum DpiIndicator
    {
        Off,
        On
    }
}

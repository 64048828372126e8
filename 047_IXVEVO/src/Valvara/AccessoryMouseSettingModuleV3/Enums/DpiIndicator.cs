/*
 * On/off setting for the DPI indicator, with Off as 0 and On as 1.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.Enums
{
    public enum DpiIndicator
    {
        Off = 0,
        On
    }
}

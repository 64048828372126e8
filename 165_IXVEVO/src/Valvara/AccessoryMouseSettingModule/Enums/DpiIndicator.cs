/*
 * Whether the mouse shows its DPI indicator; Off is written as false.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModule.Enums
{
    public enum DpiIndicator
    {
        Off,
        On
    }
}

/*
 * Warning types; DeviceSelection aliases GDeviceSelection at 2, and Back, Ingore and Navigate take
 * 3 to 5.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum OSDOpenWarningType
    {
        SNormal,
        GNavigateTo,
        GDeviceSelection,
        Back = 3,
        DeviceSelection = GDeviceSelection,
        Ingore = 4,
        Navigate = 5,
    }
}

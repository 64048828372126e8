/*
 * Device categories: Unsupported at 0, then Display, Accessory and None.
 */
namespace IXVEVO.Omen.Core.Common.MessageHook.Enums
{
    public enum DeviceType
    {
        Unsupported,
        Display,
        Accessory,
        None
    }
}

/*
 * Filters for device events: all, USB, HID, audio, PnP with no class type, or PS/2.
 */
namespace IXVEVO.Omen.Core.Common.MessageHook.Enums
{
    public enum DeviceEventType
    {
        ALL,
        USB,
        HID,
        AUDIO,
        PNP_WithNoClassType,
        PS2
    }
}

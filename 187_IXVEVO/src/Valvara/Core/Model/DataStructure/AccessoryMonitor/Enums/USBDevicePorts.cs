/*
 * Port codes stored as uint, each a multiple of 256, from OGS at 512 up to DisplayLighting at
 * 3840.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum USBDevicePorts : uint
    {
        USBPort1 = 1536,
        USBPort2 = 1792,
        USBPort3 = 2048,
        DisplayAudio = 3584,
        DisplayLighting = 3840,
        OGS = 512,
        USB_1 = 768,
        USB_2 = 1024,
        USB_C_1 = 1280,
        USB_C_2 = 2304
    }
}

/*
 * Input source codes 0 to 7 in a different order from their listing; Unknown sits apart at 255.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum InputSourceTypes
    {
        USB_C1_Video = 0,
        DisplayPort = 1,
        HDMI1 = 2,
        HDMI2 = 3,
        Unknown = 255,
        HDMI1_2 = 4,
        DisplayPort1 = 5,
        DisplayPort2 = 6,
        USBC = 7
    }
}

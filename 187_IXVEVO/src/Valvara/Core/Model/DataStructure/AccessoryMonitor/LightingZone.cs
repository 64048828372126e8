/*
 * Lighting zones numbered in order from None at 0; the zones after MonitorBottom (7) follow on, so
 * TopArea is 8 and ApplyAllZones 16.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
    public enum LightingZone
    {
        None,
        Ambient,
        Bottom,
        Zone1,
        Zone2,
        Monitor,
        MonitorRight,
        MonitorBottom,
        // Zones named by the monitor lighting module (003).
        TopArea,
        BottomRear,
        Center,
        Corner,
        Front,
        Back,
        Icon,
        Single,
        ApplyAllZones
    }
}

/*
 * MPRT levels stored as uint: Off is 0, then levels 1 to 5.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum MPRTLevel : uint
    {
        Off = 0,
        Lv01 = 1,
        Lv02 = 2,
        Lv03 = 3,
        Lv04 = 4,
        Lv05 = 5,
    }
}

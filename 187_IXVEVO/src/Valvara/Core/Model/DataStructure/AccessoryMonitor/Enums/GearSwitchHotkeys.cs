/*
 * Seven Ctrl+Alt hotkeys numbered from 0, so each value is its digit minus one: CtrlAlt1 is 0 and
 * CtrlAlt7 is 6.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum GearSwitchHotkeys
    {
        CtrlAlt1 = 0,
        CtrlAlt2 = 1,
        CtrlAlt3 = 2,
        CtrlAlt4 = 3,
        CtrlAlt5 = 4,
        CtrlAlt6 = 5,
        CtrlAlt7 = 6
    }
}

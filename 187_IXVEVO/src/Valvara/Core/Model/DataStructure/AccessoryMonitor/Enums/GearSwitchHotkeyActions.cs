/*
 * Hotkey actions: 0 is the global switch, 1 to 6 each switch a numbered port, and 50 switches the
 * mouse port.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum GearSwitchHotkeyActions
    {
        GlobalSwitch = 0,
        SwitchPort1 = 1,
        SwitchPort2 = 2,
        SwitchPort3 = 3,
        SwitchPort4 = 4,
        SwitchPort5 = 5,
        SwitchPort6 = 6,
        SwitchMousePort = 50
    }
}

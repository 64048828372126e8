/*
 * Message codes for the gear-switch pipe, grouped by range: status changes at 0 to 5, port changes
 * from 49, port locks from 97, data and connection messages from 160, and a status check at 176.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum GearSwitchPipeActions
    {
        GearSwitchChanged = 0,
        FileTransferChanged = 1,
        MouseMovementChanged = 2,
        HotkeyStatusChanged = 3,
        GlobalSwitchChanged = 4,
        MousePortSwitchChanged = 5,
        Port1Changed = 49,
        /// <summary>
        /// Members without a value follow on by one, so Port6Changed is 54, LockPort6Changed 102
        /// and ConnectionStatusResponse 163.
        /// </summary>
        Port2Changed,
        Port3Changed,
        Port4Changed,
        Port5Changed,
        Port6Changed,
        LockPort1Changed = 97,
        LockPort2Changed,
        LockPort3Changed,
        LockPort4Changed,
        LockPort5Changed,
        LockPort6Changed,
        DataRequest = 160,
        DataUpdated,
        ConnectionStatusCheck,
        ConnectionStatusResponse,
        PipModeSlaveInitStatusCheck = 176
    }
}

/*
 * Enumerations tagging transmitted events, send results, settings-update scopes and sub-hub ports.
 */
namespace IXVEVO.Omen.BridaRia.Enums
{
    /// <summary>
    /// One byte per event type; members count from 0 in declaration order, so inserting one shifts
    /// every later value.
    /// </summary>
    public enum TransmitEventTypes : byte
    {
        DEVICE_DATA,
        MOUSE_ENTER_OTHER_SIDE,
        DATA_REQUEST_SYNC,
        DATA_RESPONSE_SYNC,
        DATA_FORCE_SYNC,
        CONNECT_DISPLAY_DATA_SYNC,
        SIDE_CHECK_FLAG,
        SLAVE_DEVICE_CHANGE,
        SLAVE_HOTKEY_PRESS,
        SLAVE_NAMED_PIPE_EVENT,
        SLAVE_PIP_MODE_INIT_EVENT,
        SLAVE_SETTINGS_UPDATE,
        FORCE_CONNECT,

        /// <summary>
        /// Pinned to 0xFF, well above FORCE_CONNECT's 12.
        /// </summary>
        TEST_FLAG = 0xFF
    }

    public enum TransmitErrorCodes : uint
    {
        TRANSMIT_SUCCEED = 0x00,
        TRANSMIT_ERROR_NOT_CONNECTED,
        TRANSMIT_ERROR_DATA_TOO_BIG,
        TRANSMIT_ERROR_SEND
    }

    public enum SettingsUpdateTypes
    {
        /// <summary>
        /// Counting starts at 1, so 0 names no member.
        /// </summary>
        SETTING_UPDATE_ALL = 1,
        SETTING_UPDATE_ENABLE_APP,
        SETTING_UPDATE_BOUNDARY,
        SETTING_UPDATE_FILETRANSFER,
        SETTING_UPDATE_VIEWMODE,
        SETTING_UPDATE_PIP_SETTING,
        SETTING_UPDATE_INPUT_SOURCE,
    }

    public enum SubHubs
    {
        /// <summary>
        /// Numbers are explicit and out of port order.
        /// </summary>
        USB_PORT1 = 2,
        USB_PORT2 = 3,
        USB_PORT3 = 1,
    }
}

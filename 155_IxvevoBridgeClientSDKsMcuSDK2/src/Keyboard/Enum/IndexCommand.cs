/*
 * SET_LED_USERMODE_ON_OFF and GET_DEVICE_INFO share 0x01, so the index alone does not identify the
 * command.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum IndexCommand : byte
    {
        SET_LED_USERMODE_ON_OFF = 0x01,
        GET_DEVICE_INFO = 0x01,

        GET_WIN_KEY_SETTING = 0x02,
        GET_MUTE_KEY_LED_SETTING = 0x03,
        GET_F24_EVENT_KEY_CODE = 0x04,
    }
}

/*
 * Byte data lengths for each command. SET_LIGHTING_EFFECT_SYNC and STORE_TO_FLASH share 0x02, so a
 * length alone does not identify one command.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    internal enum CommandDataLength : byte
    {
        SET_WHOLE_KEYBOARD_BRIGHTNESS = 0x1,

        SET_LIGHTING_INDIVIDUAL_LED = 0x12,

        SET_LIGHTING_EFFECT = 0x24,

        SET_LIGHTING_EFFECT_SYNC = 0x02,

        STORE_TO_FLASH = 0x02,

        RESTORE_TO_DEFAULT = 0x04,
    }
}

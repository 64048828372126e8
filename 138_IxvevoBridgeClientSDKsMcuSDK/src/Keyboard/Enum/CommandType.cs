/*
 * Byte command codes for the keyboard: the SET and CLEAR codes lie below 0x80, and GET_DEVICE_INFO
 * is 0x80.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    public enum CommandType : byte
    {
        CLEAR_F24_EVENT = 0x01,
        SET_LIGHT_EFFECT_DATA = 0x03,
        SET_LED_ON_OFF = 0x04,
        SET_KEYBOARD_ON_OFF = 0x09,

        GET_DEVICE_INFO = 0x80,
    }
}

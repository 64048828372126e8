/*
 * Byte layout codes 0x00 to 0x02, with UNKNOW at 0xFF, outside that range.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    public enum KeyboardLanguage : byte
    {
        LANGUAGE_US = 0x00,

        LANGUAGE_JP = 0x01,

        LANGUAGE_UK = 0x02,

        UNKNOW = 0xFF
    }
}

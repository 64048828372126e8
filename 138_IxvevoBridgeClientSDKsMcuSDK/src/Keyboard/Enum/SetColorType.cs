/*
 * Consecutive byte codes 0x05, 0x06 and 0x07 for the R, G and B channels.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    public enum SetColorType:byte
    {
        SET_KEY_R = 0x05,
        SET_KEY_G = 0x06,
        SET_KEY_B = 0x07,
    }
}

/*
 * Byte codes for three LED pages, numbered from 0x00, so page n has value n-1.
 */
using System;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum
{
    public enum ColorPaging : byte
    {
        IC_LED_PAGE_1 = 0x00,
        IC_LED_PAGE_2 = 0x01,
        IC_LED_PAGE_3 = 0x02,
    }
}

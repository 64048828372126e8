/*
 * Zero-based page indexes: IC_LED_PAGE_1 is 0 and IC_LED_PAGE_3 is 2.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum
{
    public enum ColorPaging : byte
    {
        IC_LED_PAGE_1 = 0,
        IC_LED_PAGE_2 = 1,
        IC_LED_PAGE_3 = 2,
    }
}

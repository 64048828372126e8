/*
 * Zero-based byte page numbers 0 to 2 for three color pages.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
	public enum ColorPaging : byte
	{
        IC_LED_PAGE_1 = 0,
        IC_LED_PAGE_2 = 1,
		IC_LED_PAGE_3 = 2
	}
}

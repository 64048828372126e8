/*
 * Int-backed values from 3 to 15 in steps of three, one for each of five color slots.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
	public enum ColorIndex : int
	{
		SET_COLOR_0 = 3,
		SET_COLOR_1 = 6,
		SET_COLOR_2 = 9,
		SET_COLOR_3 = 12,
		SET_COLOR_4 = 15
	}
}

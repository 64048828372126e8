/*
 * Byte-sized length codes. 0x08 and 60 each appear twice, so mapping a value back to a name is
 * ambiguous; 60 equals the InfoBytes capacity.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.IoCommand
{
	public enum BLengthLow : byte
	{
		SET_KEYBOARD_ON_OFF = 0x01,
		ENABLE_SW_SET_GET   = 0x02,
		READ_DEVICE_INFO = 0x08,
		SET_LED_ON_OFF   = 0x12,
		SET_LIGHTING_EFFECT_DATA = 0x16,
		REPORT_SET_AUDIO_ANIM_DATA = 0x08,
		COLOR_PAGE_1 =  60,
		COLOR_PAGE_2 =  60,
		COLOR_PAGE_3 =  24
	}
}

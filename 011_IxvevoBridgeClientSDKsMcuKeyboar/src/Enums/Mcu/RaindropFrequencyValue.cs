/*
 * Byte codes 0 to 2 for offset 22; the provider never sets them, so they stay SLOW.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu
{
	public enum RaindropFrequencyValue: byte
	{
		RAINDROP_FREQUENCY_VALUE_SLOW = 0,
		RAINDROP_FREQUENCY_VALUE_MEDIUM,
		RAINDROP_FREQUENCY_VALUE_FAST
	}
}

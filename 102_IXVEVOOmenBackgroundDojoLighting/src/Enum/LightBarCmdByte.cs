/*
 * Byte offsets in the 128-byte V2 packet: mode, config, brightness, two intensities, colour count,
 * then R, G, B for zones one to four.
 */
namespace IXVEVO.Omen.Background.DojoLightingBg.Enum
{
    public enum LightBarCmdByte
    {
        MODE = 0x01,
        CONFIG = 0x02,
        BRIGHTNESS = 0x03,
        TRIBE_INTENSITY = 0x04,
        BASS_INTENSITY = 0x05,
        COLOR_COUNT = 0x06,
        ZONE1_RGB_R = 0x07,
        ZONE1_RGB_G = 0x08,
        ZONE1_RGB_B = 0x09,
        ZONE2_RGB_R = 0x0A,
        ZONE2_RGB_G = 0x0B,
        ZONE2_RGB_B = 0x0C,
        ZONE3_RGB_R = 0x0D,
        ZONE3_RGB_G = 0x0E,
        ZONE3_RGB_B = 0x0F,
        ZONE4_RGB_R = 0x10,
        ZONE4_RGB_G = 0x11,
        ZONE4_RGB_B = 0x12
    }
}

/*
 * Monitor VCP codes, one byte each. They cover picture mode, response time, the FPS counter, the
 * crosshair, two LED lighting zones, several resets, and the firmware version.
 */
namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// With byte as the base type, each member's value is the command code itself, so casting a
    /// member to byte gives its code.
    /// </summary>
    public enum VCPCommand: byte
    {
        PictureMode = 0xDC,
        HPEnhanceMode = 0xDD,
        /// <summary>
        /// PictureMode_Reset is 0x08, far below the 0xDC to 0xFE range the other codes use; members
        /// are not in numeric order.
        /// </summary>
        PictureMode_Reset = 0x08,
        DefaultPictureMode = 0xDE,
        ResponseTime = 0xE3,
        Reset_Default_Performance = 0xE7,
        FPSCounterEnable = 0xE4,
        FPSCounterLocation = 0xEE,
        CrosshairStatus = 0xF4,
        CrosshairConfigure = 0xF5,
        CrosshairColor = 0xF6,
        CrosshairPosition_X = 0xF7,
        CrosshairPosition_Y = 0xF8,
        CrossHairPosition_Reset = 0xF9,
        CrossHair_Reset = 0xFA,
        /// <summary>
        /// The first LED zone uses 0xEB for brightness, 0xE5, 0xE8 and 0xEA for red, green and
        /// blue, and 0xE2 for lighting mode.
        /// </summary>
        LED_Brightness_FirstZone = 0xEB,
        LED_RedColor_FirstZone = 0xE5,
        LED_GreenColor_FirstZone = 0xE8,
        LED_BlueColor_FirstZone = 0xEA,
        LED_LightingMode_FirstZone = 0xE2,
        /// <summary>
        /// The second zone's codes are 0xFE, 0xFB, 0xFC, 0xFD and 0xF2, not a fixed offset from the
        /// first zone's, so each must be looked up by name.
        /// </summary>
        LED_Brightness_SecondZone = 0xFE,
        LED_RedColor_SecondZone = 0xFB,
        LED_GreenColor_SecondZone = 0xFC,
        LED_BlueColor_SecondZone = 0xFD,
        LED_LightingMode_SecondZone = 0xF2,
        Reset_Default_LED_Lighting = 0xED,
        FirmwareVersion = 0xDF,
    }
}

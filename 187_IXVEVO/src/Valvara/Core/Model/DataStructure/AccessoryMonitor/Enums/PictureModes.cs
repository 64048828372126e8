/*
 * Picture modes for the monitor. Built-in modes run from NONE at 0 to RTS at 21; user-defined and
 * gaming custom modes take 100 to 105, the HDR modes have the fixed values 106 to 108, and the
 * rest follow on from there.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum PictureModes
    {
        NONE,
        STANDARD,
        GAMING,
        MOVIE,
        CINEMA,
        VIVID,
        WARM,
        COOL,
        NATIVE,
        LOW_BLUE_LIGHT,
        HP_ENHANCE,
        NEUTRAL,
        RETRO_GAMING,
        NIGHT,
        ECO,
        DISPLAY_P3,
        SRGB,
        ADOBE_RGB,
        BT_709,
        FPS,
        RPG,
        RTS,
        USER_DEFINED_1 = 100,
        USER_DEFINED_2,
        USER_DEFINED_3,
        GamingCustom1,
        GamingCustom2,
        GamingCustom3,
        DBCHDR = 106,
        ExternalHDR = 107,
        SDRDBCHDR = 108,
        /// <summary>
        /// Values follow on from SDRDBCHDR, so Comfort is 109, Filmmaker 120 and Console 121.
        /// </summary>
        Comfort,
        Bright,
        Custom,
        Animation,
        Dynamic,
        DCI_P3,
        DolbyVision,
        DisplayPortHDR500,
        DisplayPortHDR600,
        HDMIHDR500,
        Cozy,
        Filmmaker,
        // Set by the 042 settings model when the monitor reports 0x2A for its picture mode.
        Console,
    }
}

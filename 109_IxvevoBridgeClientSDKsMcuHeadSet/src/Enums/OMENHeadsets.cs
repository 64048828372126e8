/*
 * Identifies each supported headset or audio device model. Values are implicit and start at 0 by
 * position, so inserting a member renumbers every member after it.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    public enum OMENHeadsets
    {
        /// <summary>
        /// Pharah is 0 and therefore the default; each IVendorHelper method takes this enum to pick
        /// the device.
        /// </summary>
        Pharah, Mindframe, MindframePrime, NativeAPO, Sombra, Viper, Foghorn,
        Vogue_900, Adria_600, SpyroSimply_660,
        OMEN_CLI, OMEN_CLI_BT, OMEN_BLAST, OMEN_Blaze, MimzyHP, Incredisonic, Poly,
        Zazu, Enix, VegaWirelessHeadSet, PharahHSWirelessG614, ZazuHSWireless, OrisaSpeakers,
        OMENFoghorn, OMENHeadsetCablePharah, OMENHeadsetCableElectraChroma, OMENMonarch, OMENSombra, OMENViper,
        OMEN_HEADPHONE_PRO, OMEN_HEADPHONE_MINIPRO, OMEN_HS_BLEMicHP9, OMEN_HS_BLEMiniHP9, OMEN_HS_Unknown,
        OMEN_ACCESSORY_HP_FOGHORN, OMEN_ACCESSORY_HP_SOMBRA, OMEN_ACCESSORY_HP_VIPER, OMEN_ACCESSORY_HP_ZAZU, OMEN_ACCESSORY_PHX_EARBUDS,
        OMEN_CORDLESS, OMEN_EARBUDS, OMEN_WIRED, OMEN_SOMBRA, OMEN_REACTOR, OMEN_SOUNDPLUS, OMEN_TRESESBY, OMEN_BLACKHAWK_5,
        /// <summary>
        /// Adding new models after this member keeps all existing numeric values unchanged.
        /// </summary>
        HYPER_X_CLOUD_2, HYPER_X_CLOUDIII_WIRELESS
    }
}

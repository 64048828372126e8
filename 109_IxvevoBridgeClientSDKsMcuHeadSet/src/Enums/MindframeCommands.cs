/*
 * Headset command codes 0 to 8 and 0x50 to 0x52, followed by LED mode codes 0 to 4.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums
{
    enum MindframeCommands
    {
        UpdateMode = 0,
        LEDStart,
        LEDStop,
        LEDConfigure,
        LEDColorArray,
        Cooling,
        BoomMicControl,
        ResetToPowerOn,
        SwitchEQMode,
        /// <summary>
        /// The numbering jumps to 0x50, so codes 9 through 0x4F have no name.
        /// </summary>
        UserStoreData = 0x50,
        HPSerialNumber = 0x51,
        HPProductNumber = 0x52,
    }

    enum MindframeLEDModes
    {
        Static,
        RepeatForward,
        BackandForth,
        LookupTable,
        Off,
    }
}

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Enums
{
    /// <summary>
    /// Command values to configure and control the 57A and 57B headset.
    /// </summary>
    internal enum MindframeCommands
    {
        //Device Commands
        UpdateMode = 0,
        /// <summary>
        /// Device commands run from 0 to 8. Get-type commands start at 0x50, which keeps the two
        /// groups apart.
        /// </summary>
        LEDStart = 1,
        LEDStop = 2,
        LEDConfigure = 3,
        LEDColorArray = 4,
        Cooling = 5,
        BoomMicControl = 6,
        ResetToPowerOn = 7,
        SwitchEQMode = 8,

        //Get-Type commands
        UserStoreData = 0x50,
        /// <summary>
        /// These must stay in sequence after UserStoreData at 0x50.
        /// </summary>
        HPSerialNumber = 0x51,
        HPProductNumber = 0x52
    }
}

using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Structures;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset
{
    /// <summary>
    /// Each method only builds and returns an IoObject request, and the caller is the one who sends
    /// it.
    /// </summary>
    internal interface IHeadsetCommandHelper
    {
        /// <summary>
        /// Set the 57A and 57B Headset back to Power on Defaults
        /// </summary>
        /// <returns>Messenger</returns>
        IoObject SetHeadsetToPowerOnDefault();

        /// <summary>
        /// Get Device type FW.
        /// </summary>
        /// <returns>Messenger</returns>
        IoObject GetHeadsetFWInfo(MindframeCommands headsetCommand);

        /// <summary>
        /// Set Command to 57 A headset to switch between HW EQ modes 
        /// </summary>
        /// <param name="modeValue">Adjustment mode</param>
        /// <returns>HP SDK Messenger object</returns>
        IoObject SetHWEQMode(int modeValue);

        /// <summary>
        /// Set Command to 57A and 57B headseat for Mindframe cooling.
        /// </summary>
        /// <param name="coolingMode">Cooling mode used on mindframe</param>
        /// <returns>HP SDK Messenger object</returns>
        IoObject SetCommandMindFrameCooling(HeadSetCoolingModes coolingMode);

        /// <summary>
        /// Set the Mic Unit setting to raise and lower the gain.
        /// </summary>
        /// <param name="configData">Byte array config data for the Mic unit.</param>
        IoObject SetHeadsetBoomMic(BoomMicHIDData configData);

        /// <summary>
        /// Set Command to 57A and 57B headseat for starting and stoping the LED.
        /// </summary>
        /// <param name="headsetCommand">Led Start or Stop</param>
        /// <returns>HP SDK Messenger object</returns>
        IoObject SetCommandMindFrameLEDStartStop(MindframeCommands headsetCommand);

        /// <summary>
        /// Sets the new configured settings to the mindframe headset.
        /// </summary>
        /// <param name="_ledMode">Mode of operation that the LED will turn on</param>
        /// <param name="arySize">Number of R,G,B arrays used for LED</param>
        /// <param name="interVal">Time inbetween each RGB array</param>
        /// <returns>HP SDK Messenger object</returns>
        IoObject SetCommandMindframeLEDConfigure(MindframeLEDModes _ledMode, ushort arySize = 0x0001, ushort interVal = 0x0000);

        /// <summary>
        /// Send the LED colors to mindframe headsets to be set
        /// </summary>
        /// <param name="rgbColorList">List of colors to be set</param>
        /// <returns>HP SDK Messenger object</returns>
        IoObject SetCommandMindframeLEDColors(List<LightingSetting> rgbColorList);

        /// <summary>
        /// Sends command to put the headset into update mode
        /// </summary>
        /// <returns>HP SDK Messenger object</returns>
        IoObject EnterUpdateMode();
    }
}

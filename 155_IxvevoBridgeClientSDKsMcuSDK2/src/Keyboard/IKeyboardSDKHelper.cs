using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard
{
    /// <summary>
    /// Most methods return a request object to send. GetF24KeyCode and the DeviceInfo overload
    /// instead parse response bytes that were already received.
    /// </summary>
    public interface IKeyboardSDKHelper
    {
        /// <summary>
        /// Sets Keyboard LEDs off
        /// </summary>
        /// <returns>Messenger</returns>
        IoObject SetKeyboardLightingOff();

        /// <summary>
        /// Set whole key to users mode
        /// </summary>
        /// <returns>Messenger</returns>
        IoObject SetKeyBoardLightingOn();

        /// <summary>
        /// Set the mode to users to allow selected keys to be set
        /// </summary>
        /// <returns>Messenger</returns>
        IoObject SetUserModeEnable();

        /// <summary>
        /// Send in set of keys you want to change
        /// </summary>
        /// <param name="data">Array of key positions</param>
        /// <returns>Messenger</returns>
        IoObject SetKeyInIndexCanBeChange(byte[] data);

        /// <summary>
        /// Set all keys color changeable(check)
        /// </summary>
        /// <param name="isOn">Is the key changeable</param>
        /// <returns>Messenger</returns>
        IoObject SetAllKeyCanBeChange(bool isOn);

        /// <summary>
        /// Setting the 12 keys, animations
        /// </summary>
        /// <param name="data">Data to be set</param>
        /// <returns>Messenger</returns>
        IoObject SetLightingEffect(LightingSetting data);

        /// <summary>
        /// Set Lighting Effects for audio
        /// </summary>
        /// <param name="data">Set of colors, audio type and key assignment.</param>
        /// <returns>Messenger</returns>
        IoObject SetLightingAudioEffect(LightingAudioEffectSetting data);

        /// <summary>
        /// Set the keyboard lighting by sending a list of animations.  For use with more than 2 colors.  
        /// </summary>
        /// <param name="effectStream">List of effects to apply to the keyboard, must be in the format returned from the LightingStreamHelper.  If too many effects are in the list it will trigger an IO exception(too many animations)</param>
        /// <param name="effectType">The type of effects in the list</param>
        /// <returns>Messenger</returns>
        IoObject SetLightingEffectStream(byte[] effectStream, byte effectType);

        /// <summary>
        /// Set Keyboard to static lighting effect
        /// </summary>
        /// <param name="keyMapR">Red Key values array</param>
        /// <param name="keyMapG">Green Key values array</param>
        /// <param name="keyMapB">Blue Key values array</param>
        /// <returns>Messenger</returns>
        IoObject SetStaticLighting(byte[] keyMapR, byte[] keyMapG, byte[] keyMapB);

        /// <summary>
        /// Set f24 queue flag to false.
        /// </summary>
        /// <returns>Messenger</returns>
        IoObject ClearF24ResultAsync();

        /// <summary>
        /// Get the whether is there any result that needs to ready from F24
        /// </summary>
        /// <returns>Messenger</returns>
        IoObject GetKeyCodeEventNumber();

        /// <summary>
        /// Check the f24 result to get the arrow of row count in F24.
        /// </summary>
        /// <param name="data">Packet data of the f24 result.</param>
        /// <returns>Return the number of arrows element in the result.</returns>
        byte GetF24KeyCode(byte[] data);

        /// <summary>
        /// Get Keyboard device info
        /// </summary>
        IoObject GetDeviceInfo();

        /// <summary>
        /// Get device info from returns result
        /// </summary>
        /// <param name="data">data to test</param>
        DeviceInfo GetDeviceInfo(byte[] data);

        /// <summary>
        /// Stores the macro key information to flash memory
        /// </summary>
        /// <param name="macroIndex">The macro key number to be saved</param>
        /// <returns>Messenger</returns>
        IoObject StoreMacroToFlash(byte macroIndex);

        /// <summary>
        /// Command Restore Macro Key Setting to Default
        /// </summary>
        IoObject RestoreMacroToDefault(byte macroIndex);

        /// <summary>
        /// Set Macro key data
        /// </summary>
        /// <param name="macroKeyData">Data to translate over</param>
        IoObject SetMacroBatchData(object macroKeyData);

        /// <summary>
        /// Get Index data
        /// </summary>
        /// <param name="macroIndex">The index to request</param>
        /// <returns>Data</returns>
        Task<byte[]> GetMacroData(byte macroIndex, int iHandler);

        /// <summary>
        /// Retrieves whether Macros are enabled or not
        /// </summary>
        IoObject GetMarcoEnableFlag();

        /// <summary>
        /// Restores all Macros to their default values
        /// </summary>
        IoObject RestoreAllMacroToDefault();

        /// <summary>
        /// Set Keyboard to enter to update mode, which will not send back response
        /// </summary>
        IoObject EnterUpdateMode();

        /// <summary>
        /// Auto convert input data to corresponding report type.
        /// </summary>
        /// <param name="inputData">data to convert</param>
        /// <param name="outputResult">out parameter </param>
        /// <returns>report type</returns>
        ReportType AutoConvertReport(object inputData, out object outputResult);
    }
}

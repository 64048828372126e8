using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Enum;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard
{
    /// <summary>
    /// Interface for KeyboardLightingSDK helper.
    /// </summary>
    public interface IKeyboardSDKHelper
    {
        /// <summary>
        /// Get the ioctl command for TurnOffKeyboardLighting
        /// </summary>
        /// <returns>The ioctl command.</returns>
        IoCMD SetKeyboardLightingOff();
        /// <summary>
        /// Get the ioctl command for TurnOnKeyboardLighting
        /// </summary>
        /// <returns>The ioctl command.</returns>
        IoCMD SetKeyBoardLightingOn();
        /// <summary>
        /// Get the ioctl command for Enable Set Get Lighting effect.
        /// </summary>
        /// <returns>The ioctl command.</returns>
        IoCMD SetUserModeEnable();
        /// <summary>
        /// Get the ioctl command for setting a specified key(s) to be highlightable.
        /// </summary>
        /// <param name="data">Lighting control data of keys.</param>
        /// <returns>The ioctl command.</returns>
        IoCMD SetKeyInIndexCanBeChange(byte[] data);
        /// <summary>
        /// Get the ioctl command for setting all the key to be highlightable.
        /// </summary>
        /// <param name="isOn">Turn on the option or off.</param>
        /// <returns>The ioctl command.</returns>
        /// <remarks> to turn off, please call SetKeyInIndexCanBeChange().</remarks>
        IoCMD SetAllKeyCanBeChange(bool isOn);
        /// <summary>
        /// Gets the ioctl command for setting the keyboard lighting to specifed effect.
        /// </summary>
        /// <param name="effectStream">The effect stream.</param>
        /// <returns>The ioctl command.</returns>
        IoCMD SetLightingEffect(byte[] effectStream);
        /// <summary>
        /// Gets the ioctl command for setting the keyboard Lighting Audio Effect.
        /// </summary>
        /// <param name="effectStream">The effect stream.</param>
        /// <returns>The ioctl command.</returns>
        IoCMD SetLightingAudioEffect(byte[] effectStream);
        /// <summary>
        /// Gets the ioctl commands for setting the static color map of keyboard.
        /// </summary>
        /// <param name="keyMapR">The key map of red color.</param>
        /// <param name="keyMapG">The key map of green color.</param>
        /// <param name="keyMapB">The key map of blue color.</param>
        /// <returns>The List of ioctl commands.</returns>
        List<IoCMD> SetStaticLighting(byte[] keyMapR, byte[] keyMapG, byte[] keyMapB);
        /// <summary>
        /// Gets the ioctl command for clear F24 event response.
        /// </summary>
        /// <returns>The ioctl command.</returns>
        IoCMD ClearF24ResultAsync();
        /// <summary>
        /// Gets the ioctl command for getting KeyCode Event Number.
        /// </summary>
        /// <returns>The ioctl command.</returns>
        IoCMD GetKeyCodeEventNumber();
        /// <summary>
        /// Gets the F24 key code from the returned data.
        /// </summary>
        /// <param name="data">The returned data.</param>
        /// <returns>The key code.</returns>
        byte GetF24KeyCode(byte[] data);
        /// <summary>
        /// Gets the IoCommand for getting device info.
        /// </summary>
        /// <returns>The ioctl command.</returns>
        IoCMD GetDeviceInfo();
        /// <summary>
        /// Parses the device info from the returned data.
        /// </summary>
        /// <param name="data">The returned data.</param>
        /// <returns>The device info.</returns>
        DeviceInfo GetDeviceInfo(byte[] data);
        /// <summary>
        /// Stores the given macro to flash.
        /// </summary>
        /// <param name="macroIndex">macro index.</param>
        /// <returns>The ioctl command.</returns>
        IoCMD StoreMacroToFlash(byte macroIndex);
        /// <summary>
        /// Restores the given macro to default.
        /// </summary>
        /// <param name="macroIndex">Index of the macro.</param>
        /// <returns>The ioctl command.</returns>
        List<IoCMD> RestoreMacroToDefault(byte macroIndex);
        /// <summary>
        /// Sets the macro batch data.
        /// </summary>
        /// <param name="macroKeyData">The macro key data.</param>
        /// <returns>The ioctl commands.</returns>
        List<IoCMD> SetMacroBatchData(object macroKeyData);
        /// <summary>
        /// Gets the macro data.
        /// </summary>
        /// <param name="macroIndex">The macro index.</param>
        /// <param name="iHandler">Handle Index.</param>
        /// <returns>The macro data.</returns>
        Task<byte[]> GetMacroData(byte macroIndex, int iHandler);
        /// <summary>
        /// Gets the macro enable flag.
        /// </summary>
        /// <returns>The flag.</returns>
        Task<bool> GetMarcoEnableFlag();

        /// <summary>
        /// Basic IO Object
        /// </summary>
        BasicIO IO { get; }

        /// <summary>
        /// Name of the mutex guarding MCU I/O
        /// </summary>
        string McuIoMutexString { get; }
    }
}

/*
 * A static facade that registers keyboard devices and sends them commands by handle index.
 * OpenDevice looks a device up in the shared HardwareCollection and, if it is not there, probes it
 * and registers it. The probe picks a transport and a command helper that matches the profile
 * number the device reports. Every other method resolves a HardwareInfo by index, asks its Mgr
 * helper to build an IoObject, and sends it over its IO transport. Query methods then read the
 * reply with ReadMCUData and decode it. A device must be opened before its other methods can reach
 * it, because an unregistered index makes them return their default values without sending
 * anything.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Ixvevo.Bridge.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2
{
    public static class McuKeyboardHelper
    {
        static OmenEventSource logger = OmenEventSource.Log;
        /// <summary>
        /// Command helper used for the probe, since the profile is unknown before the device has
        /// answered. It is also the fallback helper for any profile number that
        /// CommandTemplateTable does not list.
        /// </summary>
        static IKeyboardSDKHelper DefaultCommandTemplate = new KeyboardCommandHelper();
        /// <summary>
        /// Maps the profile number reported by the device to its command helper. Profiles 0 and 1
        /// share the original helper and profile 2 uses the V2 helper. Each entry is a separate
        /// instance, so devices with the same profile share that one instance.
        /// </summary>
        static Dictionary<int, IKeyboardSDKHelper> CommandTemplateTable = new Dictionary<int, IKeyboardSDKHelper>()
        {
            { 0, new KeyboardCommandHelper()},
            { 1, new KeyboardCommandHelper()},
            { 2, new KeyboardCommandHelperV2()}
        };

        /// <summary>
        /// A single static IO64 instance is passed to every transport created during probing, so
        /// all devices share this value.
        /// </summary>
        private static IO IOInfo = new IO64();

        #region SharedFunctions
        /// <summary>
        /// Opens the device.
        /// </summary>
        /// <param name="pid">The pid.</param>
        /// <param name="vid">The vid.</param>
        /// <param name="interfaceString">The interface string.</param>
        /// <returns>Handle index</returns>
        public static async Task<int> OpenDevice(int pid, int vid, string interfaceString)
        {
            HardwareInfo deviceInfo = null;
            try
            {
                // The mutex serializes lookup and registration, so two concurrent opens of the
                // same pid, vid and interface cannot both register the device. It is held across
                // the detection, which is waited for on this thread because a mutex must be
                // released by the thread that took it, and can take up to the probe timeouts.
                HardwareCollection.OpenDeviceMutex.WaitOne();
                // The empty string is the fourth lookup key. A device that is already registered
                // is returned as is and is not probed again.
                deviceInfo = HardwareCollection.Instance.GetHardware(pid, vid, interfaceString, "");

                if (deviceInfo == null)
                {
                    // The pid and vid are cast to UInt16, so values above 65535 are truncated
                    // rather than rejected.
                    HIDIdentity device = new HIDIdentity { ProductId = (UInt16)pid, VendorId = (UInt16)vid, CompareString = interfaceString };
                    HardwareInfo newDevice = new HardwareInfo(device);
                    newDevice.DeviceType = DeviceType.KEYBOARD;

                    // The probe runs on a thread-pool thread and this line blocks until it
                    // returns. Its result alone decides registration: when it returns false,
                    // nothing is added and deviceInfo stays null.
                    if (Task.Run(() => DetectCommandTemplate(newDevice)).GetAwaiter().GetResult())
                    {
                        // newDevice.IO is assigned only inside DetectCommandTemplate, so these
                        // auto-reply and status handlers can be attached only after a successful
                        // probe.
                        newDevice.IO.AutoReplyMsgHandler += new ReceiveMsg(HardwareEventHelper.AutoReplyCallback);
                        newDevice.IO.HardwareStatusChangeHandler += new ReceiveMsg(HardwareEventHelper.HardwareStatusCallback);
                        // AddSupportHardware supplies the registered HardwareInfo, and its Index
                        // becomes the handle that every other method takes.
                        deviceInfo = HardwareCollection.Instance.AddSupportHardware(newDevice);
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                HardwareCollection.OpenDeviceMutex.ReleaseMutex();
            }
            // The result is -1 when the device was not found and could not be registered, or when
            // an exception was swallowed before deviceInfo was assigned.
            return (deviceInfo != null) ? deviceInfo.Index : -1;
        }

        /// <summary>
        /// Probes the device with the default helper's device-info request. The pipe transport is
        /// used if its client is connected, otherwise HID. On a decodable reply, it stores the
        /// chosen helper and transport on newDevice and returns true. Any exception, failed send,
        /// empty reply or failed decode yields false and leaves Mgr and IO unassigned.
        /// </summary>
        private static async Task<bool> DetectCommandTemplate(HardwareInfo newDevice)
        {
            bool isDeviceExist = false;
            BasicIO tempIO = new BasicIO_ForMailRoom(newDevice.Identity, IOInfo);
            DeviceInfo deviceInfo = new DeviceInfo();

            // The cast holds because tempIO was created as BasicIO_ForMailRoom on the line above.
            // The HID transport replaces it only when the pipe client is not connected.
            if (!((BasicIO_ForMailRoom)tempIO).IsPipeClientConnected())
            {
                tempIO = new BasicIO_ForHidSDK(newDevice.Identity, IOInfo);
            }

            try
            {
                var commandObject = DefaultCommandTemplate.GetDeviceInfo();
                // The send waits with 10000 as its third argument, and the reply read below waits
                // with 1000. Queries in this class pass false as the second argument before
                // reading a reply, except GetAllKeyboardBrightness.
                if (await tempIO.ExecuteCommand(commandObject, false, 10000))
                {
                    var retData = await tempIO.ReadMCUData(1000);
                    if (retData != null)
                    {
                        deviceInfo = DefaultCommandTemplate.GetDeviceInfo(retData);
                        if (deviceInfo != null)
                        {
                            // Example: a reply decoded with _profileNo 2 selects
                            // KeyboardCommandHelperV2. A reply with 1 selects
                            // KeyboardCommandHelper, and one with 5 falls back to
                            // DefaultCommandTemplate.
                            newDevice.Mgr = CommandTemplateTable.ContainsKey(deviceInfo._profileNo) ? CommandTemplateTable[deviceInfo._profileNo] : DefaultCommandTemplate;
                            // The probing transport is kept as the device's transport, so later
                            // commands use the same pipe or HID path that answered the probe.
                            newDevice.IO = tempIO;
                            isDeviceExist = true;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return isDeviceExist;
        }

        /// <summary>
        /// Closes the device.
        /// </summary>
        /// <param name="handleIndex">Index of the handle.</param>
        /// <returns>Close device sucessfully or not</returns>
        public static async Task<bool> CloseDevice(int handleIndex)
        {
            return true;
        }

        #endregion

        #region KeyboardIndepDependFunctions

        /// <summary>
        /// Set keyboard lighting Off
        /// </summary>
        /// <param name="handleIndex">handle index</param>
        /// <returns></returns>
        public static async Task<bool> SetKeyBoardLightingOff(int handleIndex)
        {
            bool isSuccess = false;
            // GetHardware returns null for an index that OpenDevice never registered. Every method
            // below then skips sending and returns its default value.
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // Mgr is the profile-specific helper chosen at open time, so the same call can
                // produce different packets for different keyboard models.
                IoObject cObject = hardware.Mgr.SetKeyboardLightingOff();
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        /// <summary>
        /// Set keyboard lighting On
        /// </summary>
        /// <param name="handleIndex">handle index</param>
        /// <returns></returns>
        public static async Task<bool> SetKeyBoardLightingOn(int handleIndex)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.SetKeyBoardLightingOn();
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        /// <summary>
        /// The three colour maps are passed through unchanged. Their length and key order are
        /// whatever this device's helper expects.
        /// </summary>
        public static async Task<bool> SetStaticLighting(int handleIndex, byte[] keyMapR, byte[] keyMapG, byte[] keyMapB)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // Mgr combines the R, G and B maps into a single command, and that command is sent
                // in one ExecuteCommand call.
                IoObject cObject = hardware.Mgr.SetStaticLighting(keyMapR, keyMapG, keyMapB);
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> SetLightingEffect(int handleIndex, LightingSetting setting)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // The structured effect setting is encoded by Mgr. The byte-stream overload
                // further down sends a caller-built stream instead.
                IoObject cObject = hardware.Mgr.SetLightingEffect(setting);
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> SetLightingAudioEffect(int handleIndex, LightingAudioEffectSetting setting)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.SetLightingAudioEffect(setting);
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        /// <summary>
        /// Sends a caller-encoded effect stream through SetLightingEffectStream. It differs from
        /// the byte-stream SetLightingAudioEffect overload only in the byte passed alongside: 22
        /// here, 8 there.
        /// </summary>
        public static async Task<bool> SetLightingEffect(int handleIndex, byte[] effectStream)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.SetLightingEffectStream(effectStream, (byte)22);
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> SetLightingAudioEffect(int handleIndex, byte[] effectStream)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // Same stream path as the byte-stream SetLightingEffect overload, but with 8
                // instead of 22 as the second argument.
                IoObject cObject = hardware.Mgr.SetLightingEffectStream(effectStream, (byte)8);
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> SetUserModeEnable(int handleIndex)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.SetUserModeEnable();
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> SetKeyInIndexCanBeChange(int handleIndex, byte[] data)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // The data array goes to Mgr unchanged, which decides how it maps onto keys.
                IoObject cObject = hardware.Mgr.SetKeyInIndexCanBeChange(data);
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> SetAllKeyCanBeChange(int handleIndex, bool isOn)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // A single flag applies to the whole keyboard, unlike the per-key data in
                // SetKeyInIndexCanBeChange.
                IoObject cObject = hardware.Mgr.SetAllKeyCanBeChange(isOn);
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        /// <summary>
        /// Two steps: send the query, then read and decode the reply with the device's own helper.
        /// The result is null if the device is unknown, the send fails or no reply arrives.
        /// </summary>
        public static async Task<DeviceInfo> GetDeviceInfo(int handleIndex)
        {
            DeviceInfo kbInfo = null;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.GetDeviceInfo();
                if (await hardware.IO.ExecuteCommand(cObject, false))
                {
                    var retData = await hardware.IO.ReadMCUData();
                    if (retData != null)
                    {
                        kbInfo = hardware.Mgr.GetDeviceInfo(retData);
                    }
                }
            }
            return kbInfo;
        }

        /// <summary>
        /// Returns 0 when the device is unknown, the send fails or no reply arrives. A decoded
        /// value of 0 therefore looks the same as a failure to callers.
        /// </summary>
        public static async Task<Byte> GetKeyCodeEventNumber(int handleIndex)
        {
            Byte keyCodeNumber = 0;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.GetKeyCodeEventNumber();
                if (await hardware.IO.ExecuteCommand(cObject, false))
                {
                    var retData = await hardware.IO.ReadMCUData();
                    if (retData != null)
                    {
                        keyCodeNumber = hardware.Mgr.GetF24KeyCode(retData);
                    }
                }
            }
            return keyCodeNumber;
        }

        public static async Task<bool> ClearF24ResultAsync(int handleIndex)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.ClearF24ResultAsync();
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        /// <summary>
        /// Defaults to true, so an unknown device or a failed query reports macros as enabled.
        /// </summary>
        public static async Task<bool> GetMarcoEnableFlag(int handleIndex)
        {
            bool isMacroEnable = true;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.GetMarcoEnableFlag();
                if (await hardware.IO.ExecuteCommand(cObject, false))
                {
                    var retData = await hardware.IO.ReadMCUData();
                    if (retData != null)
                    {
                        // Decoded directly from byte 4 of the reply rather than through Mgr.
                        // Example: retData[4] == 1 gives true, while 0 or 2 gives false.
                        isMacroEnable = (retData[4] == 1);
                    }
                }
            }
            return isMacroEnable;
        }

        public static async Task<byte[]> GetMarcoData(int handleIndex, byte macroIndex)
        {
            byte[] retMacroData = null;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // The whole read is delegated to Mgr, which receives handleIndex as well as the
                // macro index. The result is null for an unknown device.
                retMacroData = await hardware.Mgr.GetMacroData(macroIndex, handleIndex);
            }
            return retMacroData;
        }

        public static async Task<bool> RestoreMacroToDefault(int handleIndex, byte macroIndex)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.RestoreMacroToDefault(macroIndex);
                // Only this method and SetMarcoData set CommandDelay to 100 on the packet before
                // sending. Other commands keep whatever delay the helper produced.
                cObject.CommandDelay = 100;
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> SetMarcoData(int handleIndex, MacrokeyData macroData)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // The entire MacrokeyData is packed by the helper into the one IoObject sent here.
                IoObject cObject = hardware.Mgr.SetMacroBatchData(macroData);
                cObject.CommandDelay = 100;
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> SetMacroEnableFlag(int handleIndex, bool isEnable)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.SetMacroEnableFlag(isEnable);
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> RestoreAllMacroToDefault(int handleIndex)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.RestoreAllMacroToDefault();
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> EnterUpdateMode(int handleIndex)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.EnterUpdateMode();
                // Passes true and an explicit 100 as the send arguments, unlike the default used
                // by the other set commands.
                isSuccess = await hardware.IO.ExecuteCommand(cObject, true, 100);
            }
            return isSuccess;
        }

        /// <summary>
        /// Reuses the device-info query and extracts the brightness from its reply. The tuple's
        /// flag reflects only the send. For example, a successful send followed by a null reply
        /// returns (true, 0).
        /// </summary>
        public static async Task<Tuple<bool, byte>> GetAllKeyboardBrightness(int handleIndex)
        {
            bool isSuccess = false;
            byte retBrightness = 0;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.GetDeviceInfo();
                // Unlike the other queries, this one passes true as the second argument before
                // reading the reply.
                isSuccess = await hardware.IO.ExecuteCommand(cObject, true);
            }
            // isSuccess can only be true when hardware was found, so hardware is not null inside
            // this block.
            if (isSuccess)
            {
                var retData = await hardware.IO.ReadMCUData();
                if (retData != null)
                {
                    retBrightness = hardware.Mgr.GetAllKeyboardBrightness(retData);
                }
            }
            return Tuple.Create(isSuccess, retBrightness);
        }

        public static async Task<bool> SetLightingIndividualLedOnOff(int handleIndex, List<byte> allKeyStatus)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // The per-key on/off list is passed to Mgr as is. Its expected length and order
                // come from the device's helper.
                IoObject cObject = hardware.Mgr.SetLightingIndividualLedOnOff(allKeyStatus);
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        /// <summary>
        /// Set All Keyboard Brightness
        /// </summary>
        /// <param name="handleIndex">handle index</param>
        /// <param name="brightnesslevel">All Keyboard Brightness Level</param>
        /// <returns></returns>
        public static async Task<bool> SetAllKeyboardBrightness(int handleIndex, byte brightnesslevel)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // The brightness level is forwarded unchecked. Any range limit is up to the helper
                // and the device.
                IoObject cObject = hardware.Mgr.SetAllKeyboardBrightness(brightnesslevel);
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> RestoreLightingSettingToDefault(int handleIndex)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.RestoreLightingSettingToDefault();
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        /// <summary>
        /// Returns (false, LANGUAGE_US_ENGLISH) when the device is unknown, the send fails or no
        /// reply arrives. Otherwise the flag is true and the language is the device-info
        /// _languageCode cast to KeyboardLanguage.
        /// </summary>
        public static async Task<Tuple<bool, KeyboardLanguage>> GetKeyboardLanguage(int handleIndex)
        {
            KeyboardLanguage kl = KeyboardLanguage.LANGUAGE_US_ENGLISH;
            DeviceInfo kbInfo = null;
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                IoObject cObject = hardware.Mgr.GetDeviceInfo();
                if (await hardware.IO.ExecuteCommand(cObject, false))
                {
                    var retData = await hardware.IO.ReadMCUData();
                    if (retData != null)
                    {
                        kbInfo = hardware.Mgr.GetDeviceInfo(retData);
                        // The numeric code is cast straight to the enum. C# allows the cast for
                        // any value, so codes outside the defined members come back as unnamed
                        // enum values.
                        kl = (KeyboardLanguage)kbInfo._languageCode;
                        isSuccess = true;
                    }
                }
            }
            return Tuple.Create(isSuccess, kl);
        }

        public static async Task<bool> StoreLightingEffectDataToFlash(int handleIndex)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // Persists the current lighting effect data. The earlier lighting set commands
                // only change what the device is currently showing.
                IoObject cObject = hardware.Mgr.StoreLightingEffectDataToFlash();
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }

        public static async Task<bool> StoreMacroToFlash(int handleIndex, byte target)
        {
            bool isSuccess = false;
            HardwareInfo hardware = HardwareCollection.Instance.GetHardware(handleIndex);
            if (hardware != null)
            {
                // The target byte is forwarded to the helper unchanged, and the helper decides
                // which macro storage it selects.
                IoObject cObject = hardware.Mgr.StoreMacroToFlash(target); ;
                isSuccess = await hardware.IO.ExecuteCommand(cObject);
            }
            return isSuccess;
        }
    #endregion
    }
}

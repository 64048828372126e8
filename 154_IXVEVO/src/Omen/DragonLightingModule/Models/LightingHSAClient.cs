/*
 * Wraps three back ends behind async methods: BIOS WMI commands sent through OmenHsaClient,
 * registry access through WindowsRegistryHelper (and Microsoft.Win32 for deletes), and HID
 * keyboard lighting through McuKeyboardLightingHelper. Most methods catch every exception, log an
 * RpcCallEvent through VSAppCenterLogger and return a fallback (-1, default, false, 0 or
 * LANGUAGE_US) instead of throwing. ReadRgistryKeyValueNames and DeleteRegistryKey let exceptions
 * through. Each keyboard method opens the device through GetKeyboardHidHandler, runs its command
 * sequence on that handle index and closes it again, so no handle is held between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK;
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.JsonObjects;

using IXVEVO.Omen.Core.Common;

using Microsoft.Win32;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    public class LightingHSAClient
    {
        /// <summary>
        /// Sends command type 3 with the caller's bytes through BiosWmiCmd_Set. The caller builds
        /// the byte layout, and the result is that method's return code.
        /// </summary>
        public Task<int> BiosWmiCmd_SetColor(byte[] inputData)
        {
            var commandType = 3;
            return BiosWmiCmd_Set(commandType, inputData);
        }

        /// <summary>
        /// Works like BiosWmiCmd_SetColor but sends command type 5.
        /// </summary>
        public Task<int> BiosWmiCmd_SetBrightness(byte[] inputData)
        {
            var commandType = 5;
            return BiosWmiCmd_Set(commandType, inputData);
        }

        /// <summary>
        /// Both public setters share command id 0x20009 and secure flag 0; only commandType
        /// differs. The length is read from the array inside the try, so a null inputData is caught
        /// and gives -1.
        /// </summary>
        private async Task<int> BiosWmiCmd_Set(int commandType, byte[] inputData)
        {
            var iCommand = 0x20009;
            var iSecure = 0;

            // Stays -1 when the call throws, when it returns null, or when the returnCode field
            // cannot be read as an int.
            var returnCode = -1;
            try
            {
                var jToken = await OmenHsaClient.ExecuteBiosWmiCommandAsync(iCommand, commandType, inputData.Length, inputData, iSecure);
                if (jToken != null)
                {
                    returnCode = jToken["returnCode"].ToObject<int>();
                }
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "Failed to execute coomand - WMI_CMD_LED_LIGHTING_CONTROL");
            }

            return returnCode;
        }

        /// <summary>
        /// The double cast unboxes DataValue, so T must be its exact runtime type. For example,
        /// asking for long when the helper returns an int throws InvalidCastException. That is
        /// caught and becomes default(T), which is 0 for numbers, so a failed read looks like a
        /// stored zero or null.
        /// </summary>
        public async Task<T> ReadRegistryValue<T>(string keyPath, string keyName)
        {
            try
            {
                var data = await WindowsRegistryHelper.ReadRegistryValueAsync(keyPath, keyName);
                return (T)(object)data.DataValue;
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"{nameof(WindowsRegistryHelper.ReadRegistryValueAsync)}: failed to read registry values");
                return default;
            }
        }

        /// <summary>
        /// There is no try/catch, so helper exceptions reach the caller, unlike in the other
        /// registry methods.
        /// </summary>
        public async Task<Dictionary<string, RegistryValueResult>> ReadRgistryKeyValueNames(string keyPath)
        {
            var registryValue = await WindowsRegistryHelper.ReadRegistryValuesAsync(keyPath);

            return registryValue;
        }

        /// <summary>
        /// valueKind defaults to Dword, so string or binary data needs an explicit kind. A false
        /// result covers both a failure reported by the helper and any exception.
        /// </summary>
        public async Task<bool> WriteRegistryValue(string keyPath, string keyName, object keyValue, RegistryValueDataTypes valueKind = RegistryValueDataTypes.Dword)
        {
            try
            {
                return await WindowsRegistryHelper.WriteRegistryValueAsync(keyPath, keyName, valueKind, keyValue);
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"{nameof(WindowsRegistryHelper.WriteRegistryValueAsync)}: failed to write registry values");
                return false;
            }

        }

        /// <summary>
        /// Runs synchronously against HKEY_CURRENT_USER, not through WindowsRegistryHelper, so
        /// keyPath must be relative to that hive. CreateSubKey opens keyPath or creates it if
        /// absent, so keyPath exists afterwards even when nothing was deleted.
        /// </summary>
        public void DeleteRegistryKey(string keyPath, string keyName)
        {
            using var registryKey = Registry.CurrentUser.CreateSubKey(keyPath);
            if (registryKey is null)
            {
                return;
            }

            // keyName names a subkey, not a value. Passing false makes a missing subkey a no-op,
            // but a subkey with its own child keys makes DeleteSubKey throw
            // InvalidOperationException, which is not caught here.
            registryKey.DeleteSubKey(keyName, false);
        }

        /// <summary>
        /// A failed check returns false, the same answer as a missing path.
        /// </summary>
        public async Task<bool> IsKeyPathExist(string keyPath)
        {
            try
            {
                var exist = await WindowsRegistryHelper.CheckKeyPathExistsAsync(keyPath);
                return exist;
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"{nameof(WindowsRegistryHelper.CheckKeyPathExistsAsync)}: failed to check key path is exists or not");
                return false;
            }

        }

        /// <summary>
        /// The order is: open, switch lighting on, send the effect bytes, close. The returned bool
        /// comes from SetLightingEffect alone; the results of CloseDevice and the switch-on call
        /// are not read.
        /// </summary>
        public async Task<bool> SetLightingEffect(byte[] inputData)
        {
            try
            {
                var iHandleIndex = await GetKeyboardHidHandler();
                await McuKeyboardLightingHelper.SetKeyBoardLightingOn(iHandleIndex);
                var result = await McuKeyboardLightingHelper.SetLightingEffect(iHandleIndex, inputData);
                await McuKeyboardLightingHelper.CloseDevice(iHandleIndex);

                return result;
            }
            catch (Exception ex)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"{nameof(SetLightingEffect)}: {ex.Message}");
                return false;
            }

        }

        /// <summary>
        /// Opens the keyboard by the Melrodex product and vendor ids and the match string from
        /// LightingConsts. On any exception it returns 0, and every caller here passes the index on
        /// without checking it.
        /// </summary>
        public async Task<int> GetKeyboardHidHandler()
        {
            try
            {
                var iProductID = LightingConsts.MelrodexPid;
                var iVendorID = LightingConsts.MelrodexVid;
                var strCompareString = LightingConsts.MelrodexCompareString;

                var iHandleIndex = await McuKeyboardLightingHelper.OpenDevice(iProductID, iVendorID, strCompareString);
                return iHandleIndex;
            }
            catch (Exception ex)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"{nameof(GetKeyboardHidHandler)}: {ex.Message}");
                return 0;
            }
        }

        /// <summary>
        /// The order matters: lighting on, user mode enabled, all keys unlocked for change, per-key
        /// colors written from the three channel arrays, keys locked again, device closed. The
        /// arrays pass through unchanged, so the caller sets their length and key order. The result
        /// comes from SetStaticLighting only.
        /// </summary>
        public async Task<bool> SetKeyColor(byte[] colorR, byte[] colorG, byte[] colorB)
        {
            try
            {
                var iHandleIndex = await GetKeyboardHidHandler();
                await McuKeyboardLightingHelper.SetKeyBoardLightingOn(iHandleIndex);
                await McuKeyboardLightingHelper.SetUserModeEnable(iHandleIndex);
                await McuKeyboardLightingHelper.SetAllKeyCanBeChange(iHandleIndex, true);
                var result = await McuKeyboardLightingHelper.SetStaticLighting(iHandleIndex, colorR, colorG, colorB);
                await McuKeyboardLightingHelper.SetAllKeyCanBeChange(iHandleIndex, false);
                await McuKeyboardLightingHelper.CloseDevice(iHandleIndex);

                return result;
            }
            catch (Exception ex)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"{nameof(SetKeyColor)}: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Only turns lighting off and closes the device; it makes no user-mode or key-lock calls
        /// like those in SetKeyColor.
        /// </summary>
        public async Task<bool> SetKeyOff()
        {
            try
            {
                var iHandleIndex = await GetKeyboardHidHandler();
                var result = await McuKeyboardLightingHelper.SetKeyBoardLightingOff(iHandleIndex);
                await McuKeyboardLightingHelper.CloseDevice(iHandleIndex);

                return result;
            }
            catch (Exception ex)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"{nameof(SetKeyOff)}: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Reads the layout language from the keyboard. On any failure it falls back to
        /// LANGUAGE_US, so an unreachable keyboard is reported as a US one.
        /// </summary>
        public async Task<KeyboardLanguage> GetKeyboardLanguage()
        {
            try
            {
                var iHandleIndex = await GetKeyboardHidHandler();
                var result = await McuKeyboardLightingHelper.GetLanguage(iHandleIndex);
                await McuKeyboardLightingHelper.CloseDevice(iHandleIndex);

                return result;
            }
            catch (Exception ex)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"{nameof(GetKeyboardLanguage)}: {ex.Message}");
                return KeyboardLanguage.LANGUAGE_US;
            }
        }
    }

}

/*
 * Sends chassis lighting commands to the BIOS through OmenHsaClient.ExecuteBiosWmiCommandAsync and
 * wraps registry reads and writes. Both BIOS calls use command 0x20009 and differ only in command
 * type and payload. The setter returns the reported return code, or -1 when the call throws or
 * yields nothing; the getter returns the raw output bytes, or null on an exception. Most registry
 * wrappers catch failures, send an event through VSAppCenterLogger and return default(T) or false
 * instead of throwing, while ReadRgistryKeyValueNames lets errors reach its caller. LightingConsts
 * supplies the key path and value names that ChassisLightingHelper reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Drawing;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK;
using Newtonsoft.Json.Linq;
using IXVEVO.Omen.Core.Common;
using Microsoft.Win32;
using IXVEVO.Omen.Core.Common.Utilities;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.JsonObjects;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure;

namespace IXVEVO.Omen.Background.Lumiere2LightingBg
{
    public class ChassisLightingHSAClient
    {
        /// <summary>
        /// Set Chassis Keyboard Color via RGB Lighting Control
        /// </summary>
        public Task<int> BiosWmiCmd_SetColor(byte[] inputData)
        {
            int commandType = 0x03;
            return BiosWmiCmd_Set(commandType, inputData);
        }

        public Task<int> BiosWmiCmd_SetLighting(byte mode, byte[] lightingData = null)
        {
            int commandType = 0x07;
            // The payload always starts with zone 0x00 and the mode byte, and any lightingData is
            // appended after them: mode 0x03 with {0x05} sends {0x00, 0x03, 0x05}.
            byte[] inputData = new byte[] { 0x00, mode };
            //0x00:Zone, 0x01:Mode:(0:static,1:breathing,3:blinking,255:off)
            var _inputData = lightingData == null ? inputData : inputData.Concat(lightingData).ToArray();
            return BiosWmiCmd_Set(commandType, _inputData);
        }

        public static Color BiosWmiCmd_GetColor()
        {
            // Blocks the caller until the BIOS read finishes by waiting on Result of a thread-pool
            // task.
            var colordata = Task.Run(async () => await BiosWmiCmd_Get(0x06)).Result;
            // Bytes 5, 6 and 7 of the reply are taken as red, green and blue, with full alpha.
            return Color.FromArgb(255, colordata[5], colordata[6], colordata[7]);
        }


        #region Private
        private async Task<int> BiosWmiCmd_Set(int commandType, byte[] inputData)
        {
            int command = 0x20009;
            int sizeOut = 4;
            int returnCode = -1;

            try
            {
                var resultData = await OmenHsaClient.ExecuteBiosWmiCommandAsync(command, commandType, inputData.Length, inputData, sizeOut);
                // A null reply maps to -1, the same value callers get when the call throws, so -1
                // does not tell the two apart.
                returnCode = resultData?["returnCode"].ToObject<int>() ?? -1;
            }
            catch (Exception e)
            {
                this.LogError("ExecuteBiosWmiCommandAsync:" + e.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "ExecuteBiosWmiCommandAsync: " + e.Message);
            }
            return returnCode;
        }

        private static async Task<byte[]> BiosWmiCmd_Get(int commandType)
        {
            int command = 0x20009;
            // Sends one zero byte as input and allows up to 0x80 bytes of output.
            int sizeOut = 0x80;
            int sizeIn = 1;
            byte[] dataIn = new byte[1];
            byte[] resultData = null;

            try
            {
                var returnData = await OmenHsaClient.ExecuteBiosWmiCommandAsync(command, commandType, sizeIn, dataIn, sizeOut);
                resultData = returnData["returnData"].ToObject<byte[]>();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(e.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"ExecuteBiosWmiCommandAsync: {e.Message}");
            }

            return resultData;
        }

        public async Task<T> ReadRegistryValue<T>(string keyPath, string keyName)
        {
            try
            {
                // The cast to T is inside the try, so a stored value of another type also yields
                // default(T) instead of an exception.
                return (T)(await WindowsRegistryHelper.ReadRegistryValueAsync(keyPath, keyName, false)).DataValue;
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"ReadRegistryValueAsync: failed to read registry values");
                return default(T);
            }
        }

        public async Task<Dictionary<string, RegistryValueResult>> ReadRgistryKeyValueNames(string keyPath)
        {
            // There is no try here, so failures from WindowsRegistryHelper reach the caller.
            return await WindowsRegistryHelper.ReadRegistryValuesAsync(keyPath, false);
        }

        /// <summary>
        /// Values are written as strings unless valueKind says otherwise, and false covers both a
        /// reported failure and an exception.
        /// </summary>
        public async Task<bool> WriteRegistryValue(string keyPath, string keyName, object keyValue, RegistryValueDataTypes valueKind = RegistryValueDataTypes.String)
        {
            try
            {
                return await WindowsRegistryHelper.WriteRegistryValueAsync(keyPath, keyName, valueKind, keyValue);
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"WriteRegistryValueAsync: failed to write registry values");
                return false;
            }
        }

        public void DeleteRegistryKey(string keyPath, string keyName)
        {
            // Uses the .NET Registry API under HKEY_CURRENT_USER directly instead of
            // WindowsRegistryHelper. CreateSubKey creates keyPath if it is absent, and passing
            // false lets a missing keyName pass without an error.
            using (var key = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                key?.DeleteSubKey(keyName, false);
            }
        }

        public async Task<bool> IsKeyPathExist(string keyPath)
        {
            try
            {
                // A false result means either the path is absent or the check threw.
                return await WindowsRegistryHelper.CheckKeyPathExistsAsync(keyPath);
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"CheckKeyPathExistsAsync: failed to check key path exists or not");
                return false;
            }
        }
        #endregion


    }


    /// <summary>
    /// The static constructor of ChassisLightingHelper spells out the same path as a literal, so
    /// changing KeyChassisRootPath alone does not move where the helper reads and writes.
    /// </summary>
    public class LightingConsts
    {
        public const string KeyChassisRootPath = @"SOFTWARE\IXVEVO\OMEN Ally\Lumiere2Lighting\Chassis";

        public const string KeyChassisRootPathTemp = @"SOFTWARE\IXVEVO\OMEN Ally\Lumiere2Lighting\Chassis";
        public const string KeyModeName = "Mode";
        public const string KeyAnimationSpeed = "AnimationSpeed";
        public const string KeyAnimationType = "AnimationType";
        public const string KeyLightingOffWhenDim = "LightingOffWhenDim";
    }
}

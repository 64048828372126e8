namespace IXVEVO.Omen.PerseusLightingModule.Models
{
    using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK;
    using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums;
    using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.JsonObjects;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.Win32;
    using Core.Common;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Class ChassisLightingHSAClient.
    /// </summary>
    public class ChassisLightingHSAClient
    {
        /// <summary>
        /// Biosand the WMI command set color.
        /// </summary>
        /// <param name="inputData">The set color data.</param>
        /// <returns>Task.</returns>
        public Task<int> BiosWmiCmd_SetColor(byte[] inputData)
        {
            int commandType = 3;
            return BiosWmiCmd_Set(commandType, inputData);
        }

        /// <summary>
        /// Biosand the WMI command set brightness.
        /// </summary>
        /// <param name="inputData">The input data.</param>
        /// <returns>Task.</returns>
        public Task<int> BiosWmiCmd_SetBrightness(byte[] inputData)
        {
            int commandType = 5;
            return BiosWmiCmd_Set(commandType, inputData);
        }

        /// <summary>
        /// Biosand the WMI command set.
        /// </summary>
        /// <param name="commandType">The command type.</param>
        /// <param name="inputData">The input data.</param>
        /// <returns>Task.</returns>
        private async Task<int> BiosWmiCmd_Set(int commandType, byte[] inputData)
        {
            // Option and command types 3 (colour) and 5 (brightness) are passed to the BIOS WMI
            // call unchanged.
            int option = 0x20009;
            int sizeIn = 0;
            int returnCode = -1;

            try
            {
                var wmiResult = await OmenHsaClient.ExecuteBiosWmiCommandAsync(option, commandType, inputData.Length, inputData, sizeIn);
                if (wmiResult != null)
                {
                    // The result stays -1 when the call throws or returns null, so callers can
                    // tell failure from a firmware code.
                    returnCode = (int)wmiResult["returnCode"];
                }
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "Failed to execute bios command - WMI_CMD_LED_LIGHTING_CONTROL");
            }
            return returnCode;
        }

        /// <summary>
        /// Reads the registry value.
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <param name="keyName">Name of the key.</param>
        /// <returns>T.</returns>
        public async Task<T> ReadRegistryValue<T>(string keyPath, string keyName)
        {
            try
            {
                var r = await WindowsRegistryHelper.ReadRegistryValueAsync(keyPath, keyName);
                // The cast unboxes, so T must match the stored type exactly; on a mismatch or a
                // read failure the caller gets default(T), which for long is 0 and for long? is
                // null.
                return (T)r.DataValue;
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "ReadRegistryValueAsync: failed to read registry values");
                return default(T);
            }
        }

        /// <summary>
        /// Reads the name of the rgistry key value.
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <returns>Task&lt;Dictionary&lt;System.String, RegistryValueResult&gt;&gt;.</returns>
        public async Task<Dictionary<string, RegistryValueResult>> ReadRgistryKeyValueNames(string keyPath)
        {
            return await (WindowsRegistryHelper.ReadRegistryValuesAsync(keyPath));
        }

        /// <summary>
        /// Writes the registry value.
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="keyValue">The key value.</param>
        /// <param name="valueKind">Kind of the value.</param>
        /// <returns>bool.</returns>
        public async Task<bool> WriteRegistryValue(string keyPath, string keyName, object keyValue, RegistryValueDataTypes valueKind = RegistryValueDataTypes.QWord)
        {
            try
            {
                // Values are written as QWORD by default, which fits the long reads in
                // ChassisLightingHelper.
                var r = await WindowsRegistryHelper.WriteRegistryValueAsync(keyPath, keyName, valueKind, keyValue);
                return r;
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "WriteRegistryValueAsync: failed to write registry values");
                return false;
            }
        }

        /// <summary>
        /// Deletes the rgistry key.
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <param name="keyName">Name of the key.</param>
        public void DeleteRegistryKey(string keyPath, string keyName)
        {
            // CreateSubKey creates the parent key if it is absent, and throwOnMissingSubKey=false
            // makes deleting a phase that does not exist a no-op.
            using (RegistryKey resourceFolder = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                if (resourceFolder == null)
                {
                    return;
                }
                resourceFolder.DeleteSubKey(keyName, false);
            }
        }

        /// <summary>
        /// Determines whether [is key path exist] [the specified key path].
        /// </summary>
        /// <param name="keyPath">The key path.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        public async Task<bool> IsKeyPathExist(string keyPath)
        {
            try
            {
                // Any failure counts as "does not exist", so ReadZoneColor treats it as a missing
                // phase.
                return await WindowsRegistryHelper.CheckKeyPathExistsAsync(keyPath);
            }
            catch
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "CheckKeyPathExistsAsync: failed to check path exists or not");
                return false;
            }
        }
    }
}

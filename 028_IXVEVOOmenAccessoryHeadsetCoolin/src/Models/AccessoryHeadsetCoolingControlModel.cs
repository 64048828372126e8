/*
 * Saves a headset's cooling level and on/off flag in the current user's registry and sends the
 * chosen mode to the device. InitializeHeadsetInfo supplies the _headsetInfo that every other
 * method reads, either to pick the registry subkey or to find the device. SetCoolingLevel merges
 * the on/off flag into one mode, locates the device through AccessoryHeadSetHelper, sends the mode
 * and blocks until the result is known. When a value is missing, reads return High and enabled.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using Microsoft.Win32;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.Models
{
    public interface IAccessoryHeadsetCoolingControlModel
    {
        bool SetCoolingLevel(bool coolingEnable, HeadSetCoolingModes coolingLevel);
        void SaveCoolingLevelToRegistry(HeadSetCoolingModes coolingLevel);
        void SaveCoolingStatusToRegistry(bool coolingStatus);
        HeadSetCoolingModes GetCoolingLevelFromRegistry();
        bool GetCoolingStatusFromRegistry();
        void InitializeHeadsetInfo(HeadsetInformation headsetInfo);
    }

    public partial class AccessoryHeadsetCoolingControlModel : ResourceDictionary, IAccessoryHeadsetCoolingControlModel
    {
        private HeadsetInformation _headsetInfo;

        /// <summary>
        /// Zazu headsets use their own subkey; every other headset type shares the default one.
        /// </summary>
        private string GetHeadsetRegRootPath()
        {
            string keyHeadsetPath = AccessoryHeadsetCoolingConst.KeyAccHeadset;
            if (_headsetInfo.HeadsetType == OMENHeadsets.Zazu) keyHeadsetPath = AccessoryHeadsetCoolingConst.KeyAccHeadsetZazu;
            return keyHeadsetPath;
        }
        public void SaveCoolingLevelToRegistry(HeadSetCoolingModes coolingLevel)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GetHeadsetRegRootPath()))
            {
                key.SetValue(AccessoryHeadsetCoolingConst.LastCoolingLevel, (int)coolingLevel, RegistryValueKind.DWord);
            }
        }

        public void SaveCoolingStatusToRegistry(bool coolingEnable)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GetHeadsetRegRootPath()))
            {
                key.SetValue(AccessoryHeadsetCoolingConst.LastCoolingEnable, Convert.ToInt32(coolingEnable), RegistryValueKind.DWord);
            }
        }

        public HeadSetCoolingModes GetCoolingLevelFromRegistry()
        {
            // CreateSubKey opens the key or creates it, so a missing key does not make the read
            // fail; a missing value falls back to High.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GetHeadsetRegRootPath()))
            {
                return (HeadSetCoolingModes)key.GetValue(AccessoryHeadsetCoolingConst.LastCoolingLevel, HeadSetCoolingModes.High);
            }
        }

        public bool GetCoolingStatusFromRegistry()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GetHeadsetRegRootPath()))
            {
                // The flag is stored as 0 or 1; Convert.ToBoolean turns any nonzero value into
                // true, and a missing value gives true.
                return Convert.ToBoolean(key.GetValue(AccessoryHeadsetCoolingConst.LastCoolingEnable, true));
            }
        }

        public bool SetCoolingLevel(bool coolingEnable, HeadSetCoolingModes coolingLevel)
        {
            // When cooling is disabled the level is ignored, so (false, High) sends Off.
            HeadSetCoolingModes coolingMode = coolingEnable ? coolingLevel : HeadSetCoolingModes.Off;
            
            // The async work runs on the thread pool and this thread waits for it, so the wait
            // does not depend on the caller's synchronization context.
            var task = Task.Run(async () =>
            {
                // The device is looked up again on every call, and its index is stored back into
                // _headsetInfo; a negative index means no device was found, so the method returns
                // false without sending.
                _headsetInfo.HIDIndex = await AccessoryHeadSetHelper.Initialize(_headsetInfo.PID, _headsetInfo.VID, _headsetInfo.CompareString);
                if (_headsetInfo.HIDIndex < 0) return false;

                bool rlt = false;
                if (await AccessoryHeadSetHelper.SetHeadsetCoolingAsync(_headsetInfo.HIDIndex,coolingMode) != HeadSetErrorCode.Success)
                {
                    rlt = false;
                }
                else
                {
                    rlt = true;
                }
                return rlt;
            });
            task.Wait();
            // Logged once the task completes, whether it returned true or false.
            this.LogInfo($"AccessoryHeadSet [{_headsetInfo.HeadsetType}] SetCoolingLevel [{coolingMode}]");
            return task.Result;
        }

        public void InitializeHeadsetInfo(HeadsetInformation headsetInfo)
        {
            _headsetInfo = headsetInfo;
        }
    }
}

using System;
using IXVEVO.Omen.Core.Common.Extensions;
using Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK;

namespace IXVEVO.Omen.Core.Common.AMDSDK
{
    /// <summary>
    /// Manual overclocking calls (multiplier FID, voltage, temperature) for the AMD overclocking
    /// module, synchronous over the AMD Ryzen service like the members beside them. Service errors
    /// are logged and reported as 0 or false.
    /// </summary>
    public partial class AMDSDKHelper
    {
        public int GetDeviceCount()
        {
            try
            {
                return AmdRyzenHelper.GetDeviceCount().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"GetDeviceCount {ex.Message}");
                return 0;
            }
        }

        public uint GetCurrentFID(uint pState, uint deviceIndex = 0)
        {
            try
            {
                return AmdRyzenHelper.GetCurrentFID(pState, deviceIndex).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"GetCurrentFID {ex.Message}");
                return 0;
            }
        }

        public uint GetCurrentHWFID(uint deviceIndex = 0)
        {
            try
            {
                return AmdRyzenHelper.GetCurrentHWFID(deviceIndex).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"GetCurrentHWFID {ex.Message}");
                return 0;
            }
        }

        public bool SetCurrentFID(uint fid, uint pState, uint deviceIndex = 0)
        {
            try
            {
                return AmdRyzenHelper.SetCurrentFID(fid, pState, deviceIndex).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"SetCurrentFID {ex.Message}");
                return false;
            }
        }

        public double GetCurrentVoltage(uint pState, uint deviceIndex = 0)
        {
            try
            {
                return AmdRyzenHelper.GetCurrentVoltage(pState, deviceIndex).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"GetCurrentVoltage {ex.Message}");
                return 0;
            }
        }

        public bool SetCurrentVoltage(uint pState, double voltage, uint deviceIndex = 0)
        {
            try
            {
                return AmdRyzenHelper.SetCurrentVoltage(pState, voltage, deviceIndex).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"SetCurrentVoltage {ex.Message}");
                return false;
            }
        }

        public double GetCurrentTemperature(uint deviceIndex = 0)
        {
            try
            {
                return AmdRyzenHelper.GetCurrentTemperature(deviceIndex).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"GetCurrentTemperature {ex.Message}");
                return 0;
            }
        }

        public bool EnableOverclocking(uint deviceIndex = 0)
        {
            try
            {
                return AmdRyzenHelper.EnableOverclocking(deviceIndex).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"EnableOverclocking {ex.Message}");
                return false;
            }
        }
    }
}

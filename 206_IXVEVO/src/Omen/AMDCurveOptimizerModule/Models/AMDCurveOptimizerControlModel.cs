/*
 * Provides the hardware and system access behind the AMD curve optimizer view models. Most members
 * pass straight through to the AMDSDKHelper singleton for PBO status, curve optimizer offsets and
 * PM table data. The maximum CPU boost setting is instead read and written with a BIOS WMI
 * command, and the get and set paths share one byte layout. Both WMI methods run the async command
 * on a pool thread and block until it returns. The other members write and read HKEY_CURRENT_USER,
 * show message boxes, send analytics events, reboot and report AC power, keeping no state besides
 * the injected analytics service.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.AMDSDK;
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;

namespace IXVEVO.Omen.AMDCurveOptimizerModule.Models
{
    public class AMDCurveOptimizerControlModel : IAMDCurveOptimizerControlModel
    {
        /// <summary>
        /// Setting ID that GetOCIDToWMI turns into the first two bytes of both the get and the set
        /// request buffers.
        /// </summary>
        private const uint MAX_CPU_BOOST_OC_ID = 4096u;

        private readonly IAnalyticsService _analyticsService = null;

        public AMDCurveOptimizerControlModel(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }

        public int GetAMDDeviceCount()
        {
            // Integer division halves the SDK's count, so 16 gives 8 and an odd count such as 15
            // gives 7.
            return AMDSDKHelper.Instance.GetDeviceCount() / 2;
        }

        public bool GetAMDPBOEnable()
        {
            return AMDSDKHelper.Instance.GetPBOStatus();
        }

        public AMD_PMTABLE GetAMDPMTableData()
        {
            return AMDSDKHelper.Instance.GetPMTableData();
        }

        public AMD_CURVEOPTIMIZERSTATUS GetCurveOptimizerStatus()
        {
            return AMDSDKHelper.Instance.GetCurveOptimizerStatus();
        }

        /// <summary>
        /// Retrieves the maximum CPU boost value in effect at BIOS WMI
        /// </summary>
        public MaxCPUBoostInfo GetMaxCpuBoostValueByWMI()
        {
            // The async WMI call runs on a thread pool thread and the caller blocks on Result, so
            // callers get a plain synchronous value.
            Task<MaxCPUBoostInfo> Task_Init = Task<MaxCPUBoostInfo>.Run(async () => {
                // These defaults are returned unchanged, with IsSupport false, when the machine is
                // not a desktop or the WMI call fails.
                MaxCPUBoostInfo infoRev = new MaxCPUBoostInfo() { IsSupport = false, MinValue = -1000, MaxValue = 200, ActiveValue = 25, WMIValue = 25, ValueStep = 25 };
                if (!DeviceModel.IsDesktop)
                {
                    /// desktop only supported
                    return infoRev;
                }

                // Only the first two bytes carry the setting ID; the remaining bytes of the 4-byte
                // request stay zero.
                byte[] inputBuffer = new byte[CurveOptimizerConstants.AMD_OC_WMI_INPUT_SIZE];
                byte[] byte_OcId = UtilitySingleton.Instance.GetOCIDToWMI(MAX_CPU_BOOST_OC_ID);
                inputBuffer[0] = byte_OcId[0];
                inputBuffer[1] = byte_OcId[1];

                // Requests the 128-byte monitor output size, which covers reply bytes 2 through 12
                // that are read below.
                WMIReturnData wmiReturn = await UtilitySingleton.Instance.ExcuteWMICommand(CurveOptimizerConstants.AMD_OC_WMI_CMD, CurveOptimizerConstants.AMD_OC_WMI_TYPE_GET, CurveOptimizerConstants.AMD_OC_WMI_INPUT_SIZE, inputBuffer, CurveOptimizerConstants.AMD_OC_WMI_OUTPUT_SIZE_MONITOR, true);
                if (wmiReturn.ReturnCode != 0)
                {
                    this.LogInfo("WMI command fail [" + wmiReturn.ReturnCode.ToString("X") + "]", "GetMaxCpuBoostValueByWMI");
                    return infoRev;
                }
                // Reply layout: byte 2 is the support flag, then min, max and active are each a
                // sign byte followed by a two-byte magnitude (3..5, 6..8, 10..12), with the step
                // as one byte at 9.
                infoRev.IsSupport = (wmiReturn.ReturnData[2] == 0x1);

                int value = UtilitySingleton.Instance.GetWMIByteArrayToIntger(new byte[] { wmiReturn.ReturnData[4], wmiReturn.ReturnData[5] });
                infoRev.MinValue = (short)value;
                // A sign byte of 0 means negative and any other value positive, so sign 0 with
                // magnitude 1000 gives MinValue -1000.
                if (wmiReturn.ReturnData[3] == 0x0)
                {
                    infoRev.MinValue = (short)(-value);
                }

                value = UtilitySingleton.Instance.GetWMIByteArrayToIntger(new byte[] { wmiReturn.ReturnData[7], wmiReturn.ReturnData[8] });
                infoRev.MaxValue = (short)value;
                if (wmiReturn.ReturnData[6] == 0x0)
                {
                    infoRev.MaxValue = (short)(-value);
                }

                infoRev.ValueStep = (short)(wmiReturn.ReturnData[9]);

                value = UtilitySingleton.Instance.GetWMIByteArrayToIntger(new byte[] { wmiReturn.ReturnData[11], wmiReturn.ReturnData[12] });
                infoRev.ActiveValue = (short)value;
                // ActiveValue and WMIValue both start out holding the value the BIOS reports.
                infoRev.WMIValue = (short)value;
                if (wmiReturn.ReturnData[10] == 0x0)
                {
                    infoRev.ActiveValue = (short)(-value);
                    infoRev.WMIValue = (short)(-value);
                }
                return infoRev;
            });

            return Task_Init.Result;
        }

        public void HPA_SetNewGAUIEvent(string trackID, string eventCategory, string eventAction, string eventLabel, long eventValue = 0)
        {
            this._analyticsService.TrackEvent(trackID, eventCategory, eventAction, eventLabel, eventValue);
            VSAppCenterLogger.Instance.SendEvent(
                 "UIActivityEvent",
                 $"TrackID={trackID}, Category={eventCategory}, Action={eventAction}, Label={eventLabel}, Value={eventValue}");
        }

        public uint SetAMDCurveOptimizerForAllCores(short v)
        {
            return AMDSDKHelper.Instance.SetCurveOptimizerForAllCores(v);
        }

        public uint SetAMDPBOStatus(bool advPboStatus)
        {
            return AMDSDKHelper.Instance.SetPBOStatus(advPboStatus);
        }

        /// <summary>
        /// Updates the value of the maximum CPU boost using WMI in the BIOS.
        /// </summary>
        public bool SetMaxCpuBoostDataByWMI(MaxCPUBoostInfo boostInfo)
        {
            // Encodes the request with the same field layout the getter decodes, and blocks on the
            // WMI call in the same way.
            Task<bool> Task_Init = Task<bool>.Run(async () => {
                bool ret = false;
                byte[] inputBuffer = new byte[CurveOptimizerConstants.AMD_OC_WMI_INPUT_SIZE_SET];
                byte[] byte_OcId = UtilitySingleton.Instance.GetOCIDToWMI(MAX_CPU_BOOST_OC_ID);
                inputBuffer[0] = byte_OcId[0];
                inputBuffer[1] = byte_OcId[1];

                inputBuffer[2] = 0x01;

                // Sign bytes default to 0x01 and switch to 0x00 only for negative values, so zero
                // is sent as positive.
                inputBuffer[3] = 0x01;
                if (0 > boostInfo.MinValue)
                {
                    inputBuffer[3] = 0x00;
                }
                short absValue = (short)Math.Abs(boostInfo.MinValue);
                // The magnitude is packed big-endian into four bytes and only the low two are
                // kept, high byte first; for -25 the sign byte is 0x00 and bytes 4 and 5 become
                // 0x00 and 0x19.
                byte[] byte_HiLo = UtilitySingleton.Instance.GetUintToByteArrayBigEndiant((uint)absValue);
                inputBuffer[4] = byte_HiLo[2];
                inputBuffer[5] = byte_HiLo[3];

                inputBuffer[6] = 0x01;
                if (0 > boostInfo.MaxValue)
                {
                    inputBuffer[6] = 0x00;
                }
                absValue = (short)Math.Abs(boostInfo.MaxValue);
                byte_HiLo = UtilitySingleton.Instance.GetUintToByteArrayBigEndiant((uint)absValue);
                inputBuffer[7] = byte_HiLo[2];
                inputBuffer[8] = byte_HiLo[3];

                // The cast keeps only the low byte of the step.
                inputBuffer[9] = (byte)(boostInfo.ValueStep);

                inputBuffer[10] = 0x01;
                if (0 > boostInfo.ActiveValue)
                {
                    inputBuffer[10] = 0x00;
                }
                absValue = (short)Math.Abs(boostInfo.ActiveValue);
                byte_HiLo = UtilitySingleton.Instance.GetUintToByteArrayBigEndiant((uint)(absValue));
                inputBuffer[11] = byte_HiLo[2];
                inputBuffer[12] = byte_HiLo[3];

                // Only the return code decides the result; the reply data is not read.
                WMIReturnData wmiReturn = await UtilitySingleton.Instance.ExcuteWMICommand(CurveOptimizerConstants.AMD_OC_WMI_CMD, CurveOptimizerConstants.AMD_OC_WMI_TYPE_SET, CurveOptimizerConstants.AMD_OC_WMI_INPUT_SIZE_SET, inputBuffer, CurveOptimizerConstants.AMD_OC_WMI_OUTPUT_SIZE_GET, true);
                ret = true;
                if (wmiReturn.ReturnCode != 0)
                {
                    ret = false;
                    this.LogInfo($"Set WMI fail [{boostInfo.ActiveValue}]", "SetMaxCpuBoostDataByWMI");
                }

                return ret;
            });

            return Task_Init.Result;
        }
        public void WriteValueToDataSource(string rootPath, string keyValue, object regValue, RegistryValueKind valueKind)
        {
            // Opens or creates the key under HKEY_CURRENT_USER with write access and stores the
            // value with the caller's registry kind.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(rootPath, true))
            {
                key.SetValue(keyValue, regValue, valueKind);
            }
        }

        public object ReadValueFromDataSource(string rootPath, string keyValue)
        {
            // CreateSubKey is used for reading too, so a missing key is created empty, and
            // GetValue then returns null for the name.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(rootPath, false))
            {
                return key.GetValue(keyValue);
            }
        }

        public MessageBoxResult MessageBoxShow(string msg, string title, MessageBoxButton msgButtons, MessageBoxImage msgImages, MessageBoxResult defResult = MessageBoxResult.Cancel)
        {
            return MessageBox.Show(msg, title, msgButtons, msgImages, defResult);
        }

        public void RebootSystem()
        {
            UtilitySingleton.Instance.RebootSystem();
        }

        public int GetSystemPowerStatus()
        {
            // The struct is filled by GetSystemPowerStatus, and only its AC line status field is
            // returned, converted to int.
            SYSTEM_POWER_STATUS powerStatus = new SYSTEM_POWER_STATUS();
            PowerSettingNotification.GetSystemPowerStatus(ref powerStatus);
            return Convert.ToInt32(powerStatus.ACLineStatus);
        }

        public uint SetPerCoreValues(List<short> perCoreValues)
        {
            // The SDK's return code is passed back to the caller unchanged.
            return AMDSDKHelper.Instance.SetCurveOptimizerPerCore(perCoreValues);
        }
    }
}

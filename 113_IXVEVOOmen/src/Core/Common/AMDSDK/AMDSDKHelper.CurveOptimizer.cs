using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK;
using Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects;

namespace IXVEVO.Omen.Core.Common.AMDSDK
{
    /// <summary>
    /// PM table, PBO support and curve optimizer status for the AMD curve optimizer module.
    /// Service errors are logged and reported as false, an empty table or CPUMode -1.
    /// </summary>
    public partial class AMDSDKHelper
    {
        public bool IsPBOSupported()
        {
            try
            {
                return AmdRyzenHelper.IsPBOSupported().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"IsPBOSupported {ex.Message}");
                return false;
            }
        }

        public AMD_PMTABLE GetPMTableData()
        {
            try
            {
                AMDPMTABLE table = AmdRyzenHelper.GetPMTableData().GetAwaiter().GetResult();
                return new AMD_PMTABLE
                {
                    CurrentTemperature = table.CurrentTemperature,
                    CurrentFrequency = table.CurrentFrequency,
                    CurrentPeekCoreVoltage = table.CurrentPeekCoreVoltage
                };
            }
            catch (Exception ex)
            {
                this.LogError($"GetPMTableData {ex.Message}");
                return new AMD_PMTABLE();
            }
        }

        /// <summary>
        /// True when the PM table can be read from the service and reports a running core
        /// frequency.
        /// </summary>
        public bool IsRmsdkPmTableWorking()
        {
            try
            {
                return AmdRyzenHelper.GetPMTableData().GetAwaiter().GetResult().CurrentFrequency > 0;
            }
            catch (Exception ex)
            {
                this.LogError($"IsRmsdkPmTableWorking {ex.Message}");
                return false;
            }
        }

        public AMD_CURVEOPTIMIZERSTATUS GetCurveOptimizerStatus()
        {
            try
            {
                AMDCPUCURVESTATUS status = AmdRyzenHelper.GetCurveOptimizerStatus().GetAwaiter().GetResult();
                return new AMD_CURVEOPTIMIZERSTATUS
                {
                    CPUMode = status.CPUMode,
                    CoreCurveOptimizerStatus = status.CurvePerCoreStatus ?? new List<short>()
                };
            }
            catch (Exception ex)
            {
                this.LogError($"GetCurveOptimizerStatus {ex.Message}");
                return new AMD_CURVEOPTIMIZERSTATUS { CPUMode = -1, CoreCurveOptimizerStatus = new List<short>() };
            }
        }
    }
}

using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK;

namespace IXVEVO.Omen.Core.Common.AMDSDK
{
    /// <summary>
    /// Synchronous access to the AMD Ryzen service (AmdRyzenHelper) for CPU type, PBO and curve
    /// optimizer. Service errors are logged and reported as None, false or a non-zero result.
    /// </summary>
    public partial class AMDSDKHelper
    {
        private const uint ERROR_RESULT = uint.MaxValue;

        private static readonly Lazy<AMDSDKHelper> _instance = new Lazy<AMDSDKHelper>(() => new AMDSDKHelper());

        public static AMDSDKHelper Instance => _instance.Value;

        private AMDSDKHelper()
        {
        }

        public AMD_CPU_Type GetAMDCPUType()
        {
            try
            {
                return (AMD_CPU_Type)AmdRyzenHelper.GetAMDCPUInfo().GetAwaiter().GetResult().cpuType;
            }
            catch (Exception ex)
            {
                this.LogError($"GetAMDCPUType {ex.Message}");
                return AMD_CPU_Type.None;
            }
        }

        public bool GetPBOStatus()
        {
            try
            {
                return AmdRyzenHelper.GetPBOScalar().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"GetPBOStatus {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Returns 0 on success.
        /// </summary>
        public uint SetPBOStatus(bool enable)
        {
            try
            {
                return AmdRyzenHelper.SetPBOScalar(enable).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"SetPBOStatus {ex.Message}");
                return ERROR_RESULT;
            }
        }

        /// <summary>
        /// Returns 0 on success.
        /// </summary>
        public uint SetCurveOptimizerForAllCores(short value)
        {
            try
            {
                return AmdRyzenHelper.SetCurveOptimizerForAllCores(value).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                this.LogError($"SetCurveOptimizerForAllCores {ex.Message}");
                return ERROR_RESULT;
            }
        }

        /// <summary>
        /// Item i is the value for core i. Stops at the first core that fails and returns its
        /// result; 0 when every core was set.
        /// </summary>
        public uint SetCurveOptimizerPerCore(List<short> values)
        {
            try
            {
                for (int i = 0; i < values.Count; i++)
                {
                    var res = AmdRyzenHelper.SetCurveOptimizerForEachCore(0, (uint)i, values[i]).GetAwaiter().GetResult();
                    if (res != 0)
                    {
                        return res;
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                this.LogError($"SetCurveOptimizerPerCore {ex.Message}");
                return ERROR_RESULT;
            }
        }
    }
}

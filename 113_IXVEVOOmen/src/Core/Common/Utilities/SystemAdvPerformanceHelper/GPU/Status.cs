using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.NVidiaApi;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;

namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.GPU
{
    /// <summary>
    /// Reads the graphics adapters' state: one dictionary per adapter, whose name is carried in a
    /// key starting with GPU_NAME ("GPU_NAME_NVIDIA GeForce RTX 3070", value = adapter index).
    /// NVIDIA adapters add GPU_TEMP_CORE and GPU_LOAD_CORE from NVAPI; Intel discrete adapters add
    /// the engine loads from the Windows GPU counters. Readings that fail are left out.
    /// </summary>
    public class Status
    {
        private const string NvidiaVendor = "VEN_10DE";
        private const string IntelVendor = "VEN_8086";

        /// <summary>
        /// Last non-empty reading, shared by the readers (foreground, performance monitor, games background).
        /// </summary>
        public static List<Dictionary<string, double>> _gpuInfoDic = new List<Dictionary<string, double>>();

        public List<Dictionary<string, double>> Update()
        {
            var result = new List<Dictionary<string, double>>();
            var controllers = HardwareInfo.VideoControllers;
            for (int i = 0; i < controllers.Count; i++)
            {
                var controller = controllers[i];
                if (string.IsNullOrEmpty(controller.Name))
                {
                    continue;
                }

                var values = new Dictionary<string, double> { { $"{Const.GPU_NAME}_{controller.Name}", i } };
                string pnpDeviceId = controller.PNPDeviceID ?? string.Empty;
                try
                {
                    if (pnpDeviceId.Contains(NvidiaVendor))
                    {
                        int temperature = NvApiWrapper.NVAPI_GetGPUTemperature();
                        if (temperature >= 0)
                        {
                            values[Const.GPU_TEMP_CORE] = temperature;
                        }
                        int load = NvApiWrapper.NVAPI_GetGPUUtilization();
                        if (load >= 0)
                        {
                            values[Const.GPU_LOAD_CORE] = load;
                        }
                    }
                    else if (pnpDeviceId.Contains(IntelVendor) && HardwareInfo.IsDiscreteGPU(controller.Name))
                    {
                        foreach (var pair in new INTELGPU(string.Empty).Update())
                        {
                            values[pair.Key] = pair.Value;
                        }
                    }
                }
                catch (Exception)
                {
                    // Vendor library or counters not available: the adapter is reported by name only.
                }
                result.Add(values);
            }
            return result;
        }

        /// <summary>
        /// Static access for callers that poll without keeping an instance.
        /// </summary>
        public static class GPUStatus
        {
            private static readonly Status _status = new Status();

            public static List<Dictionary<string, double>> _gpuInfoDic
            {
                get => Status._gpuInfoDic;
                set => Status._gpuInfoDic = value;
            }

            public static List<Dictionary<string, double>> Update()
            {
                return _status.Update();
            }
        }
    }
}

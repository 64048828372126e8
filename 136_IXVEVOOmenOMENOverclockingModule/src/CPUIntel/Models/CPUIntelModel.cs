/*
 * Wraps the Intel overclocking helper that is obtained during the platform support check.
 * GetIntelOCSupport must run first, because it fills _intelOCHelper. While the helper is null,
 * every other method returns a fixed fallback value. The reading methods copy the first
 * IntelOCControl returned into a CPUCoreSlider, dividing voltages by 1000 for display.
 * SetTuningControlValueToMSR goes the other way: it parses the slider texts back into dictionaries
 * keyed by control id. It then writes them in a fixed order: P ratio, E ratio, BIOS voltage, P
 * voltage, E voltage. Many calls are blocking, using Wait or Result on tasks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using Ixvevo.Bridge.Client.SDKs.HPStressTestSDK;
using Ixvevo.Bridge.Client.SDKs.HPStressTestSDK.Utilities;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Design;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.OMENOverclockingModule.CPUIntel.Models
{
    public class CPUIntelModel : ICPUIntelModel
    {
        #region member real
        /// <summary>
        /// Assigned only through the out parameter in GetIntelOCSupport; each later call rechecks
        /// it for null.
        /// </summary>
        private IIntelOCHelper _intelOCHelper;
        #endregion

        public XTUPlatformSupport GetIntelOCSupport()
        {
            // Each call overwrites _intelOCHelper with whatever the support check hands back.
            var result = IntelOCUtility.Instance.IsMSROCSupport(DeviceModel.IsHP, out _intelOCHelper);
            if(result == XTUPlatformSupport.Support)
            {
                // The stress test is set up only on supported platforms: three runs, CPU group 0,
                // multithreaded, one thread per logical processor, in the OverClock category.
                Ixvevo.Bridge.Client.SDKs.HPStressTestSDK.Utilities.StressConfig stressConfig = new StressConfig
                {
                    CPUGroup = 0,
                    Runs = 3,
                    Threads = (uint)System.Environment.ProcessorCount,
                    Multithreaded = true,
                    StressCat = StressCatagolry.OverClock,
                };

                Ixvevo.Bridge.Client.SDKs.HPStressTestSDK.HPStressTestHelper.Instance.Initialize(stressConfig);
            }
            return result;
        }

        [ExcludeFromCodeCoverage]
        public async void StartRunBenchMark()
        {
            if (_intelOCHelper != null)
            {
                await _intelOCHelper?.IntelStartBenchmarkRun();
            }
        }

        [ExcludeFromCodeCoverage]
        public async void StopRunBenchMark()
        {
            if (_intelOCHelper != null)
            {
                await _intelOCHelper?.IntelStopBenchmarkRun();
            }
        }

        [ExcludeFromCodeCoverage]
        public decimal PollingBenchMarkProgress()
        {
            if (_intelOCHelper == null)
            {
                return 0;
            }

            return _intelOCHelper.IntelPollingBenchmarkPercentage().Result;
        }

        [ExcludeFromCodeCoverage]
        public BenchmarkResult GetBenchMarkResult()
        {
            if(_intelOCHelper == null)
            {
                return new BenchmarkResult(0, 0);
            }

            Task<IntelBenchmarkData> taskRes = Task<IntelBenchmarkData>.Run(async () => 
            {
                return await _intelOCHelper.IntelRetrieveBenchmarkData();
            });
            taskRes.Wait();
            return new BenchmarkResult((double)taskRes.Result.BenchmarkScore, taskRes.Result.Timestamp);
        }

        [ExcludeFromCodeCoverage]
        public uint GetECoreCount()
        {
            if(_intelOCHelper == null)
            {
                return 12;
            }

            var eCoreCount = _intelOCHelper.IntelGetPhysicalCpuEfficientCoreCount();
            LoggingExtensions.LogInfo(this, $"[OMEN OC] CPUIntelModel GetECoreCount IntelGetPhysicalCpuEfficientCoreCount {eCoreCount.Result}", $"GetECoreCount");
            return eCoreCount.Result;
        }

        [ExcludeFromCodeCoverage]
        public uint GetPCoreCount()
        {
            if (_intelOCHelper == null)
            {
                return 8;
            }

            var pCoreCount = _intelOCHelper.IntelGetPhysicalCpuCoreCount(); 
            LoggingExtensions.LogInfo(this, $"[OMEN OC] CPUIntelModel GetECoreCount IntelGetPhysicalCpuCoreCount {pCoreCount.Result}", $"GetPCoreCount");
            return pCoreCount.Result;
        }


        /// <summary>
        /// Picks the read source by control id, then fills pItem. Only the processor voltage offset
        /// is voltage-scaled. The result reports whether the active value equals the default.
        /// </summary>
        public async Task<int> GetCoreValues(CPUCoreSlider pItem)
        {
            int result = (int)OC_SLIDER_SOURCE_TYPE.UNDEFINED;
            if (_intelOCHelper == null)
            {
                return result;
            }

            List<IntelOCControl> coreValues = null;
            // Casting a negative id to uint gives a value far above 4500, so it would pass this
            // test. The one excluded id is therefore kept out of the E-core branch.
            if ((int)pItem.ControlID != -805306363 && (uint)(int)pItem.ControlID >= 4500u)
            {
                // The MSR branches need the helper to be HPIntelOCHelperMSR; otherwise the as-cast
                // gives null and the call throws.
                coreValues = await ((_intelOCHelper as HPIntelOCHelperMSR).MSR_GetECoreControlValue(pItem.ControlID));
            }
            else if(pItem.ControlID == CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET)
            {
                coreValues = await ((_intelOCHelper as HPIntelOCHelperMSR).MSR_GetVoltageFullSet());
                var vot = coreValues.FirstOrDefault();
                LoggingExtensions.LogInfo(this, $"Vot First [{vot.ActiveValue}]", $"GetCoreValues");
            }
            else
            {
                coreValues = await (_intelOCHelper.GetOCControlValue(pItem.ControlID));
            }

            if(pItem.ControlID == CONTROL_ID.PROCESSOR_VOLTAGE_OFFSET)
            {
                result = BuildSliderFromOCControl(coreValues, pItem, true);
            }
            else
            {
                result = BuildSliderFromOCControl(coreValues, pItem);
            }
            
            return result;
        }

        /// <summary>
        /// Reads one core's voltage by index, from either the E-core or the P-core set, and always
        /// applies the thousandths display scaling.
        /// </summary>
        public async Task<int> GetCoreVoltageValue(int index, CPUCoreSlider pItem, bool isECore)
        {
            int result = (int)OC_SLIDER_SOURCE_TYPE.UNDEFINED;
            if (_intelOCHelper == null)
            {
                return result;
            }

            var coreValues = await ((_intelOCHelper as HPIntelOCHelperMSR).MSR_GetPCoreVoltage(index, isECore));
            result = BuildSliderFromOCControl(coreValues, pItem, true);
            return result;
        }

        /// <summary>
        /// Only the first element of coreValues is used. The default, min and max values are copied
        /// without scaling, even when isVoltageValue is true.
        /// </summary>
        private int BuildSliderFromOCControl(List<IntelOCControl> coreValues, CPUCoreSlider pItem, bool isVoltageValue = false)
        {
            var result = (int)OC_SLIDER_SOURCE_TYPE.UNDEFINED;

            var iOCControl = coreValues.FirstOrDefault();
            if (isVoltageValue)
            {
                // Displays the value in thousandths, so 1250 shows as 1.25. The previous-value
                // line below divides after the decimal cast, so the stored number matches the
                // displayed text.
                pItem.ControlValue.MenuName = ((decimal)iOCControl.ActiveValue / 1000).ToString();
                pItem.ControlPreviousValue = (double)((decimal)iOCControl.ActiveValue / 1000);
            }
            else
            {
                pItem.ControlValue.MenuName = iOCControl.ActiveValue.ToString();
                pItem.ControlPreviousValue = (double)(decimal)iOCControl.ActiveValue;
            }

            pItem.ControlDefaultValue = (double)(decimal)iOCControl.DefaultValue;
            pItem.ControlSliderMin = (double)(decimal)iOCControl.MinPossibleValue;
            pItem.TextControlSliderMin.MenuName = iOCControl.MinPossibleValue.ToString();
            pItem.ControlSliderMax = (double)(decimal)iOCControl.MaxPossibleValue;
            pItem.TextControlSliderMax.MenuName = iOCControl.MaxPossibleValue.ToString();
            // Replaces the slider's control id with the id of the returned control.
            pItem.ControlID = (CONTROL_ID)(int)iOCControl.Id;

            // Returns DEFAULT_VALUE when the active value equals the default and REGISTRY_VALU
            // otherwise.
            if (iOCControl.DefaultValue == iOCControl.ActiveValue)
            {
                result = (int)OC_SLIDER_SOURCE_TYPE.DEFAULT_VALUE;
            }
            else
            {
                result = (int)OC_SLIDER_SOURCE_TYPE.REGISTRY_VALU;
            }

            return result;
        }

        public Task<bool> SetTuningControlValueToMSR(ObservableCollection<CPUCoreSlider> pCoreRatioItems, ObservableCollection<CPUCoreSlider> eCoreRatioItems, ObservableCollection<CPUCoreSlider> pCoreVoltageItems, ObservableCollection<CPUCoreSlider> eCoreVoltageItems)
        {
            // The whole write sequence runs on the thread pool, and each step awaits the previous
            // one. The task yields false only when there is no helper.
            return Task.Run(async () =>
            {
                if (_intelOCHelper == null)
                {
                    return false;
                }
                #region P Ratio
                var pRatioValue = GetSetUpDictionary(pCoreRatioItems);
                await ((_intelOCHelper as HPIntelOCHelperMSR).MSR_SetOCControlPRatioValue(pRatioValue));
                #endregion

                #region E Ratio
                var eRatioValue = GetSetUpDictionary(eCoreRatioItems);
                await ((_intelOCHelper as HPIntelOCHelperMSR).MSR_SetOCControlERatioValue(eRatioValue));
                #endregion

                #region Bios voltage
                
                // This reads the minimum text of the first P-core voltage item. The BIOS voltage
                // is written, with 0, only when that text parses as exactly 0. An empty collection
                // makes FirstOrDefault return null, which throws here.
                if(int.TryParse(pCoreVoltageItems.FirstOrDefault().TextControlSliderMin.MenuName, out int value) && value == 0)
                {
                    await ((_intelOCHelper as HPIntelOCHelperMSR).MSR_SETBIOSVoltage(value));
                }
                #endregion
                #region P Voltage
                // Voltage texts are multiplied by 1000, which reverses the display division; for
                // example, "1.25" becomes 1250.
                var pCoreVoltageValue = GetSetUpDictionary(pCoreVoltageItems, true);
                // Passes false for the P-core set here; the E-core call below passes true.
                await ((_intelOCHelper as HPIntelOCHelperMSR).MSR_SetOCControlVoltageValue(pCoreVoltageValue, false));
                #endregion

                #region E Voltage
                var eCoreVoltageValue = GetSetUpDictionary(eCoreVoltageItems, true);
                await ((_intelOCHelper as HPIntelOCHelperMSR).MSR_SetOCControlVoltageValue(eCoreVoltageValue, true));
                #endregion

                return true;
            });
        }

        /// <summary>
        /// Items whose text does not parse as a decimal are skipped. Two items with the same
        /// ControlID make Add throw ArgumentException.
        /// </summary>
        private Dictionary<CONTROL_ID, decimal> GetSetUpDictionary(ObservableCollection<CPUCoreSlider> sliderItem, bool isVoltage = false)
        {
            Dictionary<CONTROL_ID, decimal> result = new Dictionary<CONTROL_ID, decimal>();
            foreach (var cpuItem in sliderItem)
            {
                if (decimal.TryParse(cpuItem.ControlValue.MenuName, out decimal res))
                {
                    if (isVoltage)
                    {
                        res = res * 1000;
                    }
                    result.Add(cpuItem.ControlID, res);
                }
            }
            return result;
        }

        /// <summary>
        /// Sums the frequency, temperature and voltage of each logical processor, then divides each
        /// sum by the processor count. With no helper it returns a default struct.
        /// </summary>
        public TestConfigStruct GetMSRAvgInfo()
        {
            TestConfigStruct avgInfo = new TestConfigStruct();
            if (_intelOCHelper == null)
            {
                return avgInfo;
            }

            for (int i = 0; i < System.Environment.ProcessorCount; i++)
            {
                Task<TestConfigStruct> resultInfo = Task.Run(async () => await ((_intelOCHelper as HPIntelOCHelperMSR).MSR_GetCoreStatus(i)));
                // Waiting before the loop advances matters, because the lambda captures the shared
                // loop variable i. Without the wait, a task could read a later index.
                resultInfo.Wait();
                avgInfo.FrequencyValue += resultInfo.Result.FrequencyValue;
                avgInfo.TempratureValue += resultInfo.Result.TempratureValue;
                avgInfo.VoltageValue += resultInfo.Result.VoltageValue;
            }

            avgInfo.FrequencyValue /= System.Environment.ProcessorCount;
            avgInfo.TempratureValue /= System.Environment.ProcessorCount;
            avgInfo.VoltageValue /= System.Environment.ProcessorCount;

            return avgInfo;
        }
    }
}

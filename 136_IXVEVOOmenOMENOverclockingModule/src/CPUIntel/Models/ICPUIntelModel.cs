/*
 * Declares the Intel CPU operations the overclocking module uses: checking platform support,
 * reading ratio and voltage values into CPUCoreSlider items, writing the pCore and eCore ratio and
 * voltage collections to MSRs in one call, starting, stopping and polling a benchmark, and reading
 * core counts and averaged MSR data.
 */
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.OMENOverclockingModule.CPUIntel.Models
{
    public interface ICPUIntelModel
    {
        Core.Common.IntelSDK.Models.XTUPlatformSupport GetIntelOCSupport();
        BenchmarkResult GetBenchMarkResult();
        Task<int> GetCoreValues(CPUCoreSlider pItem);
        Task<int> GetCoreVoltageValue(int index, CPUCoreSlider pItem, bool ishybrid);

        decimal PollingBenchMarkProgress();
        void StartRunBenchMark();
        void StopRunBenchMark();
        Task<bool> SetTuningControlValueToMSR(ObservableCollection<CPUCoreSlider> pCoreRatioItems, ObservableCollection<CPUCoreSlider> eCoreRatioItems, ObservableCollection<CPUCoreSlider> pCoreVoltageItems, ObservableCollection<CPUCoreSlider> eCoreVoltageItems);
        TestConfigStruct GetMSRAvgInfo();
        uint GetPCoreCount();
        uint GetECoreCount();
    }
}

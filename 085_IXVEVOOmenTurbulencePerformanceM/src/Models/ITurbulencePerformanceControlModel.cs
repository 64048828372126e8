/*
 * Contract for reading the monitor's performance settings as one PerformanceData, writing one
 * back, and restoring the defaults.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Threading.Tasks;

namespace IXVEVO.Omen.TurbulencePerformanceModule.Models
{
    public interface ITurbulencePerformanceControlModel: IAccessoryMonitorBaseModel
    {
        Task<PerformanceData> GetCurrentData();
        Task SetPerformanceData(PerformanceData data);
        void ResetToDefault();
    }
}

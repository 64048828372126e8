using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.JawaDisplayModule.Models
{
    /// <summary>
    /// Display settings of the monitor as the view model reads and writes them; the module
    /// registers JawaDisplayControlModel as its one shared instance.
    /// </summary>
    public interface IJawaDisplayControlModel
    {
        Task SetFPSCounterStatus(OnOffSwitch status);
        Task SetFPSCounterLocation(FPSCounterLocation location);
        Task SetCrosshairStatus(OnOffSwitch status);
        Task SetResponseTime(ResponseTime responseTime);
        Task SetDisplayConfiguration(DisplayDataInfo dataInfo);
        void SaveDisplayInfo(DisplayDataInfo dataInfo);
        Task ResetMonitorConfiguration();
        Task<DisplayDataInfo> GetDisplayConfiguration();
        Task SetCrosshairColor(Color color);
        Task SetCrosshairStyle(CrosshairStyle style);
        Task SetCrosshairPosition(int X, int Y, OnOffSwitch status);
    }
}

using IXVEVO.Omen.Features.Services.Homepage.Module.Models;
using Prism.Events;
using static IXVEVO.Omen.Core.Common.OmenHsaConsts;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.ViewModels
{
    /// <summary>
    /// The discrete-GPU panel of the vitals widget.
    /// </summary>
    public class GpuWidgetViewModel : TemperatureAndUsageViewModel
    {
        public GpuWidgetViewModel(IEventAggregator eventAggregator, IHomeControlModel homeControlModel)
            : base(eventAggregator, homeControlModel, SystemType.GPU)
        {
        }
    }
}

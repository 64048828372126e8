/*
 * Answers one question for the power option view model: whether the graphics switcher is in
 * discrete mode. It reads a shared static flag on PerformanceControlHelper and sits behind an
 * interface that the module registers in the container.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.PowerOptionModule.Models
{
    public interface IPowerOptionControlModel
    {
        bool IsGraphicsSwitcherDiscreteMode();
    }

    public class PowerOptionControlModel : IPowerOptionControlModel
    {
        private OmenHsaClient _omenHsaClient;

        public PowerOptionControlModel()
        {
            _omenHsaClient = new OmenHsaClient();
        }

        public bool IsGraphicsSwitcherDiscreteMode()
        {
            return PerformanceControlHelper.IsGraphicsSwitcherDiscreteMode;
        }
    }
}

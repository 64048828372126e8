/*
 * The view model for the AMD CPU sub-view, whose initialization override loads nothing and always
 * reports false.
 */
using IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels;

namespace IXVEVO.Omen.OMENOverclockingModule.CPUAMD.VeiwModels
{
    public class CPUAMDMainControlViewModel : BaseSubViewModel
    {
        public override bool InitializeSubViewData()
        {
            return false;
        }
    }
}

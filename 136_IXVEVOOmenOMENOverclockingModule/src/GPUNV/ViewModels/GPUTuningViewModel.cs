using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.OMENOverclockingModule.GPUNV.ViewModels
{
    /// <summary>
    /// GPU tuning view Model.
    /// </summary>
    public class GPUTuningViewModel : BindableBase
    {
        /// <summary>
        /// Initialize View Model.
        /// </summary>
        /// <returns></returns>
        public bool InitializeVM()
        {
            // Always reports success; there is nothing to set up yet.
            LoggingExtensions.LogInfo(this, $"[OMEN OC] GPUTuningViewModel InitializeVM true");
            return true;
        }
    }
}

/*
 * Checks whether the AMD CPU path can be used and, only then, resets the stored curve optimizer
 * flag and subscribes to power events.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Background.OverclockingAMDBg.Models;

namespace IXVEVO.Omen.Background.OverclockingAMDBg
{
    public class Entry : BaseEntry
    {
        #region Override methods
        public override bool Initial()
        {
            this.LogInfo("OverclockingAMDBg enter Initial()");
            var result = OverclockingAMDBgModel.Instance.InitializeAMDSDK();
            this.LogInfo($"{OverclockingAMDBgConstants.AMDBGLOGPREFIX} Init AMD [{result}]");
            if (result)
            {
                OverclockingAMDBgModel.Instance.InitCurveOptimizerStatus();
                OverclockingAMDBgModel.Instance.InitPowerEventHandler();
            }
            // Returns true even when the AMD check fails; in that case no power events are
            // registered.
            return true;
        }
        #endregion // Override methods
    }
}

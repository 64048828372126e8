using IXVEVO.Omen.Background.CalvaVel.CPUIntel;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.Background.CalvaVel
{
    /// <summary>
    /// Module entry point for CalvaVel; it only starts the Intel overclocking background model.
    /// </summary>
    public class Entry : BaseEntry
    {

        /// <summary>
        /// Returns true even when the Intel model declines to start, so module loading never fails
        /// on non-Intel or non-overclockable machines.
        /// </summary>
        public override bool Initial()
        {
            OMENEventSource.Log.Info($"CalvaVel Initial TRUE");
            CPUIntelBackgroundModel.Instance.Initial(); 
            return true;
        }
    }
}

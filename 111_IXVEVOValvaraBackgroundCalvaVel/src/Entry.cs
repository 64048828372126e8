using IXVEVO.Valvara.Background.CalvaVel.CPUIntel;
using IXVEVO.Valvara.Core.Background.Basic;
using IXVEVO.Valvara.Core.Background.FunctionList;
using IXVEVO.Valvara.Core.Common.Utilities;
using IXVEVO.Valvara.Core.Common.Utilities.VALVARAEventExtention;
using IXVEVO.Valvara.Core.Model.Device.Models;

namespace IXVEVO.Valvara.Background.CalvaVel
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
            VALVARAEventSource.Log.Info($"CalvaVel Initial TRUE");
            CPUIntelBackgroundModel.Instance.Initial(); 
            return true;
        }
    }
}

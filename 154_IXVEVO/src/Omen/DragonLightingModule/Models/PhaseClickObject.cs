using IXVEVO.Omen.Core.UI.Common.Models;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    /// <summary>
    /// Payload passed with a click on a phase button. The index identifies which phase the action
    /// targets.
    /// </summary>
    public struct PhaseClickObject
    {
        /// <summary>
        /// phase button action
        /// </summary>
        public PhaseButtonAction Action;

        /// <summary>
        /// phase button index
        /// </summary>
        public int Index ;
    }
}

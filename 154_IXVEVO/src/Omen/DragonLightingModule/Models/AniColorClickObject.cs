/*
 * Pairs a phase-button action with the index of the item the action applies to.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    public struct AniColorClickObject
    {
        public ChassisLightingConsts.PhaseButtonAction Action;
        public int Index;
    }
}

/*
 * Mutable value type holding a teaching tip's control, action kind and index; it is copied on
 * assignment.
 */
using IXVEVO.Omen.OmenBroadcastModule.Enums;

namespace IXVEVO.Omen.OmenBroadcastModule.Structs
{
    public struct TeachingTipData
    {
        public Enums.OmenBroadcastControl omenBroadcastControl;
        public TeachingTipActionType teachingTipType;
        public int index;
    }
}

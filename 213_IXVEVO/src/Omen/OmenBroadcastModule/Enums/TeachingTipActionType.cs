/*
 * Two action kinds stored in TeachingTipData's teachingTipType field.
 */
namespace IXVEVO.Omen.OmenBroadcastModule.Enums
{
    public enum TeachingTipActionType
    {
        PreviousNext,
        SkipDone
    }
}

/*
 * Two-value button kind with members Close and Open.
 */
namespace IXVEVO.Omen.OmenBroadcastModule.Enums
{
        public enum TeachingTipButtonType
        {
            Close,
            Open
        }   
}

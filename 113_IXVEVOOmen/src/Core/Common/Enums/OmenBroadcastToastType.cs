/*
 * Names the occasions for a broadcast toast: first launch, a selection, general personalization,
 * and an audio switch.
 */
namespace IXVEVO.Omen.Core.Common.Enums
{
    public enum OmenBroadcastToastType
    {
        FirstLaunch,
        Selected,
        GeneralPersonalization,
        AudioSwitch,
    }
}

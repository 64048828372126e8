/*
 * Lists the broadcast audio choices: the 16K variant, the 48K variant, or both.
 */
namespace IXVEVO.Omen.Core.Common.Enums
{
    public enum OmenBroadcastAudioType
    {
        Audio_16K,
        Audio_48K,
        Both
    }
}

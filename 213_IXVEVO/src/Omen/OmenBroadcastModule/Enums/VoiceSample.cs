/*
 * Five voice sample kinds, numbered 0 to 4 by declaration order.
 */
namespace IXVEVO.Omen.OmenBroadcastModule.Enums
{
    public enum VoiceSample
    {
        Air_conditioning,
        Echo,
        Fan_Echo,
        Typing,
        Typing_Echo
    }
}

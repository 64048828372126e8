/*
 * Speaker lighting positions numbered 0 to 4, so the default zero value is CENTER.
 */
namespace IXVEVO.Omen.Background.DojoLightingBg.Enums
{
    public enum SpeakerLightPosition
    {
        CENTER = 0,
        BOTTOM_TO_TOP = 1,
        CENTER_WITH_KEYBOARD = 2,
        BOTTOM_TO_TOP_WITH_KEYBOARD = 3,
        COLOR_CYCLING = 4
    }
}

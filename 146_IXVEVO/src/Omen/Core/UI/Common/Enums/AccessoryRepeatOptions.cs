/*
 * Repeat modes numbered 0 to 4, with None last at 4 rather than 0.
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    public enum AccessoryRepeatOptions
    {
        NoRepeat = 0,
        RepeatXtime,
        Toggle,
        WhilePressed,
        None
    }
}

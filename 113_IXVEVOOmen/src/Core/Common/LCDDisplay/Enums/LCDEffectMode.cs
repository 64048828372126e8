/*
 * Content kinds the LCD shows. The order differs from LCDDisplayCommand, so numeric values don't
 * match across the two.
 */
namespace IXVEVO.Omen.Core.Common.LCDDisplay.Enums
{
    public enum LCDEffectMode
    {
        Image,
        System,
        GIF,
        Video,
        Clock
    }
}

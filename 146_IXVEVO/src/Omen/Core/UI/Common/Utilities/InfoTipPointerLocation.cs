/*
 * Four sides where an info tip points, plus None.
 */
namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public enum InfoTipPointerLocation
    {
        Top,
        Bottom,
        Left,
        Right,
        None
    }
}

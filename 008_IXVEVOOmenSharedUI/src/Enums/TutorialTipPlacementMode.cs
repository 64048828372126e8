/*
 * Positions a tutorial tip can take relative to its target.
 */
namespace IXVEVO.Omen.Shared.UI.Enums
{
    public enum TutorialTipPlacementMode
    {
        Left,
        Right,
        Bottom,
        Top,
        LeftBottom,
    }
}

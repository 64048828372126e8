/*
 * Four corner positions, from TopLeft at 0 to BottomRight at 3.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum PIPPosition
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}

/*
 * Position, size and content type of an announcement dialog. Every member has an explicit value
 * starting at 1, so a default of 0 matches no member of these enumerations.
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    public enum AnnouncementDialogPosition
    {
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        LeftTop = 4,
        LeftMiddle = 5,
        LeftBottom = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9,
        RightTop = 10,
        RightMiddle = 11,
        RightBottom = 12
    }

    public enum AnnouncementDialogSize
    {
        Larger = 1,
        Normal = 2,
        Smaller = 3
    }

    public enum AnnouncementDialogType
    {
        Text = 1,
        Image = 2,
        Animation = 3,
        Video = 4
    }
}

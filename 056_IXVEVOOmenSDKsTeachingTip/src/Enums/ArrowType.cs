namespace IXVEVO.Omen.SDKs.TeachingTip.Enums
{
    /// <summary>
    /// None keeps the previous arrow style. Each other value selects the Arrow…Style resource of
    /// the same name.
    /// </summary>
    public enum ArrowType
    {
        None = 0, // 無箭頭

        TopLeft = 1, // 上
        TopCenter = 2, // 上
        TopRight = 3, // 上

        BottomLeft = 4, // 下
        BottomCenter = 5, // 下
        BottomRight = 6, // 下

        LeftTop = 7, // 左
        LeftCenter = 8, // 左
        LeftBottom = 9, // 左

        RightTop = 10, // 右
        RightCenter = 11, // 右
        RightBottom = 12, // 右
    }
}

/*
 * Animation run directions; the helpers encode LEFT as 0x04, RIGHT as 0x08.
 */
namespace IXVEVO.Omen.Background.DojoLightingBg.Enums
{
    /// <summary>
    /// 动画效果方向
    /// </summary>
    public enum AnimationDirection
    {
        LEFT = 0,
        RIGHT = 1
    }
}

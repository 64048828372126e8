namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    /// <summary>
    /// The pages that run their own tutorial; NONE when the page shown has none.
    /// </summary>
    public enum CommonTutorialEnum
    {
        NONE,
        HOMEPAGE,
        MyGames,
        Optimization,
        RebrandingRewards,
        KeyboardRemapping
    }
}

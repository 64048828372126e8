/*
 * Animation themes numbered from 1, so zero matches no named theme.
 */
namespace IXVEVO.Omen.Background.DojoLightingBg.Enums
{
    public enum AnimationTheme
    {
        GALAXY = 1,

        VOLCANO = 2,

        JUNGLE = 3,

        OCEAN = 4,

        CUSTOM = 5
    }
}

namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    /// <summary>
    /// Defines all Common Animation theme options.
    /// </summary>
    public enum CommonAnimationTheme
    {
        /// <summary>
        /// Custom is 5, and Arcane comes after it at 6.
        /// </summary>
        Galaxy,
        Volcano,
        Jungle,
        Ocean,
        Unicorn,
        Custom,
        Arcane,
        // Two-colour theme of 099 SnowballLightingBg; value follows on.
        Joker = 7,
        ARCANE = Arcane,
        CUSTOM = Custom,
        GALAXY = Galaxy,
        JUNGLE = Jungle,
        OCEAN = Ocean,
        UNICORN = Unicorn,
        VOLCANO = Volcano,
        Rainbow = Galaxy,
        None = -1,
        // Kingston Fury / ADATA memory-lighting names (163 MemoryLightingBg). NoThemeColor is the
        // Galaxy colour cycle (ColorCycleGalaxyColors); ADATA's table themes run up to Green,
        // which must stay below Custom.
        NoThemeColor = Galaxy,
        Green = Jungle,
        CoolBlues = 7,
        AirOfFury = 8,
        BlueRose = 9,
        Static = 10,
    };
}

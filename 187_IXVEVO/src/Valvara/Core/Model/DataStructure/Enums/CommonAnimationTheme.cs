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
        // Themes 200 ArticunoLightingModule names that no other file holds; values follow on.
        CyberRed, // value not given by any file; check on hardware
        RedWhite, // value not given by any file; check on hardware
        Widget, // value not given by any file; check on hardware
        Lattice, // value not given by any file; check on hardware
        Stripe, // value not given by any file; check on hardware
        Bokeh, // value not given by any file; check on hardware
        Frame, // value not given by any file; check on hardware
        DEFAULT, // value not given by any file; check on hardware
        STRONG, // value not given by any file; check on hardware
        PALE, // value not given by any file; check on hardware
        VIVID, // value not given by any file; check on hardware
        COSMIC, // value not given by any file; check on hardware
        FIRE, // value not given by any file; check on hardware
        PASTEL, // value not given by any file; check on hardware
        RAINBOW, // value not given by any file; check on hardware
        ICE, // value not given by any file; check on hardware
        ArgbOriginal, // value not given by any file; check on hardware
        Aurora, // value not given by any file; check on hardware
        CandyPop, // value not given by any file; check on hardware
        Afterglow, // value not given by any file; check on hardware
        GalacticDark, // value not given by any file; check on hardware
        MeltedMetal, // value not given by any file; check on hardware
        Breathing, // value not given by any file; check on hardware
        ColorCycle, // value not given by any file; check on hardware
        SystemVitals, // value not given by any file; check on hardware
    };
}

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
        ARCANE = Arcane,
        CUSTOM = Custom,
        GALAXY = Galaxy,
        JUNGLE = Jungle,
        OCEAN = Ocean,
        UNICORN = Unicorn,
        VOLCANO = Volcano,
        Rainbow = Galaxy,
        None = -1,
    };
}

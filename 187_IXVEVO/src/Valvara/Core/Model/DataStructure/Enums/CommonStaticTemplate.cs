namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    public enum CommonStaticTemplate
    {
        /// <summary>
        /// None is -1, ALL is 0, and M1M5 is 5.
        /// </summary>
        None = -1,
        ALL = 0,
        WASD,
        FPS,
        MOBA,
        MMO,
        M1M5,
        // Template the V3 keyboard lighting screens (152) treat as the fixed one.
        Custom1 = 6
    }
}

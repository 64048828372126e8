namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    /// <summary>
    /// Defines the lighting type of the backlight or support product(Chassis, Keyboard, etc.)
    /// </summary>
    public enum LightingType
    {
        /// <summary>
        /// ChassisV2 is 6 and MemoryV2 is 7. They come after the original types instead of next to
        /// them, so the older values keep their numbers.
        /// </summary>
        None = 0,
        Chassis,
        CustomRGB,
        CustomARGB,
        Memory,
        ARGB_Gen2,
        ChassisV2,
        MemoryV2,
        ARGB = CustomARGB,
        Chassis_V2 = ChassisV2,
        Memory_V2 = MemoryV2,
        RGB = 8,
    };
}

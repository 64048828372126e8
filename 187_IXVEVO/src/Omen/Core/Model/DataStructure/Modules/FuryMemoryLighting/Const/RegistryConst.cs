namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Const
{
    /// <summary>
    /// Fury Memory Lighting Registry Constants
    /// </summary>
    public class RegistryConst
    {
        /// <summary>
        /// Module Name
        /// </summary>
        public const string ModuleName = "MemoryLighting";

        /// <summary>
        /// LightingMode key
        /// </summary>
        public const string ModeName = "Mode";

        /// <summary>
        /// StaticColor key
        /// </summary>
        public const string StaticColor = "StaticColor";

        /// <summary>
        /// Fury Memory Flags BLE for Animation - Effect
        /// </summary>
        public const string Effect = "Effect";

        /// <summary>
        /// Fury Memory Flags BLE for Animation - AniEffect
        /// </summary>
        public const string AniEffect = "AniEffect";

        /// <summary>
        /// Brightness key
        /// </summary>
        public const string Brightness = "Brightness";
    }
}

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Const
{
    /// <summary>
    /// Dojo Lighting Registry Constants
    /// </summary>
    public class RegistryConst
    {
        /// <summary>
        /// Module Name
        /// </summary>
        public const string ModuleName = "DojoLighting";

		/// <summary>
		/// Module name of Snowball for clean up usage only in order to prevent hardcoded strings
		/// </summary>
		public const string SnowballModuleName = "SnowballLighting";

		// Data Key is store in lightingzone_data, we should not changed it.
		/// <summary>
		/// LightingMode key
		/// </summary>
		public const string ModeName = "Mode";

        /// <summary>
        /// StaticColor key
        /// </summary>
        public const string StaticColor = "StaticColor";

        /// <summary>
        /// Animation index key
        /// </summary>
        public const string Effect = "Effect";

        /// <summary>
        /// Brightness key
        /// </summary>
        public const string Brightness = "Brightness";

        /// <summary>
        /// Animation Theme key
        /// </summary>
        public const string SchemeTheme = "SchemeTheme";

        /// <summary>
        /// Animaiton Theme key
        /// </summary>
        public const string Theme = "Theme";

        /// <summary>
        /// Audio Pulse mode key
        /// </summary>
        public const string AudioPulseMode = "AudioPulseMode";

        /// <summary>
        /// System Vitals mode key
        /// </summary>
        public const string SystemVitalsMode = "SystemVitalsMode";

        /// <summary>
        /// System Vitals preset mode key
        /// </summary>
        public const string SystemVitalsPresetMode = "SystemVitalsPresetMode";

        /// <summary>
        /// Custom color theme key
        /// </summary>
        public const string CustomColors = "CustomColors";

        /// <summary>
        /// Lighting speed key
        /// </summary>
        public const string Speed = "Speed";

        /// <summary>
        /// Lighting direction key
        /// </summary>
        public const string Direction = "Direction";

		/// <summary>
		/// Lighting data key
		/// </summary>
		public const string LightingData = "LightingData";
    }
}

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums
{
    /// <summary>
    /// Lighting modes used by GetLightingMode/SetLightingMode command.
    /// </summary>
    public enum ArgbGen2ChassisLightingMode
    {
        /// <summary>
        /// Numbered 0–10 in order. The order differs from AnimationEffect in the same namespace, so
        /// the two cannot be cast to each other.
        /// </summary>
        VALVARA,
        COLOR_CYCLE,
        BREATHING,
        BLINKING,
        MUSIC,
        SPIRAL,
        WAVE,
        SYSTEM_VITALS,
        STATIC,
        CUSTOM,
        OFF,
    }
}

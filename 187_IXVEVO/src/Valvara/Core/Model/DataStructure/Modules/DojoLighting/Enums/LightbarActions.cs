namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.DojoLighting.Enums
{
    /// <summary>
    /// Defines bar actions of lightbar .
    /// </summary>
    public enum LightBarActions
    {
        /// <summary>
        /// None is 0.
        /// </summary>
        None,
        SetLighting,
        AudioData,
        ApplyToAll,
        ResetToDefault,
        // 102 DojoLightingBg re-applies the stored lighting on this one.
        LIGHTING_RESET
    }
}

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
        // Modes 200 ArticunoLightingModule names that no other file or SDK of the tree holds; values follow on.
        Radar, // value not given by any file; check on hardware
        Sparks, // value not given by any file; check on hardware
        Radiate, // value not given by any file; check on hardware
        SystemVitalsImpact, // value not given by any file; check on hardware
        AudioRipple, // value not given by any file; check on hardware
        MonoLight, // value not given by any file; check on hardware
        Multi, // value not given by any file; check on hardware
        RandomLight, // value not given by any file; check on hardware
        Meteor, // value not given by any file; check on hardware
        DuoLight, // value not given by any file; check on hardware
        StreamingLight, // value not given by any file; check on hardware
        Aurora, // value not given by any file; check on hardware
        Gust, // value not given by any file; check on hardware
        Firecracker, // value not given by any file; check on hardware
        AirWheel, // value not given by any file; check on hardware
        Trove, // value not given by any file; check on hardware
        DirectMode, // value not given by any file; check on hardware
        Ignore, // value not given by any file; check on hardware
        // Mode of 115 DaisyChainLightingBg (sent to the fan as lighting mode 31); value follows on.
        IdleMode, // value not given by any file; check on hardware
    }
}

namespace IXVEVO.Omen.Background.MegaDriveBg
{
    /// <summary>
    /// DDC/CI VCP code of the MegaDrive lighting and the all-white value of each lighting mode,
    /// which ResetLighting writes after the light studio closes. ResetLighting writes only a value
    /// above 0, so while a value is 0 nothing is sent for that mode.
    /// </summary>
    public static class DisplayDDCVCP
    {
        public enum Command : uint
        {
            LIGHTING_COMMAND = 0, // value not given by any file; check on hardware
        }

        public enum LightingValue : uint
        {
            SOLID_ALL_WHILE = 0, // value not given by any file; check on hardware
            WAVES_ALL_WHITE = 0, // value not given by any file; check on hardware
            TRIGGER_ALL_WHITE = 0, // value not given by any file; check on hardware
            BREATHE_ALL_WHITE = 0, // value not given by any file; check on hardware
        }
    }
}

namespace IXVEVO.Omen.TyphonLightingModule.Enums
{
    /// <summary>
    /// V2 Mode
    /// </summary>
    public enum LightingModeV2
    {
        /// <summary>
        /// Values run in order from 0: StaticColor, Animation, Off.
        /// </summary>
        StaticColor = 0,    
        Animation,
        Off
    }
}

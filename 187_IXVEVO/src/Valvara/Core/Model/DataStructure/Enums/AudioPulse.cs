namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    /// <summary>
    /// Defines all Audio Pulse options.
    /// </summary>
    public enum AudioPulse
    {
        /// <summary>
        /// None is -1, so Bass is 0 and Treble is 1.
        /// </summary>
        None = -1,
        Bass,
        Treble
        ,
        // Audio-pulse mode 200 ArticunoLightingModule names; value follows on.
        Random // value not given by any file; check on hardware
    };
}

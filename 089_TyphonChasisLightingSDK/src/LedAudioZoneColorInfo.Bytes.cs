namespace TyphonChasisLightingSDK
{
    public partial struct LedAudioZoneColorInfo
    {
        /// <summary>
        /// The 8 bytes in layout order: treble R, G, B, brightness, then bass R, G, B, brightness.
        /// </summary>
        public byte[] GetBytes()
        {
            return new byte[]
            {
                TrebleColorR, TrebleColorG, TrebleColorB, TrebleBrightness,
                BassColorR, BassColorG, BassColorB, BassBrightness
            };
        }
    }
}

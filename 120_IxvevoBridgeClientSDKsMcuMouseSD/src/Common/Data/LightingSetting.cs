namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common
{
    /// <summary>
    /// Lighting effect of one zone with up to five colours.
    /// </summary>
    public class LightingSetting
    {
        public byte Effect;
        public byte ShowMode;
        public byte LedSpeed;
        public byte Brightness;
        public byte ColorNumber;

        public byte R0;
        public byte G0;
        public byte B0;

        public byte R1;
        public byte G1;
        public byte B1;

        public byte R2;
        public byte G2;
        public byte B2;

        public byte R3;
        public byte G3;
        public byte B3;

        public byte R4;
        public byte G4;
        public byte B4;

        /// <summary>
        /// Always 21 bytes.
        /// </summary>
        public byte[] GetBytes()
        {
            return new byte[] {
                this.Effect,
                this.ShowMode,
                this.ColorNumber,
                this.R0, this.G0, this.B0,
                this.R1, this.G1, this.B1,
                this.R2, this.G2, this.B2,
                this.R3, this.G3, this.B3,
                this.R4, this.G4, this.B4,
                this.LedSpeed,
                this.Brightness
            };
        }
    }
}

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure
{
    /// <summary>
    /// One lighting effect as the command helpers put it into a packet. Each helper writes only
    /// the fields its device takes; colour slot 0 is used by the mouse and mouse pad layouts,
    /// slots 1-6 by the general and keyboard layouts.
    /// </summary>
    public class LightingSetting
    {
        public byte EffectTargetIndex;
        public byte AssigningColorIndex;

        public byte Effect;
        public byte ShowMode;
        public byte LedSpeed;
        public byte Brightness;
        public byte ColorNumber;
        public byte Direction;
        public byte RippleSize;
        public byte RaindropFrequency;
        public byte Intensity;
        public byte InnerBrightness;
        public byte OuterBrightness;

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

        public byte R5;
        public byte G5;
        public byte B5;

        public byte R6;
        public byte G6;
        public byte B6;

        /// <summary>
        /// The mouse payload layout: effect, show mode, colour count, colours 0-4, then LED speed
        /// and brightness.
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

/*
 * Holds one lighting-effect request as 23 one-byte fields and serializes it with GetBytes for
 * sending to the keyboard controller. Every enum field is byte-backed, so each field occupies
 * exactly one byte.
 */
using Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Enums.Mcu;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixvevo.Bridge.Client.SDKs.McuKeyboardLightingSDK.Commands
{
    /// <summary>
    /// Offsets run 0 to 22 with no overlaps or gaps, so the in-memory layout matches the order
    /// GetBytes emits.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct LightingEffectSetting
    {
        [FieldOffset(0)]
        public IndexLightingEffect Effect;
        [FieldOffset(1)]
        public AssigningColors AssigningColor;
        [FieldOffset(2)]
        public ShowMode ShowMode;
        [FieldOffset(3)]
        public ColorNumbers ColorNumber;
        /// <summary>
        /// Five RGB triples follow at offsets 4–18: an unsuffixed set, then sets 1 to 4.
        /// LightingEffectProvider.MakeData leaves all of them zero.
        /// </summary>
        [FieldOffset(4)]
        public byte Value_R;
        [FieldOffset(5)]
        public byte Value_G;
        [FieldOffset(6)]
        public byte Value_B;
        [FieldOffset(7)]
        public byte Value_R1;
        [FieldOffset(8)]
        public byte Value_G1;
        [FieldOffset(9)]
        public byte Value_B1;
        [FieldOffset(10)]
        public byte Value_R2;
        [FieldOffset(11)]
        public byte Value_G2;
        [FieldOffset(12)]
        public byte Value_B2;
        [FieldOffset(13)]
        public byte Value_R3;
        [FieldOffset(14)]
        public byte Value_G3;
        [FieldOffset(15)]
        public byte Value_B3;
        [FieldOffset(16)]
        public byte Value_R4;
        [FieldOffset(17)]
        public byte Value_G4;
        [FieldOffset(18)]
        public byte Value_B4;
        [FieldOffset(19)]
        public LedRunSpeed LedRunSpeed;
        [FieldOffset(20)]
        public Intensities Intensity;
        [FieldOffset(21)]
        public Directions Direction;
        [FieldOffset(22)]
        public RaindropFrequencyValue RaindropFrequency;

        /// <summary>
        /// Returns a new 23-byte array in field-offset order. For example, Wave with MULTI_COLOR,
        /// FAST and LEFT_TO_RIGHT gives 06, 00, 01, 00, fifteen zeros, then 02, 00, 03, 00.
        /// </summary>
        public byte[] GetBytes()
        {
            return new byte[]{
                (byte)this.Effect,
                (byte)this.AssigningColor,
                (byte)this.ShowMode,
                (byte)this.ColorNumber,
                this.Value_R,
                this.Value_G,
                this.Value_B,
                this.Value_R1,
                this.Value_G1,
                this.Value_B1,
                this.Value_R2,
                this.Value_G2,
                this.Value_B2,
                this.Value_R3,
                this.Value_G3,
                this.Value_B3,
                this.Value_R4,
                this.Value_G4,
                this.Value_B4,
                (byte)this.LedRunSpeed,
                (byte)this.Intensity,
                (byte)this.Direction,
                (byte)this.RaindropFrequency
            };
        }
    }
}

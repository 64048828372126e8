/*
 * Holds one keyboard lighting effect as 23 bytes, in the order GetBytes fixes. SetLightingEffect
 * sends byte 0 as the command Index and bytes 1 to 22 as the 22-byte payload.
 * KeyboardColorProvider fills ShowMode, ColorNumber and the five color slots.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Data
{
    /// <summary>
    /// The LightingEffectSetting
    /// </summary>
    public class LightingEffectSetting
    {
        /// <summary>
        /// Becomes the Index byte of the frame, not part of the payload.
        /// </summary>
        public byte Effect;                        //byte 0
        public byte AssigningColor;                //byte 1
        public byte ShowMode;                      //byte 2
        /// <summary>
        /// Holds a ColorNumbers value. KeyboardColorProvider ends it one below the number of colors
        /// given, or sets it to 4 for a preset.
        /// </summary>
        public byte ColorNumber;                   //byte 3 
        /// <summary>
        /// Slot 0 is used alone for a single color, together with ShowMode 0. Slots 1 to 4 take
        /// lists of several colors.
        /// </summary>
        public byte R0;                            //byte 4
        public byte G0;                            //byte 5
        public byte B0;                            //byte 6
        public byte R1;                            //byte 7
        public byte G1;                            //byte 8
        public byte B1;                            //byte 9
        public byte R2;                            //byte 10
        public byte G2;                            //byte 11
        public byte B2;                            //byte 12
        public byte R3;                            //byte 13
        public byte G3;                            //byte 14
        public byte B3;                            //byte 15
        public byte R4;                            //byte 16
        public byte G4;                            //byte 17
        public byte B4;                            //byte 18
        public byte LedRunSpeed;                   //byte 19
        public byte Intensity;                     //byte 20
        public byte Direction;                     //byte 21
        public byte RaindropFrequency;             //byte 22
   
        /// <summary>
        /// The array order must match the byte comments above, because the frame is read by
        /// position and SetLightingEffect shifts everything after Effect down by one.
        /// </summary>
        public byte[] GetBytes()
        {
            return new[] { Effect,
                           AssigningColor,
                           ShowMode,
                           ColorNumber,
                           R0,
                           G0,
                           B0,
                           R1,
                           G1,
                           B1,
                           R2,
                           G2,
                           B2,
                           R3,
                           G3,
                           B3,
                           R4,
                           G4,
                           B4,
                           LedRunSpeed,
                           Intensity,
                           Direction,
                           RaindropFrequency
            };
        }
    }
}

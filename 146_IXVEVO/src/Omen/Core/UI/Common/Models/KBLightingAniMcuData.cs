/*
 * Flat record of one keyboard lighting effect and its fixed 23-byte layout. GetBytes packs the
 * fields in one order and GetLightingEffectSetting unpacks the same order, so a round trip
 * restores every packed field. The inner and outer zone color and brightness fields are not in
 * that layout: they are never written out and come back as zero after unpacking.
 */
using System;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public struct KBLightingAniMcuData
    {
        /// <summary>
        /// Stored as int but packed as one byte; in the default unchecked context only the low 8
        /// bits survive, e.g. 260 packs as 4.
        /// </summary>
        public int Effect;
        public KeyboardLightingConsts.AssigningColors Color;
        public Byte InnerZoneColorR;
        public Byte InnerZoneColorG;
        public Byte InnerZoneColorB;
        public Byte InnerZoneBrightness;
        public Byte OuterZoneColorR;
        public Byte OuterZoneColorG;
        public Byte OuterZoneColorB;
        public Byte OuterZoneBrightness;
        public KeyboardLightingConsts.KbThemes Theme;
        public KeyboardLightingConsts.ColorNumbers ColorNumber;
        public Byte SingleColorR;
        public Byte SingleColorG;
        public Byte SingleColorB;
        public Byte MultiColorR1;
        public Byte MultiColorG1;
        public Byte MultiColorB1;
        public Byte MultiColorR2;
        public Byte MultiColorG2;
        public Byte MultiColorB2;
        public Byte MultiColorR3;
        public Byte MultiColorG3;
        public Byte MultiColorB3;
        public Byte MultiColorR4;
        public Byte MultiColorG4;
        public Byte MultiColorB4;
        public KeyboardLightingConsts.LedRunSpeed RunSpeed;
        public KeyboardLightingConsts.Intensities Intensity;
        public KeyboardLightingConsts.Directions Direction;
        public KeyboardLightingConsts.RaindropFrequencyValue Frequency;

        /// <summary>
        /// Byte order: effect, color assignment, theme, color count, single RGB, four multi-color
        /// RGB triples (indices 7 to 18), run speed, intensity, direction, frequency. Enum fields
        /// are cast to their numeric values, e.g. DIRECTION_UP packs as 4 at index 21.
        /// </summary>
        public Byte[] GetBytes()
        {
            return new Byte[]
            {
                (Byte)Effect,
                (Byte)Color,
                (Byte)Theme,
                (Byte)ColorNumber,
                SingleColorR,
                SingleColorG,
                SingleColorB,
                MultiColorR1,
                MultiColorG1,
                MultiColorB1,
                MultiColorR2,
                MultiColorG2,
                MultiColorB2,
                MultiColorR3,
                MultiColorG3,
                MultiColorB3,
                MultiColorR4,
                MultiColorG4,
                MultiColorB4,
                (Byte)RunSpeed,
                (Byte)Intensity,
                (Byte)Direction,
                (Byte)Frequency,
            };
        }


        /// <summary>
        /// Reads indices 0 to 22 in the order GetBytes writes them; a null array throws, an array
        /// shorter than 23 bytes throws IndexOutOfRangeException, and extra bytes are ignored. The
        /// enum casts accept any byte, so an unnamed value such as 9 for Direction is kept as is.
        /// </summary>
        public static KBLightingAniMcuData GetLightingEffectSetting(byte[] effectArray)
        {
            return new KBLightingAniMcuData
            {
                Effect = effectArray[0],
                Color = (KeyboardLightingConsts.AssigningColors)effectArray[1],
                Theme = (KeyboardLightingConsts.KbThemes)effectArray[2],
                ColorNumber = (KeyboardLightingConsts.ColorNumbers)effectArray[3],
                SingleColorR = effectArray[4],
                SingleColorG = effectArray[5],
                SingleColorB = effectArray[6],
                MultiColorR1 = effectArray[7],
                MultiColorG1 = effectArray[8],
                MultiColorB1 = effectArray[9],
                MultiColorR2 = effectArray[10],
                MultiColorG2 = effectArray[11],
                MultiColorB2 = effectArray[12],
                MultiColorR3 = effectArray[13],
                MultiColorG3 = effectArray[14],
                MultiColorB3 = effectArray[15],
                MultiColorR4 = effectArray[16],
                MultiColorG4 = effectArray[17],
                MultiColorB4 = effectArray[18],
                RunSpeed = (KeyboardLightingConsts.LedRunSpeed)effectArray[19],
                Intensity = (KeyboardLightingConsts.Intensities)effectArray[20],
                Direction = (KeyboardLightingConsts.Directions)effectArray[21],
                Frequency = (KeyboardLightingConsts.RaindropFrequencyValue)effectArray[22],
            };
        }

    }
}

using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Model.DataStructure.Structs
{
    /// <summary>
    /// One lighting frame for the graphics card's I2C LED controller: mode, brightness, speed and
    /// colour flag, then enable flag and RGB for each of the four LEDs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Rtxi2CLightingData
    {
        public Byte LedMode;
        public Byte Brightness;
        public Byte Speed;
        public Byte Monochrome;
        public Byte LedEnable0;
        public Byte Red0;
        public Byte Green0;
        public Byte Blue0;
        public Byte LedEnable1;
        public Byte Red1;
        public Byte Green1;
        public Byte Blue1;
        public Byte LedEnable2;
        public Byte Red2;
        public Byte Green2;
        public Byte Blue2;
        public Byte LedEnable3;
        public Byte Red3;
        public Byte Green3;
        public Byte Blue3;
    }
}

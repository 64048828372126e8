/*
 * Holds a picture setting: a mode plus red, green and blue gains and a brightness, all plain ints
 * with no range check. Mode starts at NATIVE (8) and the other values at 0.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
    public class PictureDataInfo
    {
        private int _gainR;
        public int GainR
        {
            get { return _gainR; }
            set { _gainR = value; }
        }

        private int _gainG;
        public int GainG
        {
            get { return _gainG; }
            set { _gainG = value; }
        }

        private int _gainB;
        public int GainB
        {
            get { return _gainB; }
            set { _gainB = value; }
        }

        private int _displayBrightness;
        public int Brightness
        {
            get { return _displayBrightness; }
            set { _displayBrightness = value; }
        }

        private PictureModes _mode = PictureModes.NATIVE;
        public PictureModes Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// Returns PictureDataInfo rather than object, so no cast is needed. All five values are
        /// value types, so the copy shares nothing with the original.
        /// </summary>
        public PictureDataInfo Clone()
        {
            return new PictureDataInfo
            {
                Mode = this.Mode,
                GainR = this.GainR,
                GainG = this.GainG,
                GainB = this.GainB,
                Brightness = this.Brightness
            };
        }
    }
}

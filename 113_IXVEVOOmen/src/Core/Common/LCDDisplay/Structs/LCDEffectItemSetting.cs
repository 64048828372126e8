/*
 * Places one media source on the LCD canvas: a path plus position, size and rotation, each raising
 * a change notification when set to a new value.
 */
using Prism.Mvvm;
using System;

namespace IXVEVO.Omen.Core.Common.LCDDisplay.Structs
{
    [Serializable]
    public class LCDEffectItemSetting : BindableBase
    {
        public string LCDEffectItemSettingId { get; set; } = string.Empty;

        private string _sourcePath = string.Empty;
        public string SourcePath
        {
            get { return _sourcePath; }
            set { SetProperty(ref _sourcePath, value); }
        }

        /// <summary>
        /// A new setting starts as a 240 by 240 box at X 120, Y 120 with angle 0.
        /// </summary>
        private double _x = 120.0;
        private double _y = 120.0;
        private double _width = 240.0;
        private double _height = 240.0;
        private double _angle;

        /// <summary>
        /// These four are plain auto-properties, so changing them raises no change notification.
        /// </summary>
        public bool IsChecked { get; set; } = false;

        public bool IsDefaultSource { get; set; } = false;

        /// <summary>
        /// Stays 0 until a caller records the source's own size.
        /// </summary>
        public double OriginalWidth { get; set; } = 0;

        public double OriginalHeight { get; set; } = 0;

        public double X
        {
            get { return _x; }
            set { SetProperty(ref _x, value); }
        }

        public double Y
        {
            get { return _y; }
            set { SetProperty(ref _y, value); }
        }

        public double Width
        {
            get { return _width; }
            set { SetProperty(ref _width, value); }
        }

        public double Height
        {
            get { return _height; }
            set { SetProperty(ref _height, value); }
        }

        public double Angle
        {
            get { return _angle; }
            set { SetProperty(ref _angle, value); }
        }

        public LCDEffectItemSetting()
        {

        }
        /// <summary>
        /// Sets only the id; the geometry keeps the defaults above.
        /// </summary>
        public LCDEffectItemSetting(string guid) { LCDEffectItemSettingId = guid; }
    }
}

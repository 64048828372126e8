using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Threading;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    /// <summary>
    /// Drives the on-screen preview of one lighting zone: the zone's polygons take the static
    /// colour, or step through the effect's colours once a second, scaled by the brightness.
    /// Stop freezes the preview on the colour it shows.
    /// </summary>
    public class AnimationHelper
    {
        private readonly List<MeiLightingZoneMenuItem> _items;
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private List<Color> _colors = new List<Color> { Colors.Black };
        private double _brightness = 1.0;
        private int _colorIndex;

        public AnimationHelper(MeiLightingZoneMenuItem item) : this(new[] { item })
        {
        }

        public AnimationHelper(ObservableCollection<MeiLightingZoneMenuItem> items) : this((IEnumerable<MeiLightingZoneMenuItem>)items)
        {
        }

        private AnimationHelper(IEnumerable<MeiLightingZoneMenuItem> items)
        {
            _items = items.ToList();
            _timer.Tick += (s, e) => ShowNextColor();
        }

        public void SetBrightness(BrightnessLevel level)
        {
            switch (level)
            {
                case BrightnessLevel.Off:
                    _brightness = 0.0;
                    break;
                case BrightnessLevel.Low:
                case BrightnessLevel.Percent25:
                    _brightness = 0.25;
                    break;
                case BrightnessLevel.Percent50:
                    _brightness = 0.5;
                    break;
                case BrightnessLevel.Medium:
                case BrightnessLevel.Percent75:
                    _brightness = 0.75;
                    break;
                default:
                    _brightness = 1.0;
                    break;
            }
        }

        public void SetStaticLighting(StaticLightingSettings settings)
        {
            _colors = new List<Color> { (Color)ColorConverter.ConvertFromString(settings.ARGB) };
        }

        public void SetAnimationLighting(KBLightingAniEffectInfo effect)
        {
            _colors = effect.ColorArray.Select(brush => brush.Color).ToList();
        }

        public void Start()
        {
            _timer.Stop();
            _colorIndex = -1;
            ShowNextColor();
            if (_colors.Count > 1)
            {
                _timer.Start();
            }
        }

        public void Stop()
        {
            _timer.Stop();
        }

        private void ShowNextColor()
        {
            if (_colors.Count == 0)
            {
                return;
            }
            _colorIndex = (_colorIndex + 1) % _colors.Count;
            Color color = _colors[_colorIndex];
            var brush = new SolidColorBrush(Color.FromArgb(color.A, (byte)(color.R * _brightness), (byte)(color.G * _brightness), (byte)(color.B * _brightness)));
            foreach (var item in _items)
            {
                item.MenuPolygonBrush = brush;
            }
        }
    }
}

/*
 * Lighting menu item for a zone that keeps a shadow color in step with its polygon brush and
 * supplies a fixed white drop shadow and an optional render transform.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class LightingZoneMenuItem : LightingMenuItem
    {
        private SolidColorBrush _menuPolygonBrush;
        private Color _menuDropShadowEffectColor;
        public SolidColorBrush MenuPolygonBrush
        {
            get => _menuPolygonBrush;
            set
            {
                SetProperty(ref _menuPolygonBrush, value);
                // Round-trips the brush through its string form, e.g. "#FF00FF00", to get a Color;
                // a null brush throws here.
                MenuDropShadowEffectColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(MenuPolygonBrush.ToString());

            }
        }
        public Color MenuDropShadowEffectColor
        {
            get => _menuDropShadowEffectColor;
            set => SetProperty(ref _menuDropShadowEffectColor, value);

        }
        public Effect MenuEffect
        {
            // Builds a new effect on every read and does not depend on the brush.
            get
            {
                return new DropShadowEffect()
                {
                    Color = (Color)ColorConverter.ConvertFromString("White"),
                    BlurRadius = 50,
                    Direction = 90,
                    Opacity = 1,
                    ShadowDepth = 1,
                };
            }
        }
        public Transform MenuRenderTransform { get; set; }
    }
}

/*
 * A lighting zone menu item that adds a bindable polygon outline, made of its points and a stroke
 * thickness, plus an animation.
 */
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class MeiLightingZoneMenuItem : LightingZoneMenuItem
    {
        private PointCollection _menuPointCollection;
        private double _menuStrokeThickness;
        /// <summary>
        /// A public field, not a property, so assigning it raises no change notification.
        /// </summary>
        public AnimationTimeline Animation;

        public virtual PointCollection MenuPointCollection
        {
            get { return _menuPointCollection; }
            set { SetProperty(ref _menuPointCollection, value); }
        }

        public virtual double MenuStrokeThickness
        {
            get { return _menuStrokeThickness; }
            set { SetProperty(ref _menuStrokeThickness, value); }
        }
    }
}

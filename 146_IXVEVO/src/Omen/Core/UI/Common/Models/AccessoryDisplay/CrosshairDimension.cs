using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay
{
    //define crosshair size and the corresponding start and end point for drawing line
    public class CrosshairDimension
    {
        /// <summary>
        /// Plain fields with no change notification, so a bound view will not see later edits.
        /// </summary>
        private Point _resolution;
        private Point _startPoint;
        private Point _endPoint;

        public Point Resolution
        {
            get => _resolution;
            set => _resolution = value;
        }
        public Point StartPoint
        {
            get => _startPoint;
            set => _startPoint = value;
        }
        public Point EndPoint
        {
            get => _endPoint;
            set => _endPoint = value;
        }
    }
}

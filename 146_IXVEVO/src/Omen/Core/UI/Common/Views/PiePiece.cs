using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// One slice of a pie or doughnut chart: the ring between InnerRadius and Radius around
    /// (CenterX, CenterY), starting at RotationAngle degrees (clockwise from the top) and spanning
    /// WedgeAngle degrees.
    /// </summary>
    public class PiePiece : Shape
    {
        public static readonly DependencyProperty RadiusProperty = Register(nameof(Radius));
        public static readonly DependencyProperty InnerRadiusProperty = Register(nameof(InnerRadius));
        public static readonly DependencyProperty CenterXProperty = Register(nameof(CenterX));
        public static readonly DependencyProperty CenterYProperty = Register(nameof(CenterY));
        public static readonly DependencyProperty WedgeAngleProperty = Register(nameof(WedgeAngle));
        public static readonly DependencyProperty RotationAngleProperty = Register(nameof(RotationAngle));

        private static DependencyProperty Register(string name)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(PiePiece),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        }

        public double Radius { get => (double)GetValue(RadiusProperty); set => SetValue(RadiusProperty, value); }
        public double InnerRadius { get => (double)GetValue(InnerRadiusProperty); set => SetValue(InnerRadiusProperty, value); }
        public double CenterX { get => (double)GetValue(CenterXProperty); set => SetValue(CenterXProperty, value); }
        public double CenterY { get => (double)GetValue(CenterYProperty); set => SetValue(CenterYProperty, value); }
        public double WedgeAngle { get => (double)GetValue(WedgeAngleProperty); set => SetValue(WedgeAngleProperty, value); }
        public double RotationAngle { get => (double)GetValue(RotationAngleProperty); set => SetValue(RotationAngleProperty, value); }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    bool isLargeArc = WedgeAngle > 180.0;
                    double endAngle = RotationAngle + WedgeAngle;
                    context.BeginFigure(PointAt(RotationAngle, InnerRadius), true, true);
                    context.LineTo(PointAt(RotationAngle, Radius), true, true);
                    context.ArcTo(PointAt(endAngle, Radius), new Size(Radius, Radius), 0, isLargeArc, SweepDirection.Clockwise, true, true);
                    context.LineTo(PointAt(endAngle, InnerRadius), true, true);
                    context.ArcTo(PointAt(RotationAngle, InnerRadius), new Size(InnerRadius, InnerRadius), 0, isLargeArc, SweepDirection.Counterclockwise, true, true);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        private Point PointAt(double angle, double radius)
        {
            double radians = angle * Math.PI / 180.0;
            return new Point(CenterX + radius * Math.Sin(radians), CenterY - radius * Math.Cos(radians));
        }
    }
}

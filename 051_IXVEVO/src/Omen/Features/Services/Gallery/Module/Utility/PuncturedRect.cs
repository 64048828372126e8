using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Utility
{
    /// <summary>
    /// A shape covering RectExterior with the hole RectInterior; the interior is kept inside the exterior.
    /// </summary>
    public class PuncturedRect : Shape
    {
        public static readonly DependencyProperty RectInteriorProperty =
            DependencyProperty.Register("RectInterior", typeof(Rect), typeof(PuncturedRect),
                new FrameworkPropertyMetadata(new Rect(0, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsRender, null, CoerceRectInterior));

        public static readonly DependencyProperty RectExteriorProperty =
            DependencyProperty.Register("RectExterior", typeof(Rect), typeof(PuncturedRect),
                new FrameworkPropertyMetadata(new Rect(0, 0, double.MaxValue, double.MaxValue),
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender,
                    OnRectExteriorChanged));

        public Rect RectInterior
        {
            get { return (Rect)GetValue(RectInteriorProperty); }
            set { SetValue(RectInteriorProperty, value); }
        }

        public Rect RectExterior
        {
            get { return (Rect)GetValue(RectExteriorProperty); }
            set { SetValue(RectExteriorProperty, value); }
        }

        private static void OnRectExteriorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(RectInteriorProperty);
        }

        private static object CoerceRectInterior(DependencyObject d, object value)
        {
            var pr = (PuncturedRect)d;
            Rect rcExterior = pr.RectExterior;
            Rect rcProposed = (Rect)value;
            double left = System.Math.Max(rcProposed.Left, rcExterior.Left);
            double top = System.Math.Max(rcProposed.Top, rcExterior.Top);
            double width = System.Math.Min(rcProposed.Right, rcExterior.Right) - left;
            double height = System.Math.Min(rcProposed.Bottom, rcExterior.Bottom) - top;
            return new Rect(left, top, System.Math.Max(0, width), System.Math.Max(0, height));
        }

        public PuncturedRect()
            : this(new Rect(0, 0, double.MaxValue, double.MaxValue), new Rect())
        {
        }

        public PuncturedRect(Rect rectExterior, Rect rectInterior)
        {
            RectInterior = rectInterior;
            RectExterior = rectExterior;
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var pg = new PathGeometry { FillRule = FillRule.EvenOdd };
                pg.AddGeometry(new RectangleGeometry(RectExterior));
                pg.AddGeometry(new RectangleGeometry(RectInterior));
                return pg;
            }
        }
    }
}

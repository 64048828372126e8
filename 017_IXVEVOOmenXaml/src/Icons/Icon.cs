using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Icons
{
    /// <summary>
    /// Draws the geometry resource named by <see cref="GeometryKey" />, filled with the inherited foreground.
    /// A key that resolves to no geometry draws nothing.
    /// </summary>
    public class Icon : FrameworkElement
    {
        public static readonly DependencyProperty GeometryKeyProperty = DependencyProperty.Register(nameof(GeometryKey), typeof(object), typeof(Icon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ForegroundProperty = TextElement.ForegroundProperty.AddOwner(typeof(Icon), new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));

        public object GeometryKey
        {
            get => GetValue(GeometryKeyProperty);
            set => SetValue(GeometryKeyProperty, value);
        }

        public Brush Foreground
        {
            get => (Brush)GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        private Geometry Geometry => GeometryKey is null ? null : TryFindResource(GeometryKey) as Geometry;

        protected override Size MeasureOverride(Size availableSize)
        {
            Geometry geometry = Geometry;
            return geometry is null || geometry.Bounds.IsEmpty ? default : new Size(geometry.Bounds.Right, geometry.Bounds.Bottom);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Geometry geometry = Geometry;
            if (geometry is not null)
            {
                drawingContext.DrawGeometry(Foreground, null, geometry);
            }
        }
    }
}

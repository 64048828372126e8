/*
 * Declares attached properties for a path geometry and its width and height, as plain get and set
 * wrappers over dependency properties. Width and height share one boxed default of 16.
 */
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Xaml.Controls.Attached
{
    public static class AttachedPath
    {
        /// <summary>
        /// One boxed 16d serves as the default for both Height and Width; it must stay a double,
        /// because WPF rejects a default whose type differs from the registered property type.
        /// </summary>
        private static readonly object DefaultPathSize = 16d;

        /// <summary>
        /// Data defaults to null, so no geometry is present until one is set.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.RegisterAttached("Data", typeof(Geometry), typeof(AttachedPath), new PropertyMetadata(default(Geometry)));

        public static readonly DependencyProperty HeightProperty = DependencyProperty.RegisterAttached("Height", typeof(double), typeof(AttachedPath), new PropertyMetadata(DefaultPathSize));

        public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached("Width", typeof(double), typeof(AttachedPath), new PropertyMetadata(DefaultPathSize));

        public static Geometry GetData(DependencyObject dependencyObject)
        {
            return (Geometry)dependencyObject.GetValue(DataProperty);
        }

        public static double GetHeight(DependencyObject dependencyObject)
        {
            return (double)dependencyObject.GetValue(HeightProperty);
        }

        public static double GetWidth(DependencyObject dependencyObject)
        {
            return (double)dependencyObject.GetValue(WidthProperty);
        }

        public static void SetData(DependencyObject dependencyObject, Geometry value)
        {
            dependencyObject.SetValue(DataProperty, value);
        }

        public static void SetHeight(DependencyObject dependencyObject, double value)
        {
            dependencyObject.SetValue(HeightProperty, value);
        }

        public static void SetWidth(DependencyObject dependencyObject, double value)
        {
            dependencyObject.SetValue(WidthProperty, value);
        }
    }
}

/*
 * Attached property that stores a Geometry on any DependencyObject. It defaults to null and has no
 * change callback, so the value is only held for bindings or templates to read.
 */
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    public static class AttachedIcon
    {
        public static Geometry GetGeometry(DependencyObject dependencyObject)
        {
            return (Geometry)dependencyObject.GetValue(GeometryProperty);
        }

        /// <summary>
        /// The parameter is typed object, but SetValue throws at run time for any value that is
        /// neither a Geometry nor null.
        /// </summary>
        public static void SetGeometry(DependencyObject dependencyObject, object value)
        {
            dependencyObject.SetValue(GeometryProperty, value);
        }


        public static readonly DependencyProperty GeometryProperty =
            DependencyProperty.RegisterAttached("Geometry", typeof(Geometry), typeof(AttachedIcon), new PropertyMetadata(null));
    }
}

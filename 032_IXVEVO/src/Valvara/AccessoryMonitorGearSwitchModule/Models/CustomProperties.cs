/*
 * Defines a WPF attached property named Length: a double, defaulting to 0, that any
 * DependencyObject can carry. XAML sets and reads it through the static SetLength and GetLength
 * accessors.
 */
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models
{
    public static class CustomProperties
    {
        /// <summary>
        /// The default is written as (double)0 because a boxed int 0 would not match the double
        /// property type, and registration would throw.
        /// </summary>
        public static readonly DependencyProperty LengthProperty =
            DependencyProperty.RegisterAttached("Length", typeof(double), typeof(CustomProperties),
                                                    new FrameworkPropertyMetadata((double)0));

        public static double GetLength(DependencyObject obj)
        {
            return (double)obj.GetValue(LengthProperty);
        }

        public static void SetLength(DependencyObject obj, double value)
        {
            obj.SetValue(LengthProperty, value);
        }
    }
}

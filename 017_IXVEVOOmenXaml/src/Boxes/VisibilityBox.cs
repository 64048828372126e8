/*
 * Converts Visibility values to and from three cached boxed instances for dependency property
 * storage. FromValue returns the cached box for each value, and FromObject recognises those boxes
 * by reference, unboxing any other object with a cast.
 */
using System.Windows;

namespace IXVEVO.Omen.Xaml.Boxes
{
    public static class VisibilityBox
    {
        /// <summary>
        /// A Visibility boxed outside this class skips all three reference checks and reaches the
        /// cast; null or another type throws there.
        /// </summary>
        public static Visibility FromObject(object value)
        {
            if (value == Collapsed)
            {
                return Visibility.Collapsed;
            }
            else if (value == Hidden)
            {
                return Visibility.Hidden;
            }
            else if (value == Visible)
            {
                return Visibility.Visible;
            }
            else
            {
                return (Visibility)value;
            }
        }

        public static object FromValue(in Visibility value) {

            // Any value outside Collapsed, Visible and Hidden is stored as the Visible box.
            object result = value switch
                            {
                                Visibility.Collapsed => Collapsed,
                                Visibility.Visible => Visible,
                                Visibility.Hidden => Hidden,
                                _ => Visible
                            };
            
            return result;
        }

        public static object Collapsed { get; } = Visibility.Collapsed;

        public static object Hidden { get; } = Visibility.Hidden;

        public static object Visible { get; } = Visibility.Visible;
    }
}

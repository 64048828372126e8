/*
 * Converts Orientation values to and from two cached boxed instances; FromObject checks them by
 * reference and unboxes anything else with a cast.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Xaml.Boxes
{
    public static class OrientationBox
    {
        public static Orientation FromObject(object @object)
        {
            if (@object == Horizontal)
            {
                return Orientation.Horizontal;
            }
            else if (@object == Vertical)
            {
                return Orientation.Vertical;
            }
            else
            {
                return (Orientation)@object;
            }
        }

        public static object FromValue(in Orientation value)
        {
            // Every value other than Horizontal, including an undefined enum value, is stored as
            // the Vertical box.
            return value == Orientation.Horizontal
                ? Horizontal
                : Vertical;
        }

        public static object Horizontal { get; } = Orientation.Horizontal;

        public static object Vertical { get; } = Orientation.Vertical;
    }
}

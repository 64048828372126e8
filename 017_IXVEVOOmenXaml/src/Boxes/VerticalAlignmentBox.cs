/*
 * Converts VerticalAlignment values to and from four cached boxed instances, so dependency
 * properties such as AttachedLabel.VerticalAlignmentProperty store shared objects. FromValue maps
 * each alignment to its cached box, and FromObject recognises those boxes by reference before
 * falling back to an unboxing cast.
 */
using System.Windows;

namespace IXVEVO.Omen.Xaml.Boxes
{
    public static class VerticalAlignmentBox
    {
        /// <summary>
        /// An alignment boxed outside this class matches none of the reference checks and is
        /// unboxed by the cast, which throws on null.
        /// </summary>
        public static VerticalAlignment FromObject(object value)
        {
            if (value == Top)
            {
                return VerticalAlignment.Top;
            }
            else if (value == Bottom)
            {
                return VerticalAlignment.Bottom;
            }
            else if (value == Center)
            {
                return VerticalAlignment.Center;
            }
            else if (value == Stretch)
            {
                return VerticalAlignment.Stretch;
            }
            else
            {
                return (VerticalAlignment)value;
            }
        }

        public static object FromValue(in VerticalAlignment value)
        {
            // Alignment values outside the four named members fall back to the Top box, which is
            // also the default that AttachedLabel registers for VerticalAlignment.
            object result = value switch
                            {
                                VerticalAlignment.Bottom  => Bottom,
                                VerticalAlignment.Center  => Center,
                                VerticalAlignment.Stretch => Stretch,
                                VerticalAlignment.Top     => Top,
                                _                         => Top
                            };

            return result;
        }

        public static object Bottom { get; } = VerticalAlignment.Bottom;

        public static object Center { get; } = VerticalAlignment.Center;

        public static object Stretch { get; } = VerticalAlignment.Stretch;

        public static object Top { get; } = VerticalAlignment.Top;
    }
}

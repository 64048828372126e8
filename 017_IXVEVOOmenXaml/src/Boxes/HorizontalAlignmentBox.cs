/*
 * Converts HorizontalAlignment values to and from four cached boxed instances, so dependency
 * properties such as AttachedLabel.HorizontalAlignmentProperty store shared objects. FromValue
 * maps each alignment to its cached box, and FromObject recognises those boxes by reference before
 * falling back to an unboxing cast.
 */
using System.Windows;

namespace IXVEVO.Omen.Xaml.Boxes
{
    public static class HorizontalAlignmentBox
    {
        /// <summary>
        /// An alignment boxed outside this class matches none of the reference checks and is
        /// unboxed by the cast, which throws on null.
        /// </summary>
        public static HorizontalAlignment FromObject(object value)
        {
            if (value == Left)
            {
                return HorizontalAlignment.Left;
            }
            else if (value == Center)
            {
                return HorizontalAlignment.Center;
            }
            else if (value == Right)
            {
                return HorizontalAlignment.Right;
            }
            else if (value == Stretch)
            {
                return HorizontalAlignment.Stretch;
            }
            else
            {
                return (HorizontalAlignment)value;
            }
        }

        public static object FromValue(in HorizontalAlignment value)
        {
            // Alignment values outside the four named members fall back to the Left box, which is
            // also the default that AttachedLabel registers for HorizontalAlignment.
            object result = value switch
                            {
                                HorizontalAlignment.Center  => Center,
                                HorizontalAlignment.Left    => Left,
                                HorizontalAlignment.Right   => Right,
                                HorizontalAlignment.Stretch => Stretch,
                                _                           => Left
                            };

            return result;
        }

        public static object Center { get; } = HorizontalAlignment.Center;

        public static object Left { get; } = HorizontalAlignment.Left;

        public static object Right { get; } = HorizontalAlignment.Right;

        public static object Stretch { get; } = HorizontalAlignment.Stretch;
    }
}

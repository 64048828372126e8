/*
 * Converts AttachedLabelPlacement values to and from cached boxed objects, so dependency
 * properties store one shared instance per value instead of a new box on each set. FromValue hands
 * out the cached Top or Left instance, and FromObject spots those instances by reference before
 * falling back to an unboxing cast.
 */
using HX = IXVEVO.Omen.Xaml.Controls.Attached;

namespace IXVEVO.Omen.Xaml.Boxes
{
    public static class AttachedLabelPlacementBox
    {
        public static HX.AttachedLabelPlacement FromObject(object value)
        {
            // `==` on object compares references, so a placement boxed elsewhere skips both
            // branches and reaches the cast, where a null or differently typed value throws.
            if (value == Top)
            {
                return HX.AttachedLabelPlacement.Top;
            }
            else if (value == Left)
            {
                return HX.AttachedLabelPlacement.Left;
            }
            else
            {
                return (HX.AttachedLabelPlacement)value;
            }
        }

        public static object FromValue(in HX.AttachedLabelPlacement value)
        {
            object result = value switch
                            {
                                HX.AttachedLabelPlacement.Top => Top,
                                HX.AttachedLabelPlacement.Left => Left,
                                _                              => Top
                            };

            return result;
        }

        public static object Top { get; } = HX.AttachedLabelPlacement.Top;

        public static object Left { get; } = HX.AttachedLabelPlacement.Left;
    }
}

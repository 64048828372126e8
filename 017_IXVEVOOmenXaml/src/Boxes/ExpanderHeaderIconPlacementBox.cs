/*
 * Converts ExpanderHeaderIconPlacement values to and from two cached boxed instances, After and
 * Before, for dependency property storage. FromValue returns the cached box, and FromObject tests
 * for it by reference before falling back to an unboxing cast.
 */
using HX = IXVEVO.Omen.Xaml.Controls.Expanders;

namespace IXVEVO.Omen.Xaml.Boxes
{
    public static class ExpanderHeaderIconPlacementBox
    {
        /// <summary>
        /// The reference checks only match the cached After and Before objects; an equal value
        /// boxed elsewhere is handled by the cast instead.
        /// </summary>
        public static HX.ExpanderHeaderIconPlacement FromObject(object value)
        {
            if (value == After)
            {
                return HX.ExpanderHeaderIconPlacement.After;
            }
            else if (value == Before)
            {
                return HX.ExpanderHeaderIconPlacement.Before;
            }
            else
            {
                return (HX.ExpanderHeaderIconPlacement)value;
            }
        }

        public static object FromValue(in HX.ExpanderHeaderIconPlacement value)
        {
            // Any value other than After or Before is stored as the Before box.
            object result = value switch
                            {
                                HX.ExpanderHeaderIconPlacement.After => After,
                                HX.ExpanderHeaderIconPlacement.Before => Before,
                                _                                     => Before
                            };

            return result;
        }

        public static object After { get; } = HX.ExpanderHeaderIconPlacement.After;

        public static object Before { get; } = HX.ExpanderHeaderIconPlacement.Before;
    }
}

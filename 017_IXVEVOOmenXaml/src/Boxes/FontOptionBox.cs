/*
 * Converts FontOption values to and from cached boxed instances, one per named option, for use by
 * dependency properties. FromValue picks the cached box with a switch, and FromObject walks a
 * chain of reference checks against the same boxes before unboxing anything else with a cast.
 * Unlike the other boxes, FromObject also accepts null, which is how AttachedTypography reads its
 * nullable FontOption property when no option is set.
 */
using IXVEVO.Omen.Xaml.Markup;

namespace IXVEVO.Omen.Xaml.Boxes
{
    public static class FontOptionBox
    {
        public static FontOption FromObject(object value)
        {
            // A null value, such as the registered null default of
            // AttachedTypography.FontOptionProperty after ClearValue, is read as Primary instead
            // of throwing in the cast below.
            if (value == null)
            {
                return FontOption.Primary;
            }
            else if (value == Primary)
            {
                return FontOption.Primary;
            }
            else if (value == PrimaryBold)
            {
                return FontOption.PrimaryBold;
            }
            else if (value == PrimaryBoldItalic)
            {
                return FontOption.PrimaryBoldItalic;
            }
            else if (value == PrimaryHeavy)
            {
                return FontOption.PrimaryHeavy;
            }
            else if (value == PrimaryItalic)
            {
                return FontOption.PrimaryItalic;
            }
            else if (value == PrimaryMedium)
            {
                return FontOption.PrimaryMedium;
            }
            else if (value == PrimaryMediumItalic)
            {
                return FontOption.PrimaryMediumItalic;
            }
            else if (value == PrimaryLight)
            {
                return FontOption.PrimaryLight;
            }
            else if (value == PrimaryLightItalic)
            {
                return FontOption.PrimaryLightItalic;
            }
            else if (value == Secondary)
            {
                return FontOption.Secondary;
            }
            else
            {
                // Only an object that matches none of the cached boxes reaches this cast; a boxed
                // FontOption unboxes normally, while any other type throws InvalidCastException.
                return (FontOption)value;
            }
        }

        public static object FromValue(in FontOption value)
        {
            // Each named option returns its own cached box; any unnamed value falls back to
            // Primary, so FromObject on the result then yields Primary rather than the value
            // passed in.
            object result = value switch
                            {
                                FontOption.Primary => Primary,
                                FontOption.PrimaryBold => PrimaryBold,
                                FontOption.PrimaryBoldItalic => PrimaryBoldItalic,
                                FontOption.PrimaryHeavy => PrimaryHeavy,
                                FontOption.PrimaryItalic => PrimaryItalic,
                                FontOption.PrimaryMedium => PrimaryMedium,
                               FontOption.PrimaryMediumItalic => PrimaryMediumItalic,
                                FontOption.PrimaryLight => PrimaryLight,
                                FontOption.PrimaryLightItalic => PrimaryLightItalic,
                                FontOption.Secondary => Secondary,
                                _                         => Primary
                            };

            return result;
        }

        /// <summary>
        /// These cached instances are what FromObject compares against; a new option needs a
        /// property here, a branch in FromObject and an arm in FromValue, or it will be stored as
        /// Primary.
        /// </summary>
        public static object Primary { get; } = FontOption.Primary;

        public static object PrimaryBold { get; } = FontOption.PrimaryBold;

        public static object PrimaryBoldItalic { get; } = FontOption.PrimaryBoldItalic;

        public static object PrimaryHeavy { get; } = FontOption.PrimaryHeavy;

        public static object PrimaryItalic { get; } = FontOption.PrimaryItalic;

        public static object PrimaryLight { get; } = FontOption.PrimaryLight;

        public static object PrimaryLightItalic { get; } = FontOption.PrimaryLightItalic;

        public static object PrimaryMedium { get; } = FontOption.PrimaryMedium;

        public static object PrimaryMediumItalic { get; } = FontOption.PrimaryMediumItalic;

        public static object Secondary { get; } = FontOption.Secondary;
    }
}

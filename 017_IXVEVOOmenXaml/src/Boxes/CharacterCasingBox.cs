/*
 * Converts CharacterCasing values to and from three cached boxed instances for dependency property
 * storage. FromValue picks the cached box for a value, and FromObject checks those boxes by
 * reference, in the order Normal, Upper, Lower, before unboxing anything else with a cast.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Xaml.Boxes
{
    public static class CharacterCasingBox
    {
        public static readonly object Normal = CharacterCasing.Normal;

        public static readonly object Lower = CharacterCasing.Lower;

        public static readonly object Upper = CharacterCasing.Upper;

        /// <summary>
        /// A casing boxed outside this class fails every reference check and is unboxed by the
        /// final cast, which throws on null.
        /// </summary>
        public static CharacterCasing FromObject(object value)
        {
            if (value == Normal)
            {
                return CharacterCasing.Normal;
            }
            else if (value == Upper)
            {
                return CharacterCasing.Upper;
            }
            else if (value == Lower)
            {
                return CharacterCasing.Lower;
            }
            else
            {
                return (CharacterCasing)value;
            }
        }

        public static object FromValue(in CharacterCasing value)
        {
            // Any value outside the three named members is stored as the Normal box.
            object result = value switch
                            {
                                CharacterCasing.Normal => Normal,
                                CharacterCasing.Upper => Upper,
                                CharacterCasing.Lower => Lower,
                                _ => Normal
                            };

            return result;
        }
    }
}

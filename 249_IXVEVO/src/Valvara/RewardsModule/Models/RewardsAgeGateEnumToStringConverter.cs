/*
 * Converts AgeGateEnum values to age-range strings such as "7-12" and back. The interface
 * ConvertBack throws, so bindings can only convert one way. Code that needs the reverse calls the
 * public two-argument ConvertBack directly.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.RewardsModule.Models
{
    /// <summary>
    /// Converts the age group options for age gates to and from their display strings.
    /// </summary>
    public class RewardsAgeGateEnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            AgeGateEnum? valueAsEnum = null;

            // The bound value takes precedence, and the converter parameter is used only when the
            // value is not an AgeGateEnum. The check uses the exact runtime type, so an int
            // holding the same number is not accepted.
            if (value != null && typeof(AgeGateEnum) == value.GetType())
            {
                valueAsEnum = value as AgeGateEnum?;
            }
            else if (parameter != null && typeof(AgeGateEnum) == parameter.GetType())
            {
                valueAsEnum = parameter as AgeGateEnum?;
            }

            if (valueAsEnum.HasValue)
            {
                switch (valueAsEnum)
                {
                    case AgeGateEnum.ZeroToSix:
                        return "0-6";
                    case AgeGateEnum.SevenToTwelve:
                        return "7-12";
                    case AgeGateEnum.ThirteenToEighteen:
                        return "13-18";
                    case AgeGateEnum.NineteenToTwentyFour:
                        return "19-24";
                    case AgeGateEnum.TwentyFiveToThirty:
                        return "25-30";
                    case AgeGateEnum.OverThirtyOne:
                        return "31+";
                }
            }

            // Covers null input, input of other types, and enum values without a case above.
            return "Invalid";
        }

        /// <summary>
        /// Returns ZeroToSix for null, empty, non-string, or unrecognized input, so "abc" and "0-6"
        /// give the same result. Strings must match exactly: "7-12" gives SevenToTwelve, but "7 -
        /// 12" gives ZeroToSix.
        /// </summary>
        public AgeGateEnum ConvertBack(object value, Type targetType)
        {
            if (value is string ageStringGate && !string.IsNullOrEmpty(ageStringGate))
            {
                switch (ageStringGate)
                {
                    case "0-6":
                        return AgeGateEnum.ZeroToSix;
                    case "7-12":
                        return AgeGateEnum.SevenToTwelve;
                    case "13-18":
                        return AgeGateEnum.ThirteenToEighteen;
                    case "19-24":
                        return AgeGateEnum.NineteenToTwentyFour;
                    case "25-30":
                        return AgeGateEnum.TwentyFiveToThirty;
                    case "31+":
                        return AgeGateEnum.OverThirtyOne;
                    default:
                        return AgeGateEnum.ZeroToSix;
                }
            }
            else
            {
                return AgeGateEnum.ZeroToSix;
            }
        }

        /// <summary>
        /// This is the explicit interface member, so a binding that writes back always throws, even
        /// though the public overload above can parse the strings.
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Builds a fixed list of five phone country entries, each with its calling code, two-letter
 * country abbreviation and localized name, once in the static constructor before the type is first
 * used. PhoneCodes holds the same instances as the named fields, so a selected entry can be
 * compared by reference with, say, UnitedKingdom.
 */
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Properties;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    internal static class InternationalPhone
    {
        internal static readonly ObservableCollection<PhoneCode> PhoneCodes;
        internal static readonly PhoneCode China;
        internal static readonly PhoneCode India;
        internal static readonly PhoneCode Mexico;
        internal static readonly PhoneCode UnitedKingdom;
        internal static readonly PhoneCode UnitedStates;
		
        static InternationalPhone()
        {
            // CountryName stores the Resources string read at this moment, so a later UI culture
            // change is not reflected in these entries.
            China = new PhoneCode
            {
                CountryCode = 86,
                CountryAbbreviation = "CN",
                CountryName = Resources.China
            };
            India = new PhoneCode
            {
                CountryCode = 91,
                CountryAbbreviation = "IN",
                CountryName = Resources.India
            };
            Mexico = new PhoneCode
            {
                CountryCode = 52,
                CountryAbbreviation = "MX",
                CountryName = Resources.Mexico
            };
            UnitedKingdom = new PhoneCode
            {
                CountryCode = 44,
                CountryAbbreviation = "GB",
                CountryName = Resources.UnitedKingdom
            };
            UnitedStates = new PhoneCode
            {
                CountryCode = 1,
                CountryAbbreviation = "US",
                CountryName = Resources.UnitedStates
            };

            // The list order follows this initializer, China first and United States last.
            PhoneCodes = new ObservableCollection<PhoneCode> {China, India, Mexico, UnitedKingdom, UnitedStates};
        }
    }
}

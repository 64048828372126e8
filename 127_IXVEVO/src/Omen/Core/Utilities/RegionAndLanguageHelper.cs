/*
 * Returns the user's country as an upper-case two-letter ISO code. It asks Windows for the user's
 * nation geo ID, then looks up that ID's ISO2 form, with the default user locale as the query
 * language.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace IXVEVO.Omen.Core.Utilities
{
    public class RegionAndLanguageHelper : IRegionAndLanguageHelper
    {
        /// <summary>
        /// SYSGEOTYPE value that asks GetGeoInfo for the two-letter country code.
        /// </summary>
        private const int GEO_ISO2 = 4;
        private const int STRING_BUILDER_CAPACITY = 1024;

        [DllImport("kernel32.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern int GetUserGeoID(GeoClass geoClass);

        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLCID();

        [DllImport("kernel32.dll")]
        private static extern Int32 GetGeoInfo(Int32 geoid, Int32 geoType, StringBuilder lpGeoData, Int32 cchData, Int32 langid);

        public string GetSystemCountryCode()
        {
            int geoid = GetUserGeoID(GeoClass.Nation);
            int languageId = GetUserDefaultLCID();
            StringBuilder strGeo = new StringBuilder(STRING_BUILDER_CAPACITY);
            // The returned character count is not checked; whatever the buffer holds is trimmed,
            // upper-cased and returned.
            GetGeoInfo(geoid, GEO_ISO2, strGeo, strGeo.Capacity, languageId);
            return strGeo.ToString().Trim().ToUpper();
        }

        private enum GeoClass
        {
            /// <summary>
            /// Win32 GEOCLASS values; only Nation is passed.
            /// </summary>
            Nation = 16,
            Region = 14
        }
    }
}

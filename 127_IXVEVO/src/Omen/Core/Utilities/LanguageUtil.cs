using System.Globalization;

namespace IXVEVO.Omen.Core.Utilities
{
    public class LanguageUtil
    {
        /// <summary>
        /// Use this function to get the languageCode for IDM.
        /// Returns pt_pt, zh_cn and zh_tw with the country code. For other languages, returns UI language only.
        /// </summary>
        /// <returns>language code</returns>
        public static string GetSupportedLanguageCodeForIDM()
        {
            return GetSupportedLanguageCodeForIDMHelper(CultureInfo.CurrentUICulture.Name);
        }

        /// <summary>
        /// Use this function to get the languageCode for WELVAVEL.
        /// </summary>
        /// <returns>languagecode in lower case</returns>
        public static string GetSupportedLanguageCodeForWELVAVEL()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Use this function to get the languageCode for Homepage Content.
        /// </summary>
        /// <returns>language code</returns>
        public static string GetSupportedLanguageCodeForHomepageContent()
        {
            return GetSupportedLanguageCodeForHomepageContentHelper(CultureInfo.CurrentUICulture.Name);
        }

        /// <summary>
        /// Keeps region only for pt-PT, zh-CN and zh-TW, written with an underscore: "zh-TW" gives
        /// "zh_TW", "fr-CA" gives "fr". The case of the input is preserved.
        /// </summary>
        internal static string GetSupportedLanguageCodeForIDMHelper(string languageCode)
        {
            string languageCodeOriginal = languageCode;
            // The lowered copy is used only for the comparison; the result keeps the original
            // casing.
            var languageCodeLower = languageCode.ToLower();

            // Overrides for PT PT, ZH TW, ZH CN, return with '-' replaced by '_'.
            if (languageCodeLower == "pt-pt" || languageCodeLower == "zh-cn" || languageCodeLower == "zh-tw")
            {
                return languageCodeOriginal.Replace('-', '_');
            }

            // With no hyphen, Split returns the whole string, so "de" stays "de" and an empty name
            // stays empty.
            return languageCodeOriginal.Split('-')[0];
        }

        /// <summary>
        /// Same rule as the IDM helper, but the three special cases keep their hyphen: "pt-PT"
        /// stays "pt-PT".
        /// </summary>
        internal static string GetSupportedLanguageCodeForHomepageContentHelper(string languageCode)
        {
            string languageCodeOriginal = languageCode;
            var languageCodeLower = languageCode.ToLower();

            // Overrides for PT PT, ZH TW, ZH CN, return as it is.
            if (languageCodeLower == "pt-pt" || languageCodeLower == "zh-cn" || languageCodeLower == "zh-tw")
            {
                return languageCodeOriginal;
            }

            return languageCodeOriginal.Split('-')[0];
        }
         /// <summary>
         /// Returns the full culture name with region, such as "en-US", with no special cases.
         /// </summary>
         public static string GetSupportedLanguageCodeByCountry()
        {

            return CultureInfo.CurrentUICulture.Name;
        }
    }
}

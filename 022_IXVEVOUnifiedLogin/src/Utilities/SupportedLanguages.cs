using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class SupportedLanguages
    {
        private List<String> _languages = new List<string>
        {
            "ar",
            "zh-cn",
            "hr",
            "cs",
            "da",
            "nl",
            "en",
            "fi",
            "fr",
            "de",
            "el",
            "it",
            "ja",
            "ko",
            "lv",
            "lt",
            "no",
            "pl",
            "pt",
            "ru",
            "sr",
            "sk",
            "sl",
            "es",
            "sv",
            "zh-tw"
        };

        public virtual bool IsLanguageSupported(String systemLnguage)
        {
            Log.Info("IsLanguageSupported : Checking if current system language is supported by profanity : " + systemLnguage);
            // Case-insensitive substring match: "en-US" is accepted because it contains "en", and
            // any tag containing a listed code counts. A null language throws here.
            return _languages.Any(_languages => systemLnguage.IndexOf(_languages, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}

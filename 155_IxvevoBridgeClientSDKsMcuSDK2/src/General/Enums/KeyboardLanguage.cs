namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums
{
    /// <summary>
    /// The codes are sequential from 0 in declaration order, so insertion breaks the mapping.
    /// UNKNOW is 0xFF, kept well apart from the real languages.
    /// </summary>
    public enum KeyboardLanguage : byte
    {
        LANGUAGE_US_ENGLISH = 0,
        LANGUAGE_SPANISH_SA,
        LANGUAGE_BRAZILIZN_PORTUGUESE,
        LANGUAGE_EURO_ENGLISH,
        LANGUAGE_GERMAN,
        LANGUAGE_SPANISH,
        LANGUAGE_FRENCH,
        LANGUAGE_HEBREW,
        LANGUAGE_UK_ENGLISH,
        LANGUAGE_ARABIC,
        LANGUAGE_ITALIAN,
        LANGUAGE_RUSSIAN,
        LANGUAGE_NORDICS,
        LANGUAGE_SWISS,
        LANGUAGE_PORTUGUESE,
        LANGUAGE_TURKISH,
        LANGUAGE_HUNGARIAN,
        LANGUAGE_CZECH_SLOVAK,
        LANGUAGE_APJ_ENGLISH,
        // Names the V3 keyboard lighting screens (152) use for 104-key layouts; no device code
        // is known for them, so they sit next to UNKNOW.
        Korean = 0xFD,
        ANSI = 0xFE,
        UNKNOW = 0xFF
    }
}

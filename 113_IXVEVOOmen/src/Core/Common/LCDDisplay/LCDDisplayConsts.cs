/*
 * Shared constants for the LCD display module: a relative registry path, the module name, and an
 * image path limit.
 */
namespace IXVEVO.Omen.Core.Common.LCDDisplay
{
    public static class LCDDisplayConsts
    {
        /// <summary>
        /// The trailing backslash lets callers append a subkey name directly.
        /// </summary>
        public const string RegRootPath = @"Software\IXVEVO\OMEN Ally\";

        public const string ModuleName = "LCDDisplay";

        public const int ImagePathLimit = 14;
    }
}

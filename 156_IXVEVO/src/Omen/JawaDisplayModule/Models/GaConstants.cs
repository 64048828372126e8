/*
 * Groups the fixed module name, category, not-available label and screen name as string constants.
 */
namespace IXVEVO.Omen.JawaDisplayModule.Models
{
    public class GaConstants
    {
        public const string ModuleNameJawa = "D&A_OMEN_X_27";
        public const string Category = "Display";
        public const string LabelNA = "N/A";
        public const string ScreenName = "Display";
    }
}

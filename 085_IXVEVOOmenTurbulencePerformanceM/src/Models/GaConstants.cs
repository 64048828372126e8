/*
 * Holds fixed strings for the module name, category, screen name and a not-available label.
 */
namespace IXVEVO.Omen.TurbulencePerformanceModule.Models
{
    public class GaConstants
    {
        public const string ModuleNameTurbulence = "D&A_OMEN_X_25f";
        public const string Category = "Display";
        public const string LabelNA = "N/A";
        public const string ScreenName = "Performance";
    }
}

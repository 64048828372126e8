/*
 * Groups fixed label strings and one number for a single module: module name, category, screen
 * name, a not-available label, and the names of three click actions.
 */
namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.Models
{
    public class GaConstants
    {
        public static readonly string ModuleName = "D&A_PHOTON";
        public static readonly string Category = "Mouse";
        public static readonly string LabelNA = "N/A";
        public static readonly int Cd19_ModuleName = 19;

        public static readonly string ScreenName = "Lighting";

        public static readonly string ActionApplyClicked = "ApplyClicked";
        public static readonly string ActionDiscardClicked = "DiscardClicked";
        public static readonly string ActionResetToDefaultClicked = "ResetClicked";
    }
}

/*
 * Fixed labels for the lighting screen and its Apply, Discard and Reset actions, plus a module
 * name, category and the number 19.
 */
namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    public class GaConstants
    {
        public const string ModuleName = "D&A_OUTPOST";
        public const string Category = "MousePad";
        public const string LabelNA = @"N/A";

        public const int Cd19_ModuleName = 19;

        public const string ScreenName = @"Lighting";
        public const string ActionApplyClicked = @"ApplyClicked";
        public const string ActionDiscardClicked = @"DiscardClicked";
        public const string ActionResetToDefaultClicked = @"ResetClicked";
    }
}

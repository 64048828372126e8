namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule.Models
{
    public class GaConstants
    {
        //const for screenDesc.csv Module Name //Please define the string as full upper case
        public const string ModuleName = "D&A_SEQUENCER";
        public const string Category = "Macro"; //const for screenDesc.csv Category
        public const string LabelNA = "N/A";
        public const int Cd19_ModuleName = 19;
        public const string ScreenName = "Macros";

        //const for actions
        public const string ActionApplyClicked = "ApplyClicked";
        public const string ActionDiscardClicked = "DiscardClicked";
        /// <summary>
        /// Reports key on the string value, so changing it separates new events from earlier ones.
        /// </summary>
        public const string ActionResetToDefaultClicked = "ResetClicked";
    }
}

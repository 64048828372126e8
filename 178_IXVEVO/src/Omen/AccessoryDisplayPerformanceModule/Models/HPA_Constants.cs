/*
 * Holds fixed strings and integers for this module: a module name, a category, a screen name, an
 * N/A marker, warning keys, an integer code and a default event value. It also holds an Action
 * enum for the apply, discard and reset clicks.
 */
namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.Models
{
    public class HPA_Constants
    {
        public const string ModuleName = "D&A_OMEN_X_65";

        public const string Category = "Display";

        public enum Action
        {
            ApplyClicked,
            DiscardClicked,
            ResetClicked
        }

        public const string NA = "N/A";

        public const int Cd19_ModuleName = 19;
        public const int DefaultEventValue = 0;

        public const string ScreenName = "Performance";
        public const string Warning = "Warning";
        public const string DoNotSupportHDMI = "do_not_support_hdmi";
    }
}

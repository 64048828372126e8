/*
 * Strings used to tag events from this module: module, screen and category names, one action per
 * graphics-mode choice, and labels for restart, cancel, OK and not-available outcomes.
 */
namespace IXVEVO.Omen.GraphicsSwitcherModule.Models
{
    public class GraphicsSwitcherGAConst
    {
        public const string ModuleName = @"GraphicSwitcher";

        public const string ScreenName = @"/graphicswitcher";

        public const string Category = @"GraphicSwitcher";

        public const string ActionHybrid = @"SelectHybrid";

        public const string ActionDiscrete = @"SelectDiscrete";

        /// <summary>
        /// The Optimus choice is reported under the string SelectDDS, not a name containing
        /// Optimus.
        /// </summary>
        public const string ActionOptimus = @"SelectDDS";

        public const string ActionUMA = @"SelectUMA";

        public const string LabelRestart = @"restartPC";

        public const string LabelCancel = @"cancel";

        public const string LabelOK = @"ok";

        public const string LabelNA = @"NA";

        public const int zero = 0;
    }
}

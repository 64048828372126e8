/*
 * Names shared by the model and view model: the profile key for the fan mode, the profile module
 * name, and analytics category, actions and screen.
 */
using IXVEVO.Omen.Core.Analytics.Infrastructure;

namespace IXVEVO.Omen.FanControlModule.Models
{
    public class FanControlConst
    {
        public const string FanMode = "FanMode";

        public const string Category = "FanControl";
        public const string Action_Toggle = "toggleMode";
        public const string Action_Reset = "reset";

        public const string ModuleName = "FanControl";
        public const string ScreenName = "fan_control";
    }
}

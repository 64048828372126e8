namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// Settings the chassis lighting screens offer: mode, brightness, cycle duration and the
    /// actions of the colour phase buttons.
    /// </summary>
    public class ChassisLightingConsts
    {
        public enum ChassisModeSetting
        {
            Off = 0,
            StaticColor,
            ColorLoop,
        }

        public enum BrightnessSetting
        {
            Dim = 0,
            Medium,
            Bright,
            Custom,
        }

        /// <summary>
        /// Short is the fastest cycle, Long the slowest.
        /// </summary>
        public enum DurationSetting
        {
            Short = 0,
            Medium,
            Long,
            Custom,
        }

        public enum PhaseButtonAction
        {
            Add,
            Delete,
            Select,
        }
    }
}

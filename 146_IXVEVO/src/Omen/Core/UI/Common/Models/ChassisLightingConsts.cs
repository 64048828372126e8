namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// Settings the chassis lighting screens offer: mode, brightness, cycle duration and the
    /// actions of the colour phase buttons.
    /// </summary>
    public class ChassisLightingConsts
    {
        /// <summary>
        /// Numbers as the chassis backgrounds (043, 045) read the stored Mode: static 0, loop 1, off 2.
        /// </summary>
        public enum ChassisModeSetting
        {
            StaticColor = 0,
            ColorLoop,
            Off,
        }

        /// <summary>
        /// Dim 0 and Bright 1: the chassis view models index their {"Dim", "Bright"} labels by it.
        /// </summary>
        public enum BrightnessSetting
        {
            Dim = 0,
            Bright,
            Medium,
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

namespace IXVEVO.Omen.PerseusLightingModule.Models
{
    using IXVEVO.Omen.Core.UI.Common.Models;
    using System.Collections.Generic;
    using System.Windows.Media;

    /// <summary>
    /// Interface IPerseusLightingModel
    /// </summary>
    public interface IPerseusLightingModel
    {
        /// <summary>
        /// Sets the color.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="brush">The brush.</param>
        void SetColor(ChassisLightingConsts.ChassisModeSetting mode ,SolidColorBrush[] brush);

        /// <summary>
        /// Sets the color loop.
        /// </summary>
        /// <param name="brushList">The brush list.</param>
        /// <param name="duration">The duration.</param>
        void SetColorLoop(List<SolidColorBrush[]> brushList, ChassisLightingConsts.DurationSetting duration);

        /// <summary>
        /// Sets the brightness.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="value">The value.</param>
        void SetBrightness(ChassisLightingConsts.ChassisModeSetting mode, ChassisLightingConsts.BrightnessSetting value);
    }
}

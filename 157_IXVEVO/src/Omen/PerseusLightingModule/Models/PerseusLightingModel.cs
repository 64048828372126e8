/*
 * Translates UI lighting choices into values for ChassisLightingHelper, applying each change to
 * the hardware or the background service and then saving it to the registry. Enum settings become
 * fixed numbers: durations of 1, 3 or 6 and brightness of 50 or 100. The helper calls are async
 * void, so these methods return before the work completes.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.PerseusLightingModule.Models
{
    /// <summary>
    /// Class PerseusLightingModel.
    /// </summary>
    public class PerseusLightingModel : IPerseusLightingModel
    {
        /// <summary>
        /// Sets the color.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="brush">The color brush.</param>
        public void SetColor(ChassisLightingConsts.ChassisModeSetting mode, SolidColorBrush[] brush)
        {
            // The colour is applied in every mode, but it is saved as the static colour only in
            // static mode.
            ChassisLightingHelper.SetColor(brush);
            if (mode == ChassisLightingConsts.ChassisModeSetting.StaticColor)
            {
                ChassisLightingHelper.WriteStaticColor(brush);
            }
        }

        /// <summary>
        /// Sets the color loop.
        /// </summary>
        /// <param name="brushList">The brush list.</param>
        /// <param name="duration">The duration.</param>
        public void SetColorLoop(List<SolidColorBrush[]> brushList, ChassisLightingConsts.DurationSetting duration)
        {
            int value;
            // Any unrecognised value falls back to 1, the same as Short.
            switch (duration)
            {
                case ChassisLightingConsts.DurationSetting.Short:
                    value = 1;
                    break;
                case ChassisLightingConsts.DurationSetting.Medium:
                    value = 3;
                    break;
                case ChassisLightingConsts.DurationSetting.Long:
                    value = 6;
                    break;
                default:
                    value = 1;
                    break;
            }

            // The same number goes to the service and to the registry, so InitialColorSettings
            // reloads it unchanged.
            ChassisLightingHelper.SetColorLoop(brushList, value);
            ChassisLightingHelper.WriteColorLoop(brushList);
            ChassisLightingHelper.WriteDuration(value);
        }

        /// <summary>
        /// Sets the brightness.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="brightness">The brightness.</param>
        public void SetBrightness(ChassisLightingConsts.ChassisModeSetting mode, ChassisLightingConsts.BrightnessSetting brightness)
        {
            byte value;
            // Any value other than Dim gives full brightness, 100.
            switch (brightness)
            {
                case ChassisLightingConsts.BrightnessSetting.Dim:
                    value = 50;
                    break;
                case ChassisLightingConsts.BrightnessSetting.Bright:
                    value = 100;
                    break;
                default:
                    value = 100;
                    break;
            }
            ChassisLightingHelper.SetBrightness(value);
            // Mode only decides where the value is saved (P0 for static, chassis root for loop);
            // the firmware command itself takes no mode.
            ChassisLightingHelper.WriteBrightness(mode, value);
        }
    }
}

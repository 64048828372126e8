/*
 * Enables or disables two picture-tuning controls for the selected accessory monitor. It reads the
 * active color preset, from the profile or not, and the selected device's frame rate. Edge
 * precision turns off only under the DesignPC preset. Shadow vision turns off under DesignPC or at
 * a high frame rate.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Regions;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// Defines the <see cref="AccessoryMonitorSettingControlBaseViewModel" />
    /// </summary>
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        /// <summary>
        /// The FeatureLimitationCheck
        /// </summary>
        /// <param name="isProfile">The isProfile<see cref="bool"/></param>
        /// <returns>The <see cref="Task"/></returns>
        public async Task FeatureLimitationCheck(bool isProfile)
        {
            var colorPreset = await _model.GetColorPreset(isProfile);
            // Stays false when the device index is out of range, so then only the preset decides
            // shadow vision.
            bool isHighFrameRate = false;

            // For example, with two handles and _deviceIndex 2 the lookup is skipped and an error
            // is logged instead.
            if (_model.GetHandleList().Count > 0 && _deviceIndex < _model.GetHandleList().Count)
            {
                // The comparison is inclusive: a rate equal to FrameRateThreshold counts as high.
                if (AccessoryDisplayHelper.Instance.GetCurrentFrameRate(_model.GetHandleList()[_deviceIndex]) >= _model.FrameRateThreshold)
                {
                    isHighFrameRate = true;
                }
            }
            else
            {
                this.LogError($"_model.GetHandleList() out of range: GetHandleList().Count = {_model.GetHandleList().Count}, _deviceIndex = {_deviceIndex}");
            }

            if (colorPreset != PictureModes.DesignPC)
            {
                EdgePrecisionEnable = true;
            }
            else
            {
                EdgePrecisionEnable = false;
            }

            // For example, a non-DesignPC preset at a high frame rate keeps edge precision on but
            // turns shadow vision off.
            if ((colorPreset == PictureModes.DesignPC)
                || isHighFrameRate)
            {
                ShadowVisionEnable = false;
            }
            else
            {
                ShadowVisionEnable = true;
            }
        }
    }
}

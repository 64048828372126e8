/*
 * Pharah headset lighting page logic that reuses the whole speaker page. It inherits the speaker
 * lighting model, the Static/Animation/Off mode list, and the device-change handling. It also
 * inherits the flash writes on reset and apply under the default profile. It overrides only the
 * device record, the picture and the analytics names, and it reports under the headset category
 * instead of the speaker one.
 */
namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.ViewModels
{
    using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
    using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;

    using IXVEVO.Omen.Core.Analytics;
    using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
    using IXVEVO.Omen.Core.UI.Common.Models;

    /// <summary>
    ///     插入 <see cref="AccessoryHeadsetPharahLightingControlViewModel" /> class. The most our used UI.
    /// </summary>
    public class AccessoryHeadsetPharahLightingControlViewModel : AccessorySpeakerViperLightingControlViewModel
    {
        public AccessoryHeadsetPharahLightingControlViewModel(IAnalyticsService analyticsService)
            : base(analyticsService)
        {
        }

        /// <summary>
        /// Replaces the speaker setup, so it sets HeadsetType itself; the "mi_03" CompareString
        /// picks out that interface of the device.
        /// </summary>
        protected override void InitializeHeadsetInfo()
        {
            // The record's HeadsetType is written from the constant, not read back from
            // this.HeadsetType as in the parent; both hold the same value here.
            this.HeadsetType = OMENHeadsets.PharahHSWirelessG614;
            _accModel.Initialize(new HeadsetInformation()
            {
                HeadsetType = OMENHeadsets.PharahHSWirelessG614,
                PID = 0x3541,
                VID = 0x3F0,
                CompareString = "mi_03"
            });
        }

        public override IMenuItem PicHeadSet
        {
            get
            {
                // Cached after the first read, like the parent's picture, but this item has no
                // badge image.
                if (_picHeadSet == null)
                {
                    _picHeadSet = new MenuItem() { MenuImage = "/IXVEVO.Omen.AccessoryHeadsetLightingModule;component/Assets/img_pharah.png" };
                }
                return _picHeadSet;
            }
        }
        protected override string GetGAModuleName()
        {
            return GaConstants.AccessoryHeadsetPharahModuleName;
        }
        protected override string GetGACategoryName()
        {
            return GaConstants.CategoryHeadset;
        }
    }
}

/*
 * View model for the base headset lighting page, built on BaseMainViewModel. It supplies the
 * headset lighting model and describes the device through a HeadsetInformation record. It also
 * hides the reset button's menu and names the picture and analytics labels for the page. The Zazu
 * view model inherits from it and overrides only the device record and the module name.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;

using IXVEVO.Omen.AccessoryHeadsetLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.ViewModels
{
    /// <summary>
    ///     插入 <see cref="AccessoryHeadsetLightingControlViewModel" /> class. 
    ///     The default class.
    /// </summary>
    public class AccessoryHeadsetLightingControlViewModel : BaseMainViewModel
    {
        public AccessoryHeadsetLightingControlViewModel(IAnalyticsService analyticsService)
            : base(analyticsService)
        {
        }

        public override void InitializeViewModel()
        {
            // _accModel is assigned before base.InitializeViewModel, so the overridden
            // InitializeHeadsetInfo, which calls _accModel.Initialize, finds the new model if the
            // base setup invokes it.
            this._accModel = new AccessoryHeadsetLightingControlModel();
            base.InitializeViewModel();

            // Set after the base call, so whatever the base setup did to this flag is replaced.
            this.CommonButtonDataContext.ResetButton.MenuVisibility = false;
        }

        protected override void InitializeHeadsetInfo()
        {
            this.HeadsetType = OMENHeadsets.VegaWirelessHeadSet;
            // HeadsetType is assigned first and then copied into the record; CompareString is
            // empty here, whereas the speaker and Pharah pages pass an interface string.
            this._accModel.Initialize(new HeadsetInformation()
            {
                HeadsetType = this.HeadsetType,
                PID = 0x2841,
                VID = 0x3F0,
                CompareString = string.Empty
            });
        }

        protected override string GetGAModuleName()
        {
            return GaConstants.AccessoryHeadsetAudioLabModuleName;
        }
        protected override string GetGACategoryName()
        {
            return GaConstants.CategoryHeadset;
        }

        public override IMenuItem PicHeadSet
        {
            get
            {
                // Built on the first read and cached in _picHeadSet, so every later read returns
                // the same item.
                if (_picHeadSet == null)
                {
                    _picHeadSet = new MenuItem() { MenuImage = "/IXVEVO.Omen.AccessoryHeadsetLightingModule;component/Assets/headset_vector@3x.png" };
                }
                return _picHeadSet;
            }
        }
    }
}

/*
 * Supplies the turbulence monitor's picture-mode screen on top of a shared picture view model:
 * eight selectable modes, a title, description and preview image for each, and an extra enhance
 * level that applies only to HP_ENHANCE. When the page is opened it reads the device's current
 * enhance level into both the live slider value and a saved baseline. The button-state and detail
 * overrides compare against that baseline and swap the preview image for the chosen level.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;

using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class TurbulencePictureControlViewModel : AccessoryMonitorPictureBaseViewModel
    {
        public TurbulencePictureControlViewModel(IAnalyticsService analyticsService)
            : base(analyticsService)
        {
        }

        /// <summary>
        /// Menu order follows this list, so the first entry is the top item.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {

            return new ObservableCollection<IMenuItem>()
            {
                GetModeMenu(Resources.Text_Standard,PictureModes.STANDARD),
                GetModeMenu(Resources.Text_Gaming, PictureModes.GAMING),
                GetModeMenu(Resources.Text_Movie, PictureModes.MOVIE),
                GetModeMenu(Resources.Text_Warm, PictureModes.WARM),
                GetModeMenu(Resources.Text_Cool, PictureModes.COOL),
                GetModeMenu(Resources.Text_Native, PictureModes.NATIVE),
                GetModeMenu(Resources.Text_LowBlueLight, PictureModes.LOW_BLUE_LIGHT),
                GetModeMenu(Resources.Text_HpEnhance, PictureModes.HP_ENHANCE)

            };
        }

        protected override void GetModeDisplayContent()
        {
            // Each mode is keyed once; a mode left out of a table fails the Dictionary indexer
            // when that mode is looked up.
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>
            {
                {PictureModes.STANDARD,Resources.Text_StandardMode },
                {PictureModes.GAMING, Resources.Text_GamingMode },
                {PictureModes.MOVIE, Resources.Text_MovieMode },
                {PictureModes.WARM, Resources.Text_WarmMode},
                {PictureModes.COOL, Resources.Text_CoolMode },
                {PictureModes.NATIVE, Resources.Text_NativeMode },
                {PictureModes.LOW_BLUE_LIGHT, Resources.Text_LowBlueLightMode },
                {PictureModes.HP_ENHANCE, Resources.Text_HpEnhanceMode},
                

            };

            _modeDescriptionTable = new Dictionary<PictureModes, string>
            {
                {PictureModes.STANDARD,Resources.Text_StandardDescription },
                {PictureModes.GAMING, Resources.Text_GamingDescription },
                {PictureModes.MOVIE, Resources.Text_MovieDescription },
               
                {PictureModes.WARM, Resources.Text_WarmDescription },
                {PictureModes.COOL, Resources.Text_CoolDescription },
                {PictureModes.NATIVE, Resources.Text_NativeDescription },
                {PictureModes.LOW_BLUE_LIGHT, Resources.Text_LowBlueLightDescription },
                {PictureModes.HP_ENHANCE, Resources.Text_HpEnhanceDescription},
                
            };

            // The HP_ENHANCE entry here is only the starting image; ShowModeDetail replaces it
            // with the picture for the current enhance level.
            _modePreviewImageTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.STANDARD,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png" },
                { PictureModes.GAMING,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_gaming mode@3x.png" },
                { PictureModes.MOVIE,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_movie mode@3x.png" },
                { PictureModes.WARM, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_warm mode@3x.png" },
                { PictureModes.COOL,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_cool mode@3x.png" },
                { PictureModes.NATIVE, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png"},
                { PictureModes.LOW_BLUE_LIGHT, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_low blue light mode@3x.png"},
                { PictureModes.HP_ENHANCE, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png"},
               
            };

            // Only LOW, MEDIUM and HIGH are keyed, so EnhanceLevel must hold one of these when
            // HP_ENHANCE is shown, or the lookup throws KeyNotFoundException.
            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>
            {
                {HPEnhanceLevel.LOW, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png" },
                {HPEnhanceLevel.MEDIUM, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-med mode@3x.png" },
                {HPEnhanceLevel.HIGH, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-high mode@3x.png" },
            };
        }

        /// <summary>
        /// Base rules run first, and this override may then tighten them for the enhance case.
        /// </summary>
        protected override void SetCommonButtonStatus()
        {
            base.SetCommonButtonStatus();
            // The extra check applies only when HP_ENHANCE is both the selected mode and the
            // applied mode; otherwise the base result stands.
            if(_currentData==PictureModes.HP_ENHANCE)
            {
                if(_appliedData==_currentData)
                {
                    // Apply and Reset stay enabled only if the slider has moved from the baseline
                    // level. For example, a baseline of MEDIUM and a slider at HIGH enables both,
                    // while returning to MEDIUM disables both.
                    _commonButonTable[CommonButtonAction.Apply].MenuEnabled = EnhanceLevel == _lastEnhanceLevel ? false : true;
                    _commonButonTable[CommonButtonAction.Reset].MenuEnabled= EnhanceLevel == _lastEnhanceLevel ? false : true;
                }
                
            }
        }

        protected override void ShowModeDetail(PictureModes mode)
        {
            // The base call sets the default preview first, so the level-specific image below
            // overrides it.
            base.ShowModeDetail(mode);

            if(mode == PictureModes.HP_ENHANCE)
            {
                PreviewImage = _enhancePreviewImageTable[EnhanceLevel];
            }
            // The slider is shown only for HP_ENHANCE and is hidden again whenever any other mode
            // is shown.
            EnhanceSliderVisible = mode == PictureModes.HP_ENHANCE;
        }

        /// <summary>
        /// Being async void, this returns to the navigation caller at the await, so the level
        /// arrives after the base navigation work has finished.
        /// </summary>
        public override  async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The flag stays raised across both the base navigation and the level read, and is
            // cleared only after the level is stored.
            _isRefreshing = true;

            base.OnNavigatedTo(navigationContext);

            // The live level and the baseline get the same value, so right after loading the
            // enhance comparison leaves Apply and Reset disabled.
            EnhanceLevel = _lastEnhanceLevel=  (await _model.GetHPEnhanceLevel());

            _isRefreshing= false;  
        }
    }
}

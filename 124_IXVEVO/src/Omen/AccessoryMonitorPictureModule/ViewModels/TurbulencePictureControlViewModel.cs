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
    /// <summary>
    /// Picture mode screen that adds an HPEnhance intensity level with its own previews.
    /// </summary>
    public class TurbulencePictureControlViewModel : AccessoryMonitorPictureBaseViewModel
    {
        public TurbulencePictureControlViewModel(IAnalyticsService analyticsService)
            : base(analyticsService)
        {
        }

        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {

            return new ObservableCollection<IMenuItem>()
            {
                GetModeMenu(Resources.Text_Standard,PictureModes.Standard),
                GetModeMenu(Resources.Text_Gaming, PictureModes.Gaming),
                GetModeMenu(Resources.Text_Movie, PictureModes.Movie),
                GetModeMenu(Resources.Text_Warm, PictureModes.Warm),
                GetModeMenu(Resources.Text_Cool, PictureModes.Cool),
                GetModeMenu(Resources.Text_Native, PictureModes.Native),
                GetModeMenu(Resources.Text_LowBlueLight, PictureModes.LowBlueLight),
                GetModeMenu(Resources.Text_HpEnhance, PictureModes.HPEnhance)

            };
        }

        protected override void GetModeDisplayContent()
        {
            // Every mode in the menu needs an entry in each of these tables.
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>
            {
                {PictureModes.Standard,Resources.Text_StandardMode },
                {PictureModes.Gaming, Resources.Text_GamingMode },
                {PictureModes.Movie, Resources.Text_MovieMode },
                {PictureModes.Warm, Resources.Text_WarmMode},
                {PictureModes.Cool, Resources.Text_CoolMode },
                {PictureModes.Native, Resources.Text_NativeMode },
                {PictureModes.LowBlueLight, Resources.Text_LowBlueLightMode },
                {PictureModes.HPEnhance, Resources.Text_HpEnhanceMode},
                

            };

            _modeDescriptionTable = new Dictionary<PictureModes, string>
            {
                {PictureModes.Standard,Resources.Text_StandardDescription },
                {PictureModes.Gaming, Resources.Text_GamingDescription },
                {PictureModes.Movie, Resources.Text_MovieDescription },
               
                {PictureModes.Warm, Resources.Text_WarmDescription },
                {PictureModes.Cool, Resources.Text_CoolDescription },
                {PictureModes.Native, Resources.Text_NativeDescription },
                {PictureModes.LowBlueLight, Resources.Text_LowBlueLightDescription },
                {PictureModes.HPEnhance, Resources.Text_HpEnhanceDescription},
                
            };

            // The HPEnhance entry here is the low-level image, and Native reuses the standard
            // image.
            _modePreviewImageTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.Standard,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png" },
                { PictureModes.Gaming,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_gaming mode@3x.png" },
                { PictureModes.Movie,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_movie mode@3x.png" },
                { PictureModes.Warm, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_warm mode@3x.png" },
                { PictureModes.Cool,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_cool mode@3x.png" },
                { PictureModes.Native, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png"},
                { PictureModes.LowBlueLight, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_low blue light mode@3x.png"},
                { PictureModes.HPEnhance, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png"},
               
            };

            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>
            {
                {HPEnhanceLevel.LOW, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png" },
                {HPEnhanceLevel.MEDIUM, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-med mode@3x.png" },
                {HPEnhanceLevel.HIGH, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-high mode@3x.png" },
            };
        }

        protected override void SetCommonButtonStatus()
        {
            base.SetCommonButtonStatus();
            // Only the applied HPEnhance mode is overridden here. In every other case the base
            // button state stands.
            if(_currentData==PictureModes.HPEnhance)
            {
                if(_appliedData==_currentData)
                {
                    // Apply and Reset are enabled only when the slider differs from the level last
                    // read from the device. For example, device Medium and slider High enables
                    // both, and moving back to Medium disables them again.
                    _commonButonTable[CommonButtonAction.Apply].MenuEnabled = EnhanceLevel == _lastEnhanceLevel ? false : true;
                    _commonButonTable[CommonButtonAction.Reset].MenuEnabled= EnhanceLevel == _lastEnhanceLevel ? false : true;
                }
                
            }
        }

        protected override void ShowModeDetail(PictureModes mode)
        {
            base.ShowModeDetail(mode);

            if(mode == PictureModes.HPEnhance)
            {
                // The base call runs first, so this level image replaces the static HPEnhance
                // preview. EnhanceLevel must be Low, Medium or High, or the lookup throws.
                PreviewImage = _enhancePreviewImageTable[EnhanceLevel];
            }
            EnhanceSliderVisible = mode == PictureModes.HPEnhance;
        }

        public override  async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The flag stays set through base navigation and the device read, and is cleared only
            // after EnhanceLevel and _lastEnhanceLevel hold the device value.
            _isRefreshing = true;

            base.OnNavigatedTo(navigationContext);

            // Both fields get the same device value, so Apply and Reset start disabled and enable
            // only once the slider moves away from it.
            EnhanceLevel = _lastEnhanceLevel=  (await _model.GetHPEnhanceLevel());

            _isRefreshing= false;  
        }
    }
}

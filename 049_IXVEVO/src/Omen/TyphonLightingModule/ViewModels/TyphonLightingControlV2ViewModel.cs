/*
 * Lets the user pick one of three chassis lighting modes (static, animation, off) and shows the
 * matching settings view by Prism navigation into the TyphonLightingRegion. A menu click parses
 * the item's MenuData back into a LightingModeV2, stores it in _myMode and navigates to the view
 * name mapped for that mode. OnNavigatedTo repeats that navigation, so returning to the page shows
 * the view for the last stored mode. A chassis lighting default-data event folds the saved
 * LightingMode into a LightingModeV2 and checks the matching menu item. Leaving the page sends
 * empty navigation requests to the settings region and both color-picker regions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.TyphonLightingModule.Models;
using IXVEVO.Omen.TyphonLightingModule.Properties;
using IXVEVO.Omen.TyphonLightingModule.Views;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    public class TyphonLightingControlV2ViewModel : BindableBase, IViewModelBase, INavigationAware
    {
        private IRegionManager _regionManager;
        private string _modeDescription;
        /// <summary>
        /// Last selected mode; set by menu clicks and by the default-data event, and read by
        /// OnNavigatedTo to pick which view to show.
        /// </summary>
        private LightingModeV2 _myMode;
        private ITyphonLightingModel _typhonLightingModel;
        /// <summary>
        /// Maps each mode to the registered view name passed to RequestNavigate; the lookups use
        /// the indexer, which throws KeyNotFoundException for a mode with no entry here.
        /// </summary>
        private Dictionary<LightingModeV2, string> chassisLightingSettingControlList;
        private IMenuItem _moduleHeader;
        private ObservableCollection<IMenuItem> _modeMenuCollection;
        private DelegateCommand<string> _modeMenuClickCommand;

        public TyphonLightingControlV2ViewModel(
            ITyphonLightingModel typhonLightingModel, IRegionManager regionManager)
        {
            _typhonLightingModel = typhonLightingModel;
            _regionManager = regionManager;
            ModuleHeader = ModuleHeaderItem;
            // RefreshLastSetting indexes ModeMenuCollection, which is assigned at the end of this
            // constructor.
            OmenPubSubEventBase<ChassisLightingEvents<ChassisLightingDefaultData>, ChassisLightingDefaultData>.Instance.Subscribe(RefreshLastSetting);

            chassisLightingSettingControlList = new Dictionary<LightingModeV2, string>();
            chassisLightingSettingControlList[LightingModeV2.StaticColor] = "ChassisStaticColorControlV2";
            chassisLightingSettingControlList[LightingModeV2.Off] = "ChassisOffControlV2";
            chassisLightingSettingControlList[LightingModeV2.Animation] = "ChassisAnimationColorControlV2";

            // Each of the three items gets the same ModeMenuClickCommand instance, so clicks
            // differ only by their MenuData string.
            ModeMenuCollection = GetModeMenuCollection();
        }

        private void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
            // Older LightingMode values are folded into the three V2 modes: ColorLoop,
            // SystemVitals and AudioPulse all become Animation. Enum.Parse accepts either a name
            // or a numeric string from obj.Mode's text, and a mode not listed below leaves _myMode
            // unchanged.
            switch ((LightingMode)Enum.Parse(typeof(LightingMode), obj.Mode.ToString()))
            {
                case LightingMode.StaticColor:
                    _myMode = LightingModeV2.StaticColor;
                    break;
                case LightingMode.ColorLoop:
                case LightingMode.SystemVitals:
                case LightingMode.AudioPulse:
                    _myMode = LightingModeV2.Animation;
                    break;
                case LightingMode.OFF:
                    _myMode = LightingModeV2.Off;
                    break;
            }

            // The mode cast to int is used as a position in ModeMenuCollection, so LightingModeV2
            // values must match the item order built in GetModeMenuCollection: StaticColor,
            // Animation, Off.
            ModeMenuCollection[(int)_myMode].MenuChecked = true;
        }

        public IMenuItem ModuleHeader
        {
            get => _moduleHeader;
            set => SetProperty(ref _moduleHeader, value);
        }

        /// <summary>
        /// Builds a fresh MenuItem on each read; the constructor reads it once to fill
        /// ModuleHeader.
        /// </summary>
        public IMenuItem ModuleHeaderItem => new MenuItem
        {
            MenuName = Resources.Text_Lighting,
            MenuStyle = System.Windows.Application.Current.Resources["SystemMenuButtonStyle"] as System.Windows.Style
        };

        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }

        public string ModeMenuLabel
        {
            get => Resources.Text_Mode;
            set { }
        }

        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        public string ModeDescription
        {
            get => _modeDescription;
            set => SetProperty(ref _modeDescription, value);
        }

        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set => SetProperty(ref _modeMenuCollection, value);
        }

        /// <summary>
        /// Created on first access, which happens inside GetModeMenuCollection during construction.
        /// </summary>
        DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuClick));

        private ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem
                    {
                        MenuName = Resources.Text_StaticCapital,
                        MenuCommand = ModeMenuClickCommand,
                        MenuData = LightingModeV2.StaticColor.ToString(),
                        MenuStyle = System.Windows.Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as System.Windows.Style,
                        MenuGroupName = "TyphonV2Mode"
                    },
                new MenuItem
                    {
                        MenuName = Resources.Text_AnimationCapital,
                        MenuCommand = ModeMenuClickCommand,
                        MenuData = LightingModeV2.Animation.ToString(),
                        MenuStyle = System.Windows.Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as System.Windows.Style,
                        MenuGroupName = "TyphonV2Mode"
                    },
                new MenuItem
                    {
                        MenuName = Resources.Text_OffCapital,
                        MenuCommand = ModeMenuClickCommand,
                        MenuData = LightingModeV2.Off.ToString(),
                        MenuStyle = System.Windows.Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as System.Windows.Style,
                        MenuGroupName = "TyphonV2Mode"
                    }
            };
        }

        /// <summary>
        /// obj is the MenuData string, an enum name such as "Animation", which Enum.Parse turns
        /// back into the mode before its view name is looked up.
        /// </summary>
        private void ModeMenuClick(string obj)
        {
            _myMode = (LightingModeV2)Enum.Parse(typeof(LightingModeV2), obj);
            _regionManager.RequestNavigate("TyphonLightingRegion", chassisLightingSettingControlList[_myMode]);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _regionManager.RequestNavigate("TyphonLightingRegion", chassisLightingSettingControlList[_myMode]);
        }
        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view, so
        /// _myMode is kept across leaving and coming back.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Empty navigation requests go to the settings region and to both color-picker regions
            // whenever this page is navigated away from.
            _regionManager.RequestNavigate("TyphonLightingRegion", string.Empty);
            _regionManager.RequestNavigate("BasicAdvColorPickerRegion", string.Empty);
            _regionManager.RequestNavigate("AnimationColorPickerRegion", string.Empty);
        }
    }
}

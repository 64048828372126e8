/*
 * View model for a monitor lighting page that offers three modes (Static, Animation, Off) on top
 * of a shared base view model. The constructor sets the module and region names and builds a
 * one-item lighting bar. InitialLightingData maps each offered mode to the view shown for it and
 * fills the applied and current lighting dictionaries with copies of the model's defaults. When
 * lighting info arrives, ReceivedLightingInfo recolours the bar item and then passes the info to
 * the base class. Each navigation to the page re-checks the connected display count to decide
 * whether the warning page shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Regions;
using ResourcesAccessoryCommon = IXVEVO.Omen.AccessoryMonitorLightingModule.Properties.Resources;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public class KimuraLightingControlViewModel:AccessoryMonitorLightingControlBaseViewModel
    {
        private bool _warningPageVisible = false;
        private ObservableCollection<LightingZoneMenuItem> _lightingBarItem;

        public KimuraLightingControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService) : base(regionManager, analyticsService)
        {
            _moduleName = GaConstants.ModuleNameKimura;
            _lightingRegion = "KimuraLightingRegion";
            // The bar is built here so that LightingBarItem[0] already exists when
            // ReceivedLightingInfo writes to it.
            LightingBarItem = GetLightingBarItem();
        }

        public ObservableCollection<LightingZoneMenuItem> LightingBarItem
        {
            get => _lightingBarItem;
            set => SetProperty(ref _lightingBarItem, value);
        }

        public bool WarningPageVisible
        {
            get => _warningPageVisible;
            set => SetProperty(ref _warningPageVisible, value);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            // This is recomputed on every navigation, so the warning appears whenever the
            // connected list is empty at that moment.
            WarningPageVisible = AccessoryDisplayHelper.Instance.ConnectedKimura_DP.Count == 0;
        }

        protected override void InitialLightingData()
        {
            // Each mode maps to the name of the view shown for it; only Animation uses a
            // Kimura-specific view.
            _lightingControlList = new Dictionary<LightingMode, string>()
            {
                { LightingMode.Static, "StaticLightingControl" },
                { LightingMode.Animation, "KimuraAnimationLightingControl" },
                { LightingMode.Off, "OffLightingControl" },
            };

            AppliedLightingInfo = new Dictionary<LightingMode, AccessoryMonitorLightingInfo>();
            CurrentLightingInfo= new Dictionary<LightingMode, AccessoryMonitorLightingInfo>();

            // Every LightingMode except None and CustomizedStatic gets an entry, so the model's
            // defaults must hold a value for each of those modes.
            foreach (var mode in (LightingMode[])Enum.GetValues(typeof(LightingMode)))
            {
                switch (mode)
                {
                    case LightingMode.None:
                        continue;
                    case LightingMode.CustomizedStatic:
                        continue;
                    default:                        
                        // Applied and Current each receive their own Clone of the default rather
                        // than sharing one object.
                        AppliedLightingInfo.Add(mode, _model.GetDefaultLightingInfo()[mode].Clone() as AccessoryMonitorLightingInfo);
                        CurrentLightingInfo.Add(mode, _model.GetDefaultLightingInfo()[mode].Clone() as AccessoryMonitorLightingInfo);
                        break;
                }
            }
        }

        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            var menuGroup = nameof(ResourcesAccessoryCommon.KimuraLightingMode);

            return new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    // Static is checked at start, and the three items share one group name.
                    // MenuData passes the mode's enum name as a string to ModeMenuClickCommand.
                    MenuName = ResourcesAccessoryCommon.Text_Static,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Static.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = menuGroup,
                    MenuChecked = true
                },
                new MenuItem()
                {
                    MenuName = ResourcesAccessoryCommon.Text_Animation,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Animation.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = menuGroup
                },
                new MenuItem()
                {
                    MenuName = ResourcesAccessoryCommon.Text_Off,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Off.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuGroupName = menuGroup
                }
            };            
        }

        protected override async Task ReceivedLightingInfo(AccessoryMonitorLightingInfo info, bool isModeChange = false)
        {
            // If the incoming data is not ColorDataInfo, including when it is null, the bar falls
            // back to the colour currently held for Static mode.
            if (!(info.Data is ColorDataInfo color))
            {
                var staticColor = (CurrentLightingInfo[LightingMode.Static].Data as ColorDataInfo).ColorInfo;
                LightingBarItem[0].MenuPolygonBrush = new SolidColorBrush(staticColor);
            }
            else
            {
                Color solidColor = color.GetColor();
                LightingBarItem[0].MenuPolygonBrush = new SolidColorBrush(solidColor);
            }
            // The caller's isModeChange is not forwarded, so the base call always receives false.
            await base.ReceivedLightingInfo(info,false);
        }
        private ObservableCollection<LightingZoneMenuItem> GetLightingBarItem()
        {
            return new ObservableCollection<LightingZoneMenuItem>()
            {
                new LightingZoneMenuItem()
                {
                    // The bar starts with the application's "RedColor" brush until lighting info
                    // arrives.
                    MenuPolygonBrush= Application.Current.Resources["RedColor"] as SolidColorBrush,
                    MenuStyle=AccessoryMonitorLightingHelper.ResourceDictionary["LightingBarItemStyle"] as Style
                },
            };
        }
    }
}

/*
 * Drives the lighting page of the Crash monitor on the shared V2 lighting base view model. It
 * keeps a single Center zone, points the base at the Crash lighting region, and builds a mode menu
 * offering Static, Animation and Off. Each mode item sends clicks to the inherited
 * ModeMenuClickCommand and carries the mode's enum name as its data.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Mew;
using System.Collections.Generic;
using HP1 = IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;
using Prism.Regions;
using System.Windows;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Crash
{
    public class CrashLightingControlViewModel : AccessoryMonitorLightingControlBaseViewModelV2
    {
        /// <summary>
        /// Center is the only key in the zone dictionary below, so the default zone and the sole
        /// zone are the same.
        /// </summary>
        protected override LightingZone DefaultZone { get { return LightingZone.Center; } }
        /// <summary>
        /// One entry only: the Crash monitor is modeled as a single zone, starting from an empty
        /// LightingZoneData.
        /// </summary>
        private Dictionary<LightingZone, LightingZoneData> _lightingInfoDataSet = new Dictionary<LightingZone, LightingZoneData>()
        {
            { LightingZone.Center, new LightingZoneData() },
        };
        public override Dictionary<LightingZone, LightingZoneData> LightingInfoDataSet
        {
            get => _lightingInfoDataSet;
            // Replacing the whole dictionary goes through SetProperty and raises change
            // notification; editing its entries in place does not pass through this setter.
            set => SetProperty(ref _lightingInfoDataSet, value);
        }
        public override string LightingType => "Crash";
        /// <summary>
        /// After the base constructor has run, this body sets the inherited region name to the
        /// Crash region and starts on the Center zone.
        /// </summary>
        public CrashLightingControlViewModel(IRegionManager regionManager) : base(regionManager)
        {
            _lightingRegion = AccessoryMonitorLightingConst.CrashLightingRegion;
            _currentZone = DefaultZone;
        }
        /// <summary>
        /// All three items share the same group name, and only Static sets MenuChecked, so Static
        /// is the item marked checked when the menu is built.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            var menuGroupName = "AllStarsLightingMode";
            var lightingModeCollection = new ObservableCollection<IMenuItem>()
            {
                new MenuItem
                {
                    MenuName = HP1.Resources.Text_Static,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Static.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-static-inactive.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-static-active.png",
                    MenuEnabled = true,
                    MenuVisibility = true,
                    MenuGroupName= menuGroupName,
                    MenuChecked= true
                },
                new MenuItem
                {
                    MenuName = HP1.Resources.Text_Animation,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Animation.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-animation-inactive.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-animation-active.png",
                    MenuEnabled = true,
                    MenuVisibility = true,
                    MenuGroupName= menuGroupName
                },
                new MenuItem
                {
                    MenuName = HP1.Resources.Text_Off,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Off.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-off-inactive.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-off-active.png",
                    MenuEnabled = true,
                    MenuVisibility = true,
                    MenuGroupName= menuGroupName
                }
            };

            return lightingModeCollection;
        }
    }
}

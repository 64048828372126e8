/*
 * Lighting control view for MegaDrive, set up as a single-zone device. The zone data set holds
 * only LightingZone.Single, and the constructor points the region name and current zone at that
 * zone. The mode menu offers Static, Animation and Off. All three items share one group and send
 * their mode name as a string to ModeMenuClickCommand, which the base view handles.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Regions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.MegaDrive
{
    public class MegaDriveLightingControlViewModel : AccessoryMonitorLightingControlBaseViewModelV2
    {
        /// <summary>
        /// Holds exactly one entry, keyed by the same zone that DefaultZone returns. Lookups by
        /// _currentZone therefore find data only while it stays Single.
        /// </summary>
        private Dictionary<LightingZone, LightingZoneData> _lightingInfoDataSet = new Dictionary<LightingZone, LightingZoneData>()
        {
            { LightingZone.Single, new LightingZoneData() },
        };

        public override Dictionary<LightingZone, LightingZoneData> LightingInfoDataSet
        {
            get => _lightingInfoDataSet;
            // SetProperty replaces the whole dictionary and raises the change notification, so
            // bindings see a newly assigned set.
            set => SetProperty(ref _lightingInfoDataSet, value);
        }

        public override string LightingType => "MegaDrive";
        /// <summary>
        /// The constructor reads this value to seed _currentZone, so changing it also changes the
        /// starting zone.
        /// </summary>
        protected override LightingZone DefaultZone => LightingZone.Single;

        public MegaDriveLightingControlViewModel(IRegionManager regionManager) : base(regionManager)
        {
            _lightingRegion = "MegaDriveLightingRegion";
            // DefaultZone is expression-bodied, so calling it here does not depend on any field
            // having been set first.
            _currentZone = DefaultZone;
        }

        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            // All three items share this group name, so they act as one choice set. Static is the
            // only item created with MenuChecked true, which makes it the initial selection.
            string groupName = "AllStarsLightingMode";
            return new ObservableCollection<IMenuItem>()
            {
                new MenuItem()
                {
                    // Each item's MenuData is the LightingMode name, and ModeMenuClickCommand
                    // receives it as a string. The image pair swaps the icon between its inactive
                    // and pressed states.
                    MenuName = Resources.Text_Static,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Static.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-static-inactive.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-static-active.png",
                    MenuEnabled = true,
                    MenuVisibility = true,
                    MenuGroupName = groupName,
                    MenuChecked = true,
                },
                new MenuItem()
                {
                    MenuName = Resources.Text_Animation,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Animation.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-animation-inactive.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-animation-active.png",
                    MenuEnabled = true,
                    MenuVisibility = true,
                    MenuGroupName = groupName,
                },
                new MenuItem()
                {
                    MenuName = Resources.Text_Off,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Off.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-off-inactive.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-lighting-off-active.png",
                    MenuEnabled = true,
                    MenuVisibility = true,
                    MenuGroupName = groupName,
                },
            };
        }
    }
}

/*
 * Builds the lighting panel for a chassis whose zones depend on the hardware. Logo is always
 * present, and the OrisaLightingHelper flags for front fan, internal light bar, CPU fan and liquid
 * cooler decide which other zones, chassis picture and button styles appear. IsTwoZone,
 * IsThreeZone and IsFourZone are computed from those flags on every read. They steer both the zone
 * buttons and the published combo box entries, so the two lists follow the same rules. Button
 * styles switch between side and perspective variants depending on whether a CPU zone exists.
 */
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.ArticunoLightingModule.Views.Orisa.Chassis;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.OrisaLightingModule.ViewModels;
using Prism.Events;
using Prism.Mvvm;
using System.Windows;
using System.Collections.ObjectModel;
using ArticunoLightingHelper = IXVEVO.Omen.ArticunoLightingModule.Models.ArticunoLightingHelper;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Orisa
{
    public class OrisaChassisLightingControlViewModel : LightingControlBaseViewModel
    {
        #region LightingControlBaseViewModel
        /// <summary>
        /// Recomputed on every read: a new view is created each time from the current flags, and
        /// the field keeps only the latest one. There is no setter, so this property raises no
        /// change notification itself.
        /// </summary>
        public UIElement ChassisControl
        {
            get
            {
                // The front fan is checked first, then the internal light bar; within each branch
                // a liquid cooler wins over a CPU fan. Example: a front fan with both a cooler and
                // a CPU fan gives LogoBarFrontFanCooler.
                if (OrisaLightingHelper.IsSupportFrontFan)
                {
                    if (OrisaLightingHelper.IsSupportLiquidCooler)
                    {
                        _chassisControl = new LogoBarFrontFanCooler();
                    }
                    else if (OrisaLightingHelper.IsSupportCPUFan)
                    {
                        _chassisControl = new LogoBarFrontFanCpuFan();
                    }
                    else
                    {
                        _chassisControl = new LogoBarFrontFan();
                    }
                }
                else if (OrisaLightingHelper.IsSupportInternalLightBar)
                {
                    if (OrisaLightingHelper.IsSupportLiquidCooler)
                    {
                        _chassisControl = new LogoBarCooler();
                    }
                    else if (OrisaLightingHelper.IsSupportCPUFan)
                    {
                        _chassisControl = new LogoBarCpuFan();
                    }
                    else
                    {
                        _chassisControl = new LogoBar();
                    }
                }
                else
                {
                    // With no front fan and no light bar, the logo-only view is used whatever the
                    // CPU and cooler flags say.
                    _chassisControl = new Logo();
                }
                return _chassisControl;
            }
        }
        /// <summary>
        /// This initial Logo instance is replaced on the first read of ChassisControl.
        /// </summary>
        UIElement _chassisControl = new Logo();

        /// <summary>
        /// A liquid cooler counts as a CPU zone just as a CPU fan does.
        /// </summary>
        bool IsSupportCpuZone => OrisaLightingHelper.IsSupportCPUFan || OrisaLightingHelper.IsSupportLiquidCooler;

        /// <summary>
        /// Two zones means Logo plus InternalBar: a light bar with no front fan and no CPU zone.
        /// </summary>
        public bool IsTwoZone => !OrisaLightingHelper.IsSupportFrontFan && OrisaLightingHelper.IsSupportInternalLightBar && !IsSupportCpuZone;

        /// <summary>
        /// True for a front fan without a CPU zone, or for a CPU zone without a front fan. Example:
        /// a CPU fan alone makes IsSupportCpuZone true with no front fan, so this is true.
        /// </summary>
        public bool IsThreeZone => OrisaLightingHelper.IsSupportFrontFan ? !IsSupportCpuZone : IsSupportCpuZone;

        /// <summary>
        /// At most one of the three zone flags holds at a time. All three are false only when there
        /// is no front fan, light bar or CPU zone, which leaves Logo alone.
        /// </summary>
        public bool IsFourZone => OrisaLightingHelper.IsSupportFrontFan && IsSupportCpuZone;

        /// <summary>
        /// Zone items exposed for binding; each reads _lightingZoneItems by its zone key.
        /// </summary>
        public LightingZoneItem LogoZoneItem => _lightingZoneItems[LightingZone.Logo];

        public LightingZoneItem LightBarZoneItem => _lightingZoneItems[LightingZone.InternalBar];

        public LightingZoneItem FrontFanZoneItem => _lightingZoneItems[LightingZone.FrontFan];

        public LightingZoneItem CpuZoneItem => _lightingZoneItems[LightingZone.CpuFan];

        public OrisaChassisLightingControlViewModel(IArticunoLightingControlModel model, IEventAggregator eventAggregator) : base(model, eventAggregator)
        {
        }

        protected override ObservableCollection<IMenuItem> GetZoneButtonCollection()
        {
            var groupName = "zoneButton";
            var collection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    // Button labels number the zones in display order; every button is enabled,
                    // checked and in the same group.
                    MenuName = "1",
                    MenuCommand = ZoneButtonClickCommand,
                    MenuData = LightingZone.Logo.ToString(),
                    MenuStyle = GetZoneButtonStyle(LightingZone.Logo),
                    MenuEnabled = true,
                    MenuGroupName = groupName,
                    MenuChecked = true,
                    MenuVisibility = true,
                }
            };
            // All four candidate buttons are built up front, and only those matching the zone
            // flags are added below.
            var lightingForDownItem = new MenuItem
            {
                MenuName = "2",
                MenuCommand = ZoneButtonClickCommand,
                MenuData = LightingZone.InternalBar.ToString(),
                MenuStyle = GetZoneButtonStyle(LightingZone.InternalBar),
                MenuEnabled = true,
                MenuGroupName = groupName,
                MenuChecked = true,
                MenuVisibility = true,
            };
            var frontFanItem = new MenuItem
            {
                MenuName = "3",
                MenuCommand = ZoneButtonClickCommand,
                MenuData = LightingZone.FrontFan.ToString(),
                MenuStyle = GetZoneButtonStyle(LightingZone.FrontFan),
                MenuEnabled = true,
                MenuGroupName = groupName,
                MenuChecked = true,
                MenuVisibility = true,
            };
            var cpuZoneItem = new MenuItem
            {
                MenuName = OrisaLightingHelper.IsSupportFrontFan ? "4" : "3",
                MenuCommand = ZoneButtonClickCommand,
                MenuData = LightingZone.CpuFan.ToString(),
                MenuStyle = GetZoneButtonStyle(LightingZone.CpuFan),
                MenuEnabled = true,
                MenuGroupName = groupName,
                MenuChecked = true,
                MenuVisibility = true,
            };
            // Example: a front fan plus a CPU fan makes IsFourZone true and gives buttons 1 Logo,
            // 2 InternalBar, 3 FrontFan and 4 CpuFan. When none of the flags hold, only the Logo
            // button is returned.
            if (IsTwoZone)
            {
                collection.Add(lightingForDownItem);
            }
            else if (IsThreeZone)
            {
                // Three-zone layouts always include the light bar button, then either the front
                // fan or the CPU button depending on whether a front fan exists.
                collection.Add(lightingForDownItem);
                if (OrisaLightingHelper.IsSupportFrontFan)
                {
                    collection.Add(frontFanItem);
                }
                else
                {
                    collection.Add(cpuZoneItem);
                }
            }
            else if (IsFourZone)
            {
                collection.Add(lightingForDownItem);
                collection.Add(frontFanItem);
                collection.Add(cpuZoneItem);
            }
            return collection;
        }

        /// <summary>
        /// Picks a resource key for the zone and looks it up in
        /// ArticunoLightingHelper.ResourceDictionary; the as cast yields null if the resource found
        /// is not a Style.
        /// </summary>
        protected Style GetZoneButtonStyle(LightingZone zone)
        {
            string key = string.Empty;
            // Same test as IsSupportCpuZone: with a CPU fan or liquid cooler the side-view styles
            // are used, otherwise the perspective styles.
            var supportCpu = OrisaLightingHelper.IsSupportCPUFan || OrisaLightingHelper.IsSupportLiquidCooler;
            switch (zone)
            {
                case LightingZone.Logo:
                    key = supportCpu ? "OrisaLogo_Side" : "OrisaLogo_Perspective";
                    break;
                case LightingZone.InternalBar:
                    key = supportCpu ? "OrisaLightBar_Side" : "OrisaLightBar_Perspective";
                    break;
                case LightingZone.FrontFan:
                    key = supportCpu ? "OrisaFrontFan_Side" : "OrisaFrontFan_Perspective";
                    break;
                case LightingZone.CpuFan:
                    // One style serves the CPU button, which is added to the list only when a CPU
                    // zone exists.
                    key = "OrisaCpuZone";
                    break;
                default: break;
            }
            return ArticunoLightingHelper.ResourceDictionary[key] as Style;
        }

        protected override ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            return new ObservableCollection<IMenuItem>();
        }
        #endregion

        protected override void UpdateUIConfiguration(LightingChangedData obj)
        {
            // The obj argument is not read. Entries are rebuilt from the zone flags on each call,
            // using zone names as MenuData in the same order as the zone buttons.
            var combox = new ObservableCollection<IMenuItem> { new MenuItem { MenuData = "Logo", MenuVisibility = true } };
            var downItem = new MenuItem
            {
                MenuData = "InternalBar",
                MenuVisibility = true,
            };
            var upItem = new MenuItem
            {
                MenuData = "FrontFan",
                MenuVisibility = true,
            };
            var cpuItem = new MenuItem
            {
                MenuData = "CpuFan",
                MenuVisibility = true,
            };
            if (IsTwoZone)
            {
                combox.Add(downItem);
            }
            else if (IsThreeZone)
            {
                combox.Add(downItem);
                if (OrisaLightingHelper.IsSupportFrontFan)
                {
                    combox.Add(upItem);
                }
                else
                {
                    combox.Add(cpuItem);
                }
            }
            else if (IsFourZone)
            {
                combox.Add(downItem);
                combox.Add(upItem);
                combox.Add(cpuItem);
            }
            // ComboBoxVisible is true only for two-, three- and four-zone layouts, so a logo-only
            // chassis publishes one entry with the combo box hidden; brightness is always shown.
            OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance
                .Publish(new LightingChangedData
                {
                    UpdateUIConfiguration = true,
                    ComboBoxItemSource = combox,
                    LightingType = _lightingType,
                    ComboBoxVisible = (IsTwoZone || IsThreeZone || IsFourZone),
                    BrightnessVisible = true,
                    Broadcaster = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.OrisaChassis
                });
        }
    }
}

/*
 * Builds the row of lighting-type buttons (chassis, RGB, ARGB, memory and their variants) for the
 * current device and decides whether the row is shown at all. The constructor wraps the caller's
 * callback in one shared command. GetTypeMenuCollection then has GetTypeByPlatform and
 * GetTypeByComponent, in that order, append LightingType values to one list, turns each value into
 * a MenuItem through GetTypeMenu, and finally calls UpdateTypeMenuVisibility. Every decision reads
 * the shared DeviceModel, so the menu reflects the device state at construction time. The margin
 * properties pick a compact or a regular layout from a flag fixed in the constructor.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class LightingTypeButtonViewModel : BindableBase
    {
        #region Property
        /// <summary>
        /// Created once in the constructor and copied into every menu item, so all buttons invoke
        /// the same callback, each with its own MenuData string.
        /// </summary>
        private DelegateCommand<string> _typeMenuClickCommand;
        private Visibility _typeCollectionVisibility;
        /// <summary>
        /// Selects the compact margins in the TextMargin and ItemMargin getters; only the
        /// constructor sets it.
        /// </summary>
        private bool _isSmallMargin = false;
        /// <summary>
        /// Regular and compact margin pairs; the getters below return one pair or the other
        /// depending on _isSmallMargin.
        /// </summary>
        private Thickness _textMargin = new Thickness(176, 18, 0, 0);
        private Thickness _itemMargin = new Thickness(176, 14, 0, 0);
        private Thickness _smallTextMargin = new Thickness(48, 12, 0, 0);
        private Thickness _smallItemMargin = new Thickness(48, 8, 0, 0);
        /// <summary>
        /// Filled once by GetTypeMenuCollection, in the order the type list was built; it is
        /// protected, so derived view models can reach it.
        /// </summary>
        protected ObservableCollection<IMenuItem> _typeMenuCollection = new ObservableCollection<IMenuItem>() { };
        #endregion

        #region Constructor
        /// <summary>
        /// The command must exist before GetTypeMenuCollection runs, because GetTypeMenu copies
        /// TypeMenuClickCommand into each item; swapping the two lines would give every button a
        /// null command. _isSmallMargin is only read by the margin getters, so setting it last does
        /// not affect the menu.
        /// </summary>
        public LightingTypeButtonViewModel(Action<string> buttonClickedCallback, bool isSmallMargin = false)
        {
            TypeMenuClickCommand = new DelegateCommand<string>(buttonClickedCallback);
            GetTypeMenuCollection();
            _isSmallMargin = isSmallMargin;
        }
        #endregion
        #region Property
        public ObservableCollection<IMenuItem> TypeMenuCollection { get => _typeMenuCollection; set => SetProperty(ref _typeMenuCollection, value); }
        public DelegateCommand<string> TypeMenuClickCommand { get => _typeMenuClickCommand; set => SetProperty(ref _typeMenuClickCommand, value); }
        public Visibility TypeCollectionVisibility { get => _typeCollectionVisibility; set => SetProperty(ref _typeCollectionVisibility, value); }
        /// <summary>
        /// Returns the compact margin when _isSmallMargin is set and the regular one otherwise; the
        /// setter stores into the regular field.
        /// </summary>
        public Thickness TextMargin
        {
            get
            {
                if (_isSmallMargin)
                {
                    return _smallTextMargin;
                }
                return _textMargin;
            }
            set
            {
                SetProperty(ref _textMargin, value);
            }
        }

        public Thickness ItemMargin
        {
            get
            {
                if (_isSmallMargin)
                {
                    return _smallItemMargin;
                }
                return _itemMargin;
            }
            set
            {
                SetProperty(ref _itemMargin, value);
            }
        }
        #endregion
        #region Method
        /// <summary>
        /// It is public, so callers can recompute after changing an item's MenuVisibility. For
        /// EightZone and KingStonFuryThreeZone the row is always shown, even with a single button.
        /// Otherwise it is shown only when more than one item is visible. A default device with no
        /// extra components yields only Chassis, so the count is 1 and the row collapses. A
        /// FourZone device yields Chassis, RGB and ARGB, so the count is 3 and the row is visible.
        /// </summary>
        public void UpdateTypeMenuVisibility()
        {
            if (DeviceModel.DeviceType == DeviceEnums.DeviceType.EightZone || DeviceModel.DeviceType == DeviceEnums.DeviceType.KingStonFuryThreeZone)
            {
                TypeCollectionVisibility = Visibility.Visible;
                return;
            }

            int visibilityCount = 0;
            foreach (IMenuItem item in TypeMenuCollection)
            {
                if (item.MenuVisibility)
                    visibilityCount++;
            }

            if (visibilityCount > 1)
                TypeCollectionVisibility = Visibility.Visible;
            else
                TypeCollectionVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Appends the base types for the device platform to the caller's list and never clears it.
        /// Device types not listed fall to the default case and get only the Chassis button.
        /// </summary>
        private void GetTypeByPlatform(IList<LightingType> types)
        {
            var deviceType = DeviceModel.DeviceType;
            switch (deviceType)
            {
                case DeviceEnums.DeviceType.FourZone:
                case DeviceEnums.DeviceType.ThreeZoneA:
                    {
                        types.Add(LightingType.Chassis);
                        types.Add(LightingType.RGB);
                        types.Add(LightingType.ARGB);
                        break;
                    }
                // These two device types get only the Gen2 ARGB button, with no chassis entry.
                case DeviceEnums.DeviceType.EightZone:
                case DeviceEnums.DeviceType.KingStonFuryThreeZone:
                    {
                        types.Add(LightingType.ARGB_Gen2);
                        break;
                    }
                case DeviceEnums.DeviceType.ThreeZoneB:
                case DeviceEnums.DeviceType.ThreeZoneC:
                    {
                        types.Add(LightingType.Chassis_V2);
                        break;
                    }
                default:
                    {
                        types.Add(LightingType.Chassis);
                        break;
                    }
            };
        }

        /// <summary>
        /// Appends component-driven types after the platform ones. Kingston memory takes
        /// precedence: when IsKingstonFuryLightingSupport is set, the Adata check is skipped
        /// entirely. Memory_V2 is chosen for the device types that use V2 chassis or Gen2 styling.
        /// Adata support adds a memory button only on ThreeZoneB and ThreeZoneC and adds nothing on
        /// any other type.
        /// </summary>
        private void GetTypeByComponent(IList<LightingType> types)
        {
            // Adds RGB and ARGB on top of whatever the platform step appended.
            if (DeviceModel.IsArticunoChassisLighting)
            {
                types.Add(LightingType.RGB);
                types.Add(LightingType.ARGB);
            }

            if (DeviceModel.IsKingstonFuryLightingSupport)
            {
                var deviceType = DeviceModel.DeviceType;
                if (deviceType == DeviceEnums.DeviceType.EightZone || deviceType == DeviceEnums.DeviceType.KingStonFuryThreeZone
                    || deviceType == DeviceEnums.DeviceType.ThreeZoneB || deviceType == DeviceEnums.DeviceType.ThreeZoneC)
                {
                    types.Add(LightingType.Memory_V2);
                }
                else
                {
                    types.Add(LightingType.Memory);
                }
            }
            else if (DeviceModel.IsAdataLightingSupport)
            {
                var deviceType = DeviceModel.DeviceType;
                if (deviceType == DeviceEnums.DeviceType.ThreeZoneB || deviceType == DeviceEnums.DeviceType.ThreeZoneC)
                    types.Add(LightingType.Memory_V2);
            }
        }

        /// <summary>
        /// The order in the list is the order of the buttons: platform types first, then component
        /// types. Types that GetTypeMenu does not map come back null and are dropped. The
        /// visibility update runs last so that it counts the finished collection.
        /// </summary>
        private void GetTypeMenuCollection()
        {
            IList<LightingType> typeList = new List<LightingType>() { };
            GetTypeByPlatform(typeList);
            GetTypeByComponent(typeList);

            foreach (var type in typeList)
            {
                var menu = GetTypeMenu(type);
                if (menu != null)
                    TypeMenuCollection.Add(menu);
            }

            UpdateTypeMenuVisibility();
        }

        /// <summary>
        /// Maps a LightingType to a configured MenuItem, or returns null for any type without a
        /// case. All items share the group name "lightingType". MenuData is what tells the buttons
        /// apart. Chassis and Chassis_V2 both carry "Chassis", and Memory and Memory_V2 both carry
        /// "Memory", so a receiver of the string cannot tell the variants apart. Only Chassis,
        /// Chassis_V2 and ARGB_Gen2 start checked, and the V2 and Gen2 variants use the
        /// IconMenuStyleV2 resource.
        /// </summary>
        private MenuItem GetTypeMenu(LightingType type)
        {
            MenuItem menu = null;

            switch (type)
            {
                case LightingType.Chassis:
                    {
                        menu = new MenuItem()
                        {
                            MenuName = Resources.Text_Chassis,
                            MenuCommand = TypeMenuClickCommand,
                            MenuData = "Chassis",
                            MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                            MenuGroupName = "lightingType",
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-chassis-inactive.png",
                            MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-chassis-active.png",
                            MenuEnabled = true,
                            MenuChecked = true,
                            MenuVisibility = true,
                            AutomationPropertyName = Resources.Text_Chassis,
                            MenuAutomationId = "LightingChassisButton"
                        };
                        break;
                    }
                case LightingType.Chassis_V2:
                    {
                        // Chassis_V2 reuses the Gen2 ARGB icons and the V2 style but keeps the
                        // chassis text, data and automation id.
                        menu = new MenuItem()
                        {
                            MenuName = Resources.Text_Chassis,
                            MenuCommand = TypeMenuClickCommand,
                            MenuData = "Chassis",
                            MenuStyle = Application.Current.Resources["IconMenuStyleV2"] as Style,
                            MenuGroupName = "lightingType",
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-argb-gen2-inactive.png",
                            MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-argb-gen2-active.png",
                            MenuEnabled = true,
                            MenuChecked = true,
                            MenuVisibility = true,
                            AutomationPropertyName = Resources.Text_Chassis,
                            MenuAutomationId = "LightingChassisButton"
                        };
                        break;
                    }
                case LightingType.RGB:
                    {
                        // RGB and ARGB use the enum name as MenuData, use the same image for the
                        // pressed and unpressed states, and leave MenuChecked at its default.
                        menu = new MenuItem()
                        {
                            MenuName = Resources.Text_RGB_Zones,
                            MenuCommand = TypeMenuClickCommand,
                            MenuData = LightingType.RGB.ToString(),
                            MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                            MenuGroupName = "lightingType",
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-rgb.png",
                            MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-rgb.png",
                            MenuEnabled = true,
                            MenuVisibility = true,
                            AutomationPropertyName = Resources.Text_RGB_Zones,
                            MenuAutomationId = "LightingRGBZonesButton"
                        };
                        break;
                    }
                case LightingType.ARGB:
                    {
                        menu = new MenuItem()
                        {
                            MenuName = Resources.Text_ARGB_Zones,
                            MenuCommand = TypeMenuClickCommand,
                            MenuData = LightingType.ARGB.ToString(),
                            MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                            MenuGroupName = "lightingType",
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-argb.png",
                            MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-argb.png",
                            MenuEnabled = true,
                            MenuVisibility = true,
                            AutomationPropertyName = Resources.Text_ARGB_Zones,
                            MenuAutomationId = "LightingARGBZonesButton"
                        };
                        break;
                    }
                case LightingType.Memory:
                    {
                        menu = new MenuItem()
                        {
                            MenuName = Resources.Text_Memory,
                            MenuCommand = TypeMenuClickCommand,
                            MenuData = "Memory",
                            MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                            MenuGroupName = "lightingType",
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-memory-inactive.png",
                            MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-memory-active.png",
                            MenuEnabled = true,
                            MenuVisibility = true,
                            AutomationPropertyName = Resources.Text_Memory,
                            MenuAutomationId = "LightingMemoryButton"
                        };
                        break;
                    }
                case LightingType.Memory_V2:
                    {
                        menu = new MenuItem()
                        {
                            MenuName = Resources.Text_Memory,
                            MenuCommand = TypeMenuClickCommand,
                            MenuData = "Memory",
                            MenuStyle = Application.Current.Resources["IconMenuStyleV2"] as Style,
                            MenuGroupName = "lightingType",
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-memory-inactive-v2.png",
                            MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-memory-active-v2.png",
                            MenuEnabled = true,
                            MenuVisibility = true,
                            AutomationPropertyName = Resources.Text_Memory,
                            MenuAutomationId = "LightingMemoryButton"
                        };
                        break;
                    }
                case LightingType.ARGB_Gen2:
                    {
                        menu = new MenuItem()
                        {
                            MenuName = Resources.Text_ARGB_Zones,
                            MenuCommand = TypeMenuClickCommand,
                            MenuData = "ARGB_Gen2",
                            MenuStyle = Application.Current.Resources["IconMenuStyleV2"] as Style,
                            MenuGroupName = "lightingType",
                            MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-argb-gen2-inactive.png",
                            MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/Common/icon-zone-argb-gen2-active.png",
                            MenuEnabled = true,
                            MenuChecked = true,
                            MenuVisibility = true,
                            AutomationPropertyName = Resources.Text_ARGB_Zones,
                            MenuAutomationId = "LightingARGBGen2Button"
                        };
                        break;
                    }
                // Unmapped types leave menu null, and GetTypeMenuCollection skips them.
                default:
                    break;
            }

            return menu;
        }
        #endregion
    }
}

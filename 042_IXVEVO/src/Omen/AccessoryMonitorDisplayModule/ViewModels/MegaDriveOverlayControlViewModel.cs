/*
 * Builds the crosshair-style picker for one overlay-control view model by turning the style keys
 * present in the model's default settings into checkbox-styled menu items. Each item carries the
 * inherited click command and its style name as data, so a click passes that name back to the base
 * view model. Which buttons appear depends only on the settings table, while their order, icons
 * and initial checked state are fixed here.
 */
using System.Collections.ObjectModel;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IMenuItem = IXVEVO.Omen.Core.UI.Common.Models.IMenuItem;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// Derives from the shared overlay base and changes only how the crosshair buttons are built.
    /// </summary>
    public class MegaDriveOverlayControlViewModel : AccessoryMonitorOverlayControlBaseViewModel
    {
        public MegaDriveOverlayControlViewModel() : base()
        {

        }

        /// <summary>
        /// Checks five known styles in a fixed order and adds one item per style found in the
        /// table. For example, a table holding only GXPCrosshair0 and GXPCrosshair3 yields two
        /// buttons in that order, and an empty table yields an empty collection.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetCrosshairStyleButtonCollection()
        {
            // The 'as' cast gives null when the resource is not a Style, and every item then gets
            // a null MenuStyle.
            var checkBoxStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as System.Windows.Style;
            var crosshairStyleButtonCollection = new ObservableCollection<IMenuItem>();
            // Buttons appear in the order of these checks (1, 0, 3, 2, 4), not in enum order, so
            // moving a block reorders the UI.
            if (_model.DefaultSettingData.CrosshairStyleTable.ContainsKey(CrosshairStyle.GXPCrosshair1))
            {
                crosshairStyleButtonCollection.Add(new MenuItem()
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.GXPCrosshair1.ToString(),
                    MenuStyle = checkBoxStyle,
                    MenuImage = "pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-2.png",
                    MenuChecked = true,
                });
            }
            if (_model.DefaultSettingData.CrosshairStyleTable.ContainsKey(CrosshairStyle.GXPCrosshair0))
            {
                crosshairStyleButtonCollection.Add(new MenuItem()
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.GXPCrosshair0.ToString(),
                    MenuStyle = checkBoxStyle,
                    MenuImage = "pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-1.png",
                    MenuChecked = true,
                });
            }
            if (_model.DefaultSettingData.CrosshairStyleTable.ContainsKey(CrosshairStyle.GXPCrosshair3))
            {
                // This is the only item that starts unchecked; the other four start checked.
                crosshairStyleButtonCollection.Add(new MenuItem()
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.GXPCrosshair3.ToString(),
                    MenuStyle = checkBoxStyle,
                    MenuImage = "pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-4.png",
                    MenuChecked = false,
                });
            }
            if (_model.DefaultSettingData.CrosshairStyleTable.ContainsKey(CrosshairStyle.GXPCrosshair2))
            {
                crosshairStyleButtonCollection.Add(new MenuItem()
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.GXPCrosshair2.ToString(),
                    MenuStyle = checkBoxStyle,
                    MenuImage = "pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-3.png",
                    MenuChecked = true,
                });
            }
            if (_model.DefaultSettingData.CrosshairStyleTable.ContainsKey(CrosshairStyle.GXPCrosshair4))
            {
                crosshairStyleButtonCollection.Add(new MenuItem()
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.GXPCrosshair4.ToString(),
                    MenuStyle = checkBoxStyle,
                    MenuImage = "pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-5.png",
                    MenuChecked = true,
                });
            }
            // Each call builds and returns a new collection.
            return crosshairStyleButtonCollection;
        }
    }
}

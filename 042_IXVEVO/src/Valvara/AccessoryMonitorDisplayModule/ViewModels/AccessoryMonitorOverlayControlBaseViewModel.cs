/*
 * Builds the list of crosshair-style buttons for the overlay control view, taking one entry from a
 * fixed set of five styles whenever the model's default settings list that style. Each entry
 * shares one style, one click command and an icon from the module's assets.
 */
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Regions;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        /// <summary>
        /// Virtual, so a derived view model can supply its own set of buttons. Returns a new
        /// collection on every call.
        /// </summary>
        protected virtual ObservableCollection<IMenuItem> GetCrosshairStyleButtonCollection()
        {
            // The `as` cast gives null if the entry is not a Style, and then every item is built
            // with a null MenuStyle.
            var resourceStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as System.Windows.Style;
            // If the table holds none of the five styles, this collection is returned empty.
            var statusCollection = new ObservableCollection<IMenuItem>();

            // Each style gets its own membership test, so the button order is always None, Dot,
            // CircleDot, Plus, X. It does not follow the table's order. If only Dot and X are
            // present, the result is [Dot, X].
            if (_model.DefaultSettingData.CrosshairStyleTable.ContainsKey(CrosshairStyle.None))
            {
                // MenuData holds the enum name, for example "None". Since every item uses the same
                // CrosshairStyleClickCommand, this value is the only field that tells them apart.
                statusCollection.Add(new Core.UI.Common.Models.MenuItem()
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.None.ToString(),
                    MenuStyle = resourceStyle,
                    MenuImage = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-1.png",
                    MenuChecked = true,
                });
            }

            if (_model.DefaultSettingData.CrosshairStyleTable.ContainsKey(CrosshairStyle.Dot))
            {
                statusCollection.Add(new Core.UI.Common.Models.MenuItem()
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.Dot.ToString(),
                    MenuStyle = resourceStyle,
                    MenuImage = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-2.png",
                    MenuChecked = true,
                });
            }

            if (_model.DefaultSettingData.CrosshairStyleTable.ContainsKey(CrosshairStyle.CircleDot))
            {
                statusCollection.Add(new Core.UI.Common.Models.MenuItem()
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.CircleDot.ToString(),
                    MenuStyle = resourceStyle,
                    MenuImage = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-3.png",
                    MenuChecked = true,
                });
            }

            // The items differ only in their style key, icon number and MenuChecked value.
            if (_model.DefaultSettingData.CrosshairStyleTable.ContainsKey(CrosshairStyle.Plus))
            {
                statusCollection.Add(new Core.UI.Common.Models.MenuItem()
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.Plus.ToString(),
                    MenuStyle = resourceStyle,
                    MenuImage = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-4.png",
                    MenuChecked = false,
                });
            }

            if (_model.DefaultSettingData.CrosshairStyleTable.ContainsKey(CrosshairStyle.X))
            {
                statusCollection.Add(new Core.UI.Common.Models.MenuItem()
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.X.ToString(),
                    MenuStyle = resourceStyle,
                    MenuImage = @"pack://application:,,,/IXVEVO.Omen.AccessoryMonitorDisplayModule;component/Assets/icon_crosshair-5.png",
                    MenuChecked = true,
                });
            }
            // The result still holds the items' initial MenuChecked values.
            return statusCollection;
        }

    }
}

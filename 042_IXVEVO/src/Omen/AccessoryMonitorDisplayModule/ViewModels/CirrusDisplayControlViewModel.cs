/*
 * Supplies the crosshair style choices for this display control by overriding the button
 * collection it inherits from EwokDisplayControlViewModel. The four menu items share one click
 * command and one checkbox style. They differ only in the CrosshairStyle name they carry and the
 * image they show.
 */
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// Differs from its base only in the set of crosshair styles it offers.
    /// </summary>
    public class CirrusDisplayControlViewModel : EwokDisplayControlViewModel
    {
        #region Protected Methods

        /// <summary>
        /// Each call builds new items, and every one of them starts with MenuChecked set to true.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetCrosshairStyleButtonCollection() =>
            new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    // MenuData holds the enum name from ToString. The inherited StyleButtonClick
                    // matches buttons by this string and parses it with Enum.Parse, so the two
                    // must stay equal.
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.Smoke.ToString(),
                    MenuStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
                    MenuImage = AccessoryMonitorDisplayConst.Crosshair_1,
                    MenuChecked = true,
                },
                new MenuItem
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.Flame.ToString(),
                    MenuStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
                    MenuImage = AccessoryMonitorDisplayConst.Crosshair_2,
                    MenuChecked = true,
                },
                new MenuItem
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.Jukebox.ToString(),
                    MenuStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
                    MenuImage = AccessoryMonitorDisplayConst.Crosshair_3,
                    MenuChecked = true,
                },
                new MenuItem
                {
                    MenuCommand = CrosshairStyleClickCommand,
                    MenuData = CrosshairStyle.OmenBurger.ToString(),
                    MenuStyle = AccessoryMonitorDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
                    MenuImage = AccessoryMonitorDisplayConst.Crosshair_5,
                    MenuChecked = true,
                },
            };

        #endregion
    }
}

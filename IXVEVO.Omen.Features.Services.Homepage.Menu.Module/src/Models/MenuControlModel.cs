using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Properties;
using Prism.Commands;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models
{
    /// <summary>
    /// Builds the entries of the left navigation. Pages that are only known after the hardware
    /// checks are kept ready in FeatureToMenuItemDictionary; the app adds the entry of a feature to
    /// the menu once it knows the machine has it (e.g. the AMD curve optimizer).
    /// </summary>
    public class MenuControlModel
    {
        private readonly DelegateCommand<string> _menuCommand;

        public MenuControlModel(DelegateCommand<string> menuCommand)
        {
            _menuCommand = menuCommand;
            FeatureToMenuItemDictionary = new Dictionary<DeviceFeature, IMenuItem>
            {
                { DeviceFeature.Overclocking, CreateMenuItem(Resources.Text_CurveOptimizer, CommonUIConsts.AMDCurveOptimizerControl) },
            };
        }

        /// <summary>
        /// Menu entry of each page that is added after start, keyed by the device feature it shows.
        /// </summary>
        public Dictionary<DeviceFeature, IMenuItem> FeatureToMenuItemDictionary { get; }

        /// <summary>
        /// An enabled, visible entry named <paramref name="menuName"/> that navigates to the view
        /// <paramref name="menuData"/> when clicked.
        /// </summary>
        public IMenuItem CreateMenuItem(string menuName, string menuData)
        {
            return new MenuItem
            {
                MenuName = menuName,
                MenuData = menuData,
                MenuAutomationId = menuData,
                MenuCommand = _menuCommand,
                MenuEnabled = true,
                MenuVisibility = true,
            };
        }
    }
}

/*
 * Supplies the lighting module's header, background image path, top navigation items and new
 * lighting control instances. GetTopNavMenuCollection returns the Keyboard item first, created
 * checked, and the Exterior item second. Both items share one group name and send their MenuData
 * string to TopNavMenuClick. TopNavMenuClick turns that string back into a LightingType and
 * publishes it on ChassisLightingEvents, so listeners can switch views without holding a reference
 * to this model.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.DragonLightingModule.Properties;
using IXVEVO.Omen.DragonLightingModule.Views;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    public class DragonLightingModel : IDragonLightingModel
    {
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        /// <summary>
        /// Group name shared by both top navigation items, so they act as one selection group.
        /// </summary>
        const string _dragonLighting = "DragonLight";

        public IMenuItem GetModuleHeader()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Lighting
            };
        }

        public ObservableCollection<IMenuItem> GetTopNavMenuCollection()
        {
            // Keyboard is listed first and is the only item created with MenuChecked set.
            ObservableCollection<IMenuItem> retCollection = new ObservableCollection<IMenuItem>
            {
                GetKeyboardMenuItem(),
                GetExteriorMenuItem()
            };
            return retCollection;
        }

        /// <summary>
        /// MenuData holds the enum name, so TopNavMenuClick parses it back, e.g. "Exterior" becomes
        /// LightingType.Exterior.
        /// </summary>
        private IMenuItem GetExteriorMenuItem()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Exterior,
                MenuCommand = new DelegateCommand<string>(TopNavMenuClick),
                MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Dragon/exterior_mode_active@3x.png",
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Dragon/exterior_mode@3x.png",
                MenuGroupName = _dragonLighting,
                MenuData = LightingConsts.LightingType.Exterior.ToString(),
                MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style
            };
        }

        private IMenuItem GetKeyboardMenuItem()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Keyboard,
                MenuCommand = new DelegateCommand<string>(TopNavMenuClick),
                MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Dragon/keyboard_mode@3x.png",
                MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ThirdMenu/Dragon/keyboard_mode_Active@3x.png",
                MenuChecked = true,
                MenuGroupName = _dragonLighting,
                MenuData = LightingConsts.LightingType.Keyboard.ToString(),
                MenuStyle = Application.Current.Resources["TopNavMenuButtonStyle"] as Style
            };
        }

        void TopNavMenuClick(string obj)
        {
            // Enum.Parse throws on any string that is not a LightingType name.
            var menu = (LightingConsts.LightingType)System.Enum.Parse(typeof(LightingConsts.LightingType), obj);
            ChassisLightingEvents<LightingConsts.LightingType>.Instance.Publish(menu);
        }
        /// <summary>
        /// Each call builds a new control rather than reusing one.
        /// </summary>
        public UIElement GetKeyboardLightingControl()
        {
            return new KBLightingControl();
        }
        public UIElement GetChassisLightingControl()
        {
            return new ChassisLightingControl();
        }
    }
}

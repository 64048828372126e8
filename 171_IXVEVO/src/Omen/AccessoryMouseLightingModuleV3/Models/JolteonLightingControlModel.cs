/*
 * Supplies fixed V3 lighting settings for a mouse model with wheel and logo zones, both off by
 * default and with the logo preselected. It also returns WPF styles for drawing its wheel and logo
 * areas. These styles are fetched by key from the application's resources at the moment they are
 * read.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using System.Collections.Generic;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Models
{
    public class JolteonLightingControlModel : AccessoryMouseLightingControlModelV3
    {
        private List<MouseZone> _lightingZoneSupportList = new List<MouseZone>()
        {
            MouseZone.Wheel,
            MouseZone.Logo
        };

        private Dictionary<MouseZone, MouseMode> _eachZoneDefaultMode = new Dictionary<MouseZone, MouseMode>()
        {
            { MouseZone.Wheel, MouseMode.Off },
            { MouseZone.Logo, MouseMode.Off }
        };

        public override string GaModuleName { get { return GaConstants.AccessoryMouseJolteonModuleName; } }

        public override AccessoryType Type { get { return AccessoryType.Jolteon; } }

        public override string MouseImage { get { return "/IXVEVO.Omen.Core.UI.Common;component/Assets/Jolteon/img_jolteon.png"; } }

        public override List<MouseZone> LightingZoneSupportList { get { return _lightingZoneSupportList; } }

        public override MouseZone DefaultSelectZone { get { return MouseZone.Logo; } }

        public override Dictionary<MouseZone, MouseMode> EachZoneDefaultMode { get { return _eachZoneDefaultMode; } }

        /// <summary>
        /// The style is looked up on every read rather than cached; the as cast gives null if the
        /// resource under this key is not a Style.
        /// </summary>
        public override Style MouseWheelStyle { get { return Application.Current.Resources["JolteonLightingWheelZoneStyle"] as Style; } }

        /// <summary>
        /// This is the same lookup as the wheel style, but with the logo zone's key.
        /// </summary>
        public override Style MouseLogoStyle { get { return Application.Current.Resources["JolteonLightingLogoZoneStyle"] as Style; } }
    }
}

/*
 * Describes one mouse model to the V3 lighting module by overriding base-class members with fixed
 * values. It has two lighting zones, wheel and logo, both off by default, and the logo is
 * preselected. The zone list and default-mode map are private fields that are created once per
 * instance.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using System.Collections.Generic;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Models
{
    public class Daffy2LightingControlModel : AccessoryMouseLightingControlModelV3
    {
        /// <summary>
        /// The property below returns this same list instance, so changes made through it persist
        /// for this model.
        /// </summary>
        private List<MouseZone> _lightingZoneSupportList = new List<MouseZone>()
        {
            MouseZone.Wheel,
            MouseZone.Logo
        };

        /// <summary>
        /// There is one entry per supported zone, so a lookup for either zone in the list finds a
        /// mode.
        /// </summary>
        private Dictionary<MouseZone, MouseMode> _eachZoneDefaultMode = new Dictionary<MouseZone, MouseMode>()
        {
            { MouseZone.Wheel, MouseMode.Off },
            { MouseZone.Logo, MouseMode.Off }
        };

        public override string GaModuleName { get { return GaConstants.AccessoryMouseDaffy2ModuleName; } }

        public override AccessoryType Type { get { return AccessoryType.Daffy2; } }

        public override string MouseImage { get { return "/IXVEVO.Omen.Core.UI.Common;component/Assets/Daffy2/img_daffy2.png"; } }

        public override List<MouseZone> LightingZoneSupportList { get { return _lightingZoneSupportList; } }
        /// <summary>
        /// Logo is in the supported list, so the initial selection is always a zone this model can
        /// light.
        /// </summary>
        public override MouseZone DefaultSelectZone { get { return MouseZone.Logo; } }

        public override Dictionary<MouseZone, MouseMode> EachZoneDefaultMode { get { return _eachZoneDefaultMode; } }
    }
}

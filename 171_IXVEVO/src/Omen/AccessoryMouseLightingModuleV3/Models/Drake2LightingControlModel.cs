/*
 * Fixes the V3 lighting settings for another mouse model by overriding base-class members. Only
 * the wheel is listed as a lighting zone and it starts selected. The default-mode map has an entry
 * for each of the two zones.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;
using System.Collections.Generic;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Models
{
    public class Drake2LightingControlModel : AccessoryMouseLightingControlModelV3
    {
        private List<MouseZone> _lightingZoneSupportList = new List<MouseZone>()
        {
            MouseZone.Wheel
        };

        /// <summary>
        /// This also holds an entry for Logo, so a lookup by Logo returns Wave rather than
        /// throwing, even though Logo is absent from the supported list.
        /// </summary>
        private Dictionary<MouseZone, MouseMode> _eachZoneDefaultMode = new Dictionary<MouseZone, MouseMode>()
        {
            { MouseZone.Wheel, MouseMode.Off },
            { MouseZone.Logo, MouseMode.Wave }
        };

        public override string GaModuleName { get { return GaConstants.Drake2ModuleName; } }

        public override AccessoryType Type { get { return AccessoryType.Drake2; } }

        public override string MouseImage { get { return "/IXVEVO.Omen.Core.UI.Common;component/Assets/Drake2/img_drake2.png"; } }

        public override List<MouseZone> LightingZoneSupportList { get { return _lightingZoneSupportList; } }

        /// <summary>
        /// Wheel is the only supported zone, so selecting it is the only choice that matches the
        /// list.
        /// </summary>
        public override MouseZone DefaultSelectZone { get { return MouseZone.Wheel; } }

        public override Dictionary<MouseZone, MouseMode> EachZoneDefaultMode { get { return _eachZoneDefaultMode; } }
    }
}

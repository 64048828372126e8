/*
 * Contract for a mouse lighting model. It loads mouse data, reports the last zone applied, and
 * saves settings to the registry. It sets a zone's effect, optionally storing it to flash, and
 * tells whether a zone differs from its loaded or factory settings.
 */
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Mouse
{
    public interface IBaseAccessoryMouseLightingControlModel
    {
        void InitializeMouseData();
        /// <summary>
        /// When no argument is given, default_zone is MouseZone.None, which is -1.
        /// </summary>
        MouseZone GetUserLastApplyZone(MouseZone default_zone = MouseZone.None);
        void SaveSettingsToRegistry(MouseZone zone);
        bool SetEffect(MouseZone zone, bool storetofalsh = false);
        bool IsDifferentWithOriginData(MouseZone zone);
        bool IsDifferentWithFactoryDefault(MouseZone zone, MouseMode mode);
    }
}

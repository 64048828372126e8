/*
 * Exposes the lighting module's analytics names as static properties. All but the last forward to
 * the accessory GaConstants in the core UI consts namespace and are read on each access.
 */
namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    public class GaConstants
    {
        public static string ModuleNameKimura => IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMonitorKimuraDisplayModuleName;
        public static string ModuleNameTurbulence => IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMonitorTurbulenceModuleName;
        public static string ModuleNameJawa => IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMonitorJawaDisplayModuleName;
        public static string Category => IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA.GaConstants.CategoryDisplay;
        public static string LabelNA => IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA.GaConstants.LabelNA;
        public static string ScreenName => IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMonitorLightingModuleNameView;

        /// <summary>
        /// The only value defined here as a literal rather than forwarded.
        /// </summary>
        public static string ActionResetToDefaultClicked => "ResetClicked";
    }
}

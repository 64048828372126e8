/*
 * Re-exposes analytics values from the shared core GaConstants class under this module's
 * namespace, each as a static read-only property that returns the core value on every read.
 */
namespace IXVEVO.Omen.AccessoryMouseMacroModuleV2.Models
{
    using global::IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;

    public class GaConstants
    {
        /// <summary>
        /// The full global:: path is needed because, inside this class, the bare name GaConstants
        /// would bind to this class itself.
        /// </summary>
        public static string ModuleName => global::IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMouseMacroV2ModuleName;
        public static string Category => global::IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA.GaConstants.CategoryMouse;
        public static string LabelNA => global::IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA.GaConstants.LabelNA;
        public static int Cd19_ModuleName => global::IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA.GaConstants.Cd19_ModuleName;

        public static string ScreenName => global::IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMouseMacroV2ModuleNameView;
    }
}

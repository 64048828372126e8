/*
 * Republishes shared analytics names from the core GaConstants under names local to this module,
 * reading through to the core value on every access.
 */
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    public class GaConstants
    {
        public static string ModuleNameKimura
        {
            // The core class is fully qualified because this class has the same name GaConstants.
            get { return Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMonitorKimuraDisplayModuleName; }
        }
        public static string ModuleNameTurbulence
        {
            get { return Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMonitorTurbulenceModuleName; }
        }
        public static string ModuleNameJawa
        {
            get { return Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMonitorJawaDisplayModuleName; }
        }
        public static string Category
        {
            get { return Core.UI.Common.Consts.AccessoryGA.GaConstants.CategoryDisplay; }
        }
        public static string LabelNA
        {
            get { return Core.UI.Common.Consts.AccessoryGA.GaConstants.LabelNA; }
        }
        public static string ScreenName
        {
            get { return Core.UI.Common.Consts.AccessoryGA.GaConstants.AccessoryMonitorPictureModuleNameView; }
        }
    }
}

/*
 * Constants for the mouse module: pack URIs for its lighting and logo images, and names of the
 * default JSON settings for the animation, static, DPI and off lighting modes. It also holds a
 * root key path, the storage key names used for lighting, settings, device info, DPI levels and
 * macros, and the macro layout used as the factory setting.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;

namespace IXVEVO.Omen.Core.UI.Common.Models.McCreeHelper
{
    public class McCreeConsts
    {
        public const string ModuleName = "McCree";
        public const string MouseLightingImgBlank = "/IXVEVO.Omen.Core.UI.Common;component/Assets/McCree/photon_mouse_blank.png";
        public const string OmenLogoImg = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OmenIco-blank.png";
        /// <summary>
        /// These four names are in the same dotted resource form that PieChartConsts passes to
        /// GetManifestResourceStream, so they refer to embedded assembly resources rather than
        /// files on disk.
        /// </summary>
        public const string animationDefaultDataJSONFilePath = "IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Photon.MouseAnimationDefaultSetting.json";
        public const string staticDefaultDataJSONFilePath = "IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Photon.MouseStaticDefaultSetting.json";
        public const string dpiDefaultDataJSONFilePath = "IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Photon.MouseDPIDefaultSetting.json";
        public const string offDefaultDataJSONFilePath = "IXVEVO.Omen.Core.UI.Common.JSON.AccessoryMouse.Photon.MouseOffDefaultSetting.json";
        public const string RawData = "RawData";
        public const string KeyOmenRootPath = @"SOFTWARE\IXVEVO\OMEN Ally";
        public const string KeyLightingModuleName = "AccMouseLightingV2";
        public const string LastSettingZone = "UserLastSettingZone";
        public const string KeySettingModuleName = "AccMouseSettingsV2";
        public const string KeyDeviceInfo = "DeviceInfo";
        public const string KeyDpiLevelInfo = "DpiLevelInfo";
        public const string KeyMacroModuleName = "AccMacrosV2";
        public const MouseMacroLayout FactoryLayoutSetting = MouseMacroLayout.L;
    }

}

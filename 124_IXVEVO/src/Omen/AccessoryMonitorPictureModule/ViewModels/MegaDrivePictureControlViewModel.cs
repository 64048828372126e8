/*
 * Supplies the mode data for the MegaDrive picture-control page on
 * AccessoryMonitorPictureBaseViewModelV2, with fifteen modes: colour-space presets, game genres,
 * eco, native, enhance, cinema and three user-defined slots. The constructor switches on the
 * custom-settings menu. GetModeMenuCollection builds the mode menu through the base GetModeMenu
 * helper. GetModeDisplayContent fills the inherited title, description and preview-image tables.
 * Every mode in the menu has an entry in each of the three mode tables, so a new mode needs a line
 * in all four places.
 */
using IXVEVO.Omen.Core.Analytics;
using System.Collections.Generic;
using static IXVEVO.Omen.AccessoryMonitorPictureModule.Properties.Resources;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class MegaDrivePictureControlViewModel : AccessoryMonitorPictureBaseViewModelV2
    {
        /// <summary>
        /// CustomSettingsVisible is an inherited property, set once at construction; nothing in
        /// this class clears it.
        /// </summary>
        public MegaDrivePictureControlViewModel()
        {
            //界面中多出一个自定义设置菜单
            CustomSettingsVisible = true;
        }

        /// <summary>
        /// The fifteen entries keep their listed order. Unqualified names such as Text_ECO,
        /// Text_Native and Text_Cinema resolve through the static import of the module's own
        /// Resources. Names written as Resources.X bind to the class reached through the
        /// Core.UI.Common.Properties using directive, because a using static directive does not
        /// bring the type name Resources itself into scope.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                GetModeMenu(Resources.Text_Display_P3,PictureModes.DISPLAY_P3),
                GetModeMenu(Resources.Text_sRGB,PictureModes.SRGB),
                GetModeMenu(Resources.Text_Adobe_RGB,PictureModes.ADOBE_RGB),
                GetModeMenu(Resources.Text_BT709,PictureModes.BT_709),
                GetModeMenu(Text_ECO,PictureModes.ECO),
                GetModeMenu(Resources.Text_FPS,PictureModes.FPS),
                GetModeMenu(Resources.Text_RPG,PictureModes.RPG),
                GetModeMenu(Resources.Text_RTS,PictureModes.RTS),
                GetModeMenu(Resources.Text_GRM,PictureModes.RETRO_GAMING),
                GetModeMenu(Text_Native,PictureModes.NATIVE),
                GetModeMenu(Text_HpEnhance,PictureModes.HP_ENHANCE),
                GetModeMenu(Text_Cinema,PictureModes.CINEMA),
                GetModeMenu(Resources.Text_UserDefined1,PictureModes.GamingCustom1),
                GetModeMenu(Resources.Text_UserDefined2,PictureModes.GamingCustom2),
                GetModeMenu(Resources.Text_UserDefined3,PictureModes.GamingCustom3),
            };
        }

        /// <summary>
        /// Replaces the inherited tables wholesale with new dictionaries; a repeated key in any
        /// initializer throws ArgumentException when this runs, since collection initializers call
        /// Add. The three user-defined slots share one description string. NATIVE and HP_ENHANCE
        /// use the OLED and V2 description strings, not the ones the Jynx page uses for the same
        /// modes.
        /// </summary>
        protected override void GetModeDisplayContent()
        {
            //定义各模式标题
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.DISPLAY_P3 ,Resources.Text_DisplayP3Mode },
                { PictureModes.SRGB ,Resources.Text_sRGBMode },
                { PictureModes.ADOBE_RGB ,Resources.Text_AdobeRGBMode },
                { PictureModes.BT_709 ,Resources.Text_BT709Mode },
                { PictureModes.ECO ,Text_ECOMode },
                { PictureModes.FPS,Resources.Text_FPSMode },
                { PictureModes.RPG ,Resources.Text_RPGMode },
                { PictureModes.RTS ,Resources.Text_RTSMode },
                { PictureModes.RETRO_GAMING,Resources.Text_GRMMode },
                { PictureModes.NATIVE,Text_NativeMode },
                { PictureModes.HP_ENHANCE,Text_HpEnhanceMode },
                { PictureModes.CINEMA,Text_CinemaMode },
                { PictureModes.GamingCustom1,Resources.Text_UserDefined1Mode },
                { PictureModes.GamingCustom2,Resources.Text_UserDefined2Mode },
                { PictureModes.GamingCustom3,Resources.Text_UserDefined3Mode },
            };
            //定义各模式描述
            _modeDescriptionTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.DISPLAY_P3 ,Resources.Text_DisplayP3Description },
                { PictureModes.SRGB ,Resources.Text_sRGBDescription },
                { PictureModes.ADOBE_RGB ,Resources.Text_AdobeRGBDescription },
                { PictureModes.BT_709 ,Resources.Text_BT709Description },
                { PictureModes.ECO ,Resources.Text_ECODescriptionV2 },
                { PictureModes.FPS,Resources.Text_FPSDescription },
                { PictureModes.RPG ,Resources.Text_RPGDescription },
                { PictureModes.RTS ,Resources.Text_RTSDescription },
                { PictureModes.RETRO_GAMING,Resources.Text_GRMDescription },
                { PictureModes.NATIVE,Resources.Text_OLEDNativeDescription },
                { PictureModes.HP_ENHANCE,Resources.Text_HpEnhanceDescriptionV2 },
                { PictureModes.CINEMA,Resources.Text_CinemaDescriptionV2 },
                { PictureModes.GamingCustom1,Resources.Text_UserDefinedDescription },
                { PictureModes.GamingCustom2,Resources.Text_UserDefinedDescription },
                { PictureModes.GamingCustom3,Resources.Text_UserDefinedDescription },
            };

            //定义模式预览图
            _modePreviewImageTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.DISPLAY_P3 ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
                { PictureModes.SRGB ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
                { PictureModes.ADOBE_RGB ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
                { PictureModes.BT_709 ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
                { PictureModes.ECO ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
                { PictureModes.FPS,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_megadrive_fpsmode.png" },
                { PictureModes.RPG ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_megadrive_rpgmode.png" },
                { PictureModes.RTS ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_megadrive_rtsmode.png" },
                { PictureModes.RETRO_GAMING,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_megadrive_gameremastermode.png" },
                { PictureModes.NATIVE,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_megadrive_nativemode.png" },
                { PictureModes.HP_ENHANCE,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
                { PictureModes.CINEMA,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
                { PictureModes.GamingCustom1,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
                { PictureModes.GamingCustom2,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
                { PictureModes.GamingCustom3,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
            };

            // All three enhance levels point at the same generic ocean image, so the preview does
            // not change with the level. In the mode table above, only FPS, RPG, RTS, RETRO_GAMING
            // and NATIVE have images of their own, and the other ten modes share that same
            // picture.
            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>()
            {
                { HPEnhanceLevel.LOW,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
                { HPEnhanceLevel.MEDIUM,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" },
                { HPEnhanceLevel.HIGH,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_basic_ocean.png" }
            };
        }
    }
}

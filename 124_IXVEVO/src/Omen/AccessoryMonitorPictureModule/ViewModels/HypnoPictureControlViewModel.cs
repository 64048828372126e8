/*
 * Supplies the picture-mode data for its monitor view model: eight drop-down menu items, tables
 * that map each mode to a title, a description and a preview image, and a table that maps each
 * enhance level to an image. It declares no constructor, so it is built through the base class's
 * parameterless constructor. Both overrides only assemble data and assign it to inherited fields
 * for the base class to use.
 */
using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class HypnoPictureControlViewModel : AccessoryMonitorPictureBaseViewModelV2
    {
        /// <summary>
        /// Display mode drop down menu item collection.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            // This mode set includes RETRO_GAMING, STANDARD and NIGHT, and lists them in this
            // order; the collection keeps the order in which items are added.
            return new ObservableCollection<IMenuItem>()
            {
                GetModeMenu(Resources.Text_Gaming, PictureModes.GAMING),
                GetModeMenu(Resources.Text_RetroGaming, PictureModes.RETRO_GAMING),
                GetModeMenu(Resources.Text_Standard, PictureModes.STANDARD),
                GetModeMenu(Resources.Text_Warm, PictureModes.WARM),
                GetModeMenu(Resources.Text_Cool, PictureModes.COOL),
                GetModeMenu(Resources.Text_Native, PictureModes.NATIVE),
                GetModeMenu(Resources.Text_Night, PictureModes.NIGHT),
                GetModeMenu(Resources.Text_HpEnhance, PictureModes.HP_ENHANCE)
            };
        }


        /// <summary>
        /// Get mode description content in the mode display area.
        /// </summary>
        protected override void GetModeDisplayContent()
        {
            // The keys match the eight menu modes one for one. A repeated key in this initializer
            // would throw ArgumentException when the method runs.
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.GAMING, Resources.Text_GamingMode },
                { PictureModes.RETRO_GAMING, Resources.Text_RetroGamingMode },
                { PictureModes.STANDARD, Resources.Text_StandardMode },
                { PictureModes.WARM, Resources.Text_WarmMode },
                { PictureModes.COOL, Resources.Text_CoolMode },
                { PictureModes.NATIVE, Resources.Text_NativeMode },
                { PictureModes.NIGHT,Resources.Text_NightMode },
                { PictureModes.HP_ENHANCE, Resources.Text_HpEnhanceMode }
            };

            // NIGHT has no description resource of its own and takes the low blue light text.
            _modeDescriptionTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.GAMING, Resources.Text_GamingDescription },
                { PictureModes.RETRO_GAMING, Resources.Text_RetroGamingDescription },
                { PictureModes.STANDARD, Resources.Text_StandardDescription },
                { PictureModes.WARM, Resources.Text_WarmDescription },
                { PictureModes.COOL, Resources.Text_CoolDescription },
                { PictureModes.NATIVE, Resources.Text_NativeDescription },
                { PictureModes.NIGHT, Resources.Text_LowBlueLightDescription },
                { PictureModes.HP_ENHANCE, Resources.Text_HpEnhanceDescription }
            };
            // The paths are WPF pack-style component URIs into this assembly's Assets folder.
            // RETRO_GAMING reuses the gaming image, NATIVE the standard image and NIGHT the low
            // blue light image. HP_ENHANCE uses the same image as the LOW enhance level.
            _modePreviewImageTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.GAMING, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_gaming mode@3x.png" },
                { PictureModes.RETRO_GAMING, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_gaming mode@3x.png" },
                { PictureModes.STANDARD, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png" },
                { PictureModes.WARM, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_warm mode@3x.png" },
                { PictureModes.COOL, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_cool mode@3x.png" },
                { PictureModes.NATIVE, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png" },
                { PictureModes.NIGHT, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_low blue light mode@3x.png" },
                { PictureModes.HP_ENHANCE, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png" }
            };

            // One path for each enhance level; the file names differ only in the low, med or high
            // part.
            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>()
            {
                {   HPEnhanceLevel.LOW,  "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png" },
                {   HPEnhanceLevel.MEDIUM,  "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-med mode@3x.png" },
                {   HPEnhanceLevel.HIGH,  "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-high mode@3x.png" }
            };
        }
    }
}

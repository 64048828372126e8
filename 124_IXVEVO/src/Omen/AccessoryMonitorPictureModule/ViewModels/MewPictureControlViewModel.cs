/*
 * Supplies the Mew monitor's picture modes to a shared base view model. One override builds the
 * selectable modes as menu items. The other fills tables that map each mode to a preview image
 * path, a description text and a title text, plus a table that maps the three enhance levels to
 * preview images. The menu and every mode table hold the same nine modes, so each mode a user can
 * pick has an image, a description and a title.
 */
using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    /// <summary>
    /// Derives directly from the V2 base, as Raiden and Redd do, and defines its own mode set: it
    /// adds RETRO_GAMING and ECO and has no CINEMA or NEUTRAL entry.
    /// </summary>
    public class MewPictureControlViewModel : AccessoryMonitorPictureBaseViewModelV2
    {
        /// <summary>
        /// Builds all four tables anew on each call, replacing the instances held before. Each path
        /// is the inherited PackUri prefix joined to an Assets file name. Some modes share assets:
        /// RETRO_GAMING shows the gaming image, Custom shows the standard image with the native
        /// title and description, and HP_ENHANCE starts on the low-level enhance image.
        /// </summary>
        protected override void GetModeDisplayContent()
        {
            // Keyed by enhance level. The LOW path is the same as the HP_ENHANCE path in the mode
            // image table. A repeated key in any of these initializers throws ArgumentException
            // when the dictionary is built.
            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>
            {
                { HPEnhanceLevel.LOW, $"{PackUri}/Assets/img_hp enhance mode-low mode@3x.png" },
                { HPEnhanceLevel.MEDIUM, $"{PackUri}/Assets/img_hp enhance mode-med mode@3x.png" },
                { HPEnhanceLevel.HIGH, $"{PackUri}/Assets/img_hp enhance mode-high mode@3x.png" }
            };

            //Notes: Mew not contains the mode PictureModes.NATIVE and PictureModes.none
            _modePreviewImageTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.GAMING, $"{PackUri}/Assets/img_gaming mode@3x.png" },
                { PictureModes.RETRO_GAMING, $"{PackUri}/Assets/img_gaming mode@3x.png" },
                { PictureModes.STANDARD, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.WARM, $"{PackUri}/Assets/img_warm mode@3x.png" },
                { PictureModes.COOL, $"{PackUri}/Assets/img_cool mode@3x.png" },
                { PictureModes.ECO, $"{PackUri}/Assets/img_eco mode.png" },
                { PictureModes.Custom, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.NIGHT, $"{PackUri}/Assets/img_low blue light mode@3x.png" },
                { PictureModes.HP_ENHANCE,$"{PackUri}/Assets/img_hp enhance mode-low mode@3x.png"}
            };

            //Notes: Mew not contains the mode PictureModes.NATIVE and PictureModes.none
            _modeDescriptionTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.GAMING, Resources.Text_GamingDescription },
                { PictureModes.RETRO_GAMING, Resources.Text_RetroGamingDescription },
                { PictureModes.STANDARD, Resources.Text_StandardDescription },
                { PictureModes.WARM, Resources.Text_WarmDescription },
                { PictureModes.COOL, Resources.Text_CoolDescription },
                { PictureModes.ECO, Resources.Text_ECODescription },
                { PictureModes.Custom, Resources.Text_NativeDescription },
                { PictureModes.NIGHT, Resources.Text_LowBlueLightDescription },
                {PictureModes.HP_ENHANCE,Resources.Text_HpEnhanceDescription}
            };

            //Notes: Mew not contains the mode PictureModes.NATIVE and PictureModes.none
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.GAMING, Resources.Text_GamingMode },
                { PictureModes.RETRO_GAMING, Resources.Text_RetroGamingMode },
                { PictureModes.STANDARD, Resources.Text_StandardMode },
                { PictureModes.WARM, Resources.Text_WarmMode },
                { PictureModes.COOL, Resources.Text_CoolMode },
                { PictureModes.ECO, Resources.Text_ECOMode },
                { PictureModes.Custom, Resources.Text_NativeMode },
                { PictureModes.NIGHT, Resources.Text_NightMode },
                {PictureModes.HP_ENHANCE, Resources.Text_HpEnhanceMode}
            };
        }

        /// <summary>
        /// Returns a new collection on each call, with entries in the order listed. Each entry
        /// pairs a localized label with its mode through the inherited GetModeMenu helper. The
        /// Native label is bound to PictureModes.Custom, the same key the tables use, so a mode
        /// added here also needs an entry in each mode table.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            //Notes: Mew not contains the mode PictureModes.NATIVE and PictureModes.none
            return new ObservableCollection<IMenuItem>
            {
                GetModeMenu(Resources.Text_Gaming,PictureModes.GAMING),
                GetModeMenu(Resources.Text_RetroGaming,PictureModes.RETRO_GAMING),
                GetModeMenu(Resources.Text_Standard,PictureModes.STANDARD),
                GetModeMenu(Resources.Text_Warm,PictureModes.WARM),
                GetModeMenu(Resources.Text_Cool,PictureModes.COOL),
                GetModeMenu(Resources.Text_ECO, PictureModes.ECO),
                GetModeMenu(Resources.Text_Native,PictureModes.Custom),
                GetModeMenu(Resources.Text_Night,PictureModes.NIGHT),
                GetModeMenu(Resources.Text_HpEnhance,PictureModes.HP_ENHANCE)
            };
        }
    }
}

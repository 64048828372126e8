/*
 * Supplies the mode data for a picture-control page built on
 * AccessoryMonitorPictureBaseViewModelV2: a menu of seven picture modes and four lookup tables
 * keyed by mode or enhance level. GetModeDisplayContent fills the inherited tables with pack-URI
 * preview images and localized titles and descriptions. GetModeMenuCollection builds the menu
 * entries through the base GetModeMenu helper. The same seven PictureModes keys appear in the menu
 * and in every mode table.
 */
using IXVEVO.Omen.Core.Analytics;
using System.Collections.Generic;
using static IXVEVO.Omen.AccessoryMonitorPictureModule.Properties.Resources;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class JynxPictureControlViewModel : AccessoryMonitorPictureBaseViewModelV2
    {
        /// <summary>
        /// Assigns new dictionaries to the inherited fields, replacing whatever they held before.
        /// Collection initializers call Add, so a repeated key throws ArgumentException when this
        /// runs.
        /// </summary>
        protected override void GetModeDisplayContent()
        {
            // NATIVE reuses the STANDARD image, and HP_ENHANCE shows the same image as the LOW
            // entry of the enhance table below.
            _modePreviewImageTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.GAMING ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_gaming mode@3x.png" },
                { PictureModes.STANDARD ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png" },
                { PictureModes.WARM ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_warm mode@3x.png" },
                { PictureModes.COOL ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_cool mode@3x.png" },
                { PictureModes.NATIVE ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png" },
                { PictureModes.LOW_BLUE_LIGHT,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_low blue light mode@3x.png"},
                { PictureModes.HP_ENHANCE,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png" }
            };

            _modeDescriptionTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.GAMING ,Text_GamingDescription },
                { PictureModes.STANDARD ,Text_StandardDescription },
                { PictureModes.WARM ,Text_WarmDescription },
                { PictureModes.COOL ,Text_CoolDescription },
                { PictureModes.NATIVE ,Text_NativeDescription },
                { PictureModes.LOW_BLUE_LIGHT,Text_LowBlueLightDescription},
                { PictureModes.HP_ENHANCE,Text_HpEnhanceDescription }
            };

            // Keyed by HPEnhanceLevel rather than by mode, giving one image per level.
            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>()
            {
                { HPEnhanceLevel.LOW,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png" },
                { HPEnhanceLevel.MEDIUM,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-med mode@3x.png" },
                { HPEnhanceLevel.HIGH,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-high mode@3x.png" }
            };

            // LOW_BLUE_LIGHT takes the night-mode title, matching the Text_Night label on its menu
            // entry.
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.GAMING ,Text_GamingMode },
                { PictureModes.STANDARD ,Text_StandardMode },
                { PictureModes.WARM ,Text_WarmMode },
                { PictureModes.COOL ,Text_CoolMode },
                { PictureModes.NATIVE ,Text_NativeMode },
                { PictureModes.LOW_BLUE_LIGHT,Text_NightMode},
                { PictureModes.HP_ENHANCE,Text_HpEnhanceMode }
            };
        }

        /// <summary>
        /// The collection keeps the listed order, so reordering these lines reorders the menu.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                GetModeMenu(Text_Gaming,PictureModes.GAMING),
                GetModeMenu(Text_Standard,PictureModes.STANDARD),
                GetModeMenu(Text_Warm,PictureModes.WARM),
                GetModeMenu(Text_Cool,PictureModes.COOL),
                GetModeMenu(Text_Native,PictureModes.NATIVE),
                GetModeMenu(Text_Night,PictureModes.LOW_BLUE_LIGHT),
                GetModeMenu(Text_HpEnhance,PictureModes.HP_ENHANCE),
            };
        }
    }
}

using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    /// <summary>
    /// Picture-mode set for Mew: nine modes, including RetroGaming and ECO, with no Cinema or
    /// Neutral entry.
    /// </summary>
    public class MewPictureControlViewModel : AccessoryMonitorPictureBaseViewModelV2
    {
        /// <summary>
        /// All four tables are rebuilt on every call, so each call replaces whatever the base class
        /// held before.
        /// </summary>
        protected override void GetModeDisplayContent()
        {
            // One preview per enhancement level; the Low image is also the HpEnhance entry in the
            // mode preview table, so both show the same picture until a level is chosen.
            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>
            {
                { HPEnhanceLevel.LOW, $"{PackUri}/Assets/img_hp enhance mode-low mode@3x.png" },
                { HPEnhanceLevel.MEDIUM, $"{PackUri}/Assets/img_hp enhance mode-med mode@3x.png" },
                { HPEnhanceLevel.HIGH, $"{PackUri}/Assets/img_hp enhance mode-high mode@3x.png" }
            };

            //Notes: Mew not contains the mode PictureModes.Native and PictureModes.none
            _modePreviewImageTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.Gaming, $"{PackUri}/Assets/img_gaming mode@3x.png" },
                { PictureModes.RetroGaming, $"{PackUri}/Assets/img_gaming mode@3x.png" },
                { PictureModes.Standard, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.Warm, $"{PackUri}/Assets/img_warm mode@3x.png" },
                { PictureModes.Cool, $"{PackUri}/Assets/img_cool mode@3x.png" },
                { PictureModes.ECO, $"{PackUri}/Assets/img_eco mode.png" },
                { PictureModes.Custom, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.Night, $"{PackUri}/Assets/img_low blue light mode@3x.png" },
                { PictureModes.HpEnhance,$"{PackUri}/Assets/img_hp enhance mode-low mode@3x.png"}
            };

            //Notes: Mew not contains the mode PictureModes.Native and PictureModes.none
            _modeDescriptionTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.Gaming, Resources.Text_GamingDescription },
                { PictureModes.RetroGaming, Resources.Text_RetroGamingDescription },
                { PictureModes.Standard, Resources.Text_StandardDescription },
                { PictureModes.Warm, Resources.Text_WarmDescription },
                { PictureModes.Cool, Resources.Text_CoolDescription },
                { PictureModes.ECO, Resources.Text_ECODescription },
                { PictureModes.Custom, Resources.Text_NativeDescription },
                { PictureModes.Night, Resources.Text_LowBlueLightDescription },
                {PictureModes.HpEnhance,Resources.Text_HpEnhanceDescription}
            };

            //Notes: Mew not contains the mode PictureModes.Native and PictureModes.none
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.Gaming, Resources.Text_GamingMode },
                { PictureModes.RetroGaming, Resources.Text_RetroGamingMode },
                { PictureModes.Standard, Resources.Text_StandardMode },
                { PictureModes.Warm, Resources.Text_WarmMode },
                { PictureModes.Cool, Resources.Text_CoolMode },
                { PictureModes.ECO, Resources.Text_ECOMode },
                { PictureModes.Custom, Resources.Text_NativeMode },
                { PictureModes.Night, Resources.Text_NightMode },
                {PictureModes.HpEnhance, Resources.Text_HpEnhanceMode}
            };
        }

        /// <summary>
        /// The order of this list is the order the menu shows; every mode listed here should also
        /// have a key in the three tables above.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            //Notes: Mew not contains the mode PictureModes.Native and PictureModes.none
            return new ObservableCollection<IMenuItem>
            {
                GetModeMenu(Resources.Text_Gaming,PictureModes.Gaming),
                GetModeMenu(Resources.Text_RetroGaming,PictureModes.RetroGaming),
                GetModeMenu(Resources.Text_Standard,PictureModes.Standard),
                GetModeMenu(Resources.Text_Warm,PictureModes.Warm),
                GetModeMenu(Resources.Text_Cool,PictureModes.Cool),
                GetModeMenu(Resources.Text_ECO, PictureModes.ECO),
                GetModeMenu(Resources.Text_Native,PictureModes.Custom),
                GetModeMenu(Resources.Text_Night,PictureModes.Night),
                GetModeMenu(Resources.Text_HpEnhance,PictureModes.HpEnhance)
            };
        }
    }
}

using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    /// <summary>
    /// Shared by PaRappa, Ratchet, Sackboy, Sly, Spike and Spyro, which inherit these tables
    /// unchanged, so an edit here changes all of them.
    /// </summary>
    public class RaidenPictureControlViewModel : AccessoryMonitorPictureBaseViewModelV2
    {
        /// <summary>
        /// Eight modes in menu order, with Cinema and Night placed before Custom; RetroGaming and
        /// ECO are absent.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.none
            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.White
            return new ObservableCollection<IMenuItem>
            {
                GetModeMenu(Resources.Text_Gaming,PictureModes.GAMING),
                GetModeMenu(Resources.Text_Standard,PictureModes.STANDARD),
                GetModeMenu(Resources.Text_Warm,PictureModes.WARM),
                GetModeMenu(Resources.Text_Cool,PictureModes.COOL),
                GetModeMenu(Resources.Text_Cinema,PictureModes.CINEMA),
                GetModeMenu(Resources.Text_Night,PictureModes.NIGHT),
                GetModeMenu(Resources.Text_Native,PictureModes.Custom),
                GetModeMenu(Resources.Text_HpEnhance,PictureModes.HP_ENHANCE)
            };
        }

        /// <summary>
        /// Each table holds the same eight keys as the menu; a mode added to the menu without a
        /// matching key here has no title, description or image.
        /// </summary>
        protected override void GetModeDisplayContent()
        {
            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.none
            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.White
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.GAMING, Resources.Text_GamingMode },
                { PictureModes.STANDARD, Resources.Text_StandardMode },
                { PictureModes.WARM, Resources.Text_WarmMode },
                { PictureModes.COOL, Resources.Text_CoolMode },
                { PictureModes.CINEMA, Resources.Text_CinemaMode },
                { PictureModes.NIGHT, Resources.Text_NightMode },
                { PictureModes.Custom, Resources.Text_NativeMode },
                { PictureModes.HP_ENHANCE,Resources. Text_HpEnhanceMode },
            };

            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.none
            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.White
            _modeDescriptionTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.GAMING, Resources.Text_GamingDescription },
                { PictureModes.STANDARD, Resources.Text_StandardDescription },
                { PictureModes.WARM, Resources.Text_WarmDescription },
                { PictureModes.COOL, Resources.Text_CoolDescription },
                { PictureModes.CINEMA, Resources.Text_MovieDescription },
                { PictureModes.NIGHT, Resources.Text_LowBlueLightDescription },
                { PictureModes.Custom, Resources.Text_NativeDescription },
                { PictureModes.HP_ENHANCE, Resources.Text_HpEnhanceDescription }
            };

            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.none
            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.White
            _modePreviewImageTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.GAMING, $"{PackUri}/Assets/img_gaming mode@3x.png" },
                { PictureModes.STANDARD, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.WARM, $"{PackUri}/Assets/img_warm mode@3x.png" },
                { PictureModes.COOL, $"{PackUri}/Assets/img_cool mode@3x.png" },
                { PictureModes.CINEMA, $"{PackUri}/Assets/img_movie mode@3x.png" },
                { PictureModes.NIGHT, $"{PackUri}/Assets/img_low blue light mode@3x.png" },
                { PictureModes.Custom, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.HP_ENHANCE, $"{PackUri}/Assets/img_hp enhance mode-low mode@3x.png"}
            };

            // Level previews; the Low image doubles as the HpEnhance mode preview above.
            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>
            {
                { HPEnhanceLevel.LOW, $"{PackUri}/Assets/img_hp enhance mode-low mode@3x.png" },
                { HPEnhanceLevel.MEDIUM, $"{PackUri}/Assets/img_hp enhance mode-med mode@3x.png" },
                { HPEnhanceLevel.HIGH, $"{PackUri}/Assets/img_hp enhance mode-high mode@3x.png" }
            };
        }
    }
}

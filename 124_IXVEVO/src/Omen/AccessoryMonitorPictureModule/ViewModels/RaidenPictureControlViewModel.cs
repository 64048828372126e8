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
                GetModeMenu(Resources.Text_Gaming,PictureModes.Gaming),
                GetModeMenu(Resources.Text_Standard,PictureModes.Standard),
                GetModeMenu(Resources.Text_Warm,PictureModes.Warm),
                GetModeMenu(Resources.Text_Cool,PictureModes.Cool),
                GetModeMenu(Resources.Text_Cinema,PictureModes.Cinema),
                GetModeMenu(Resources.Text_Night,PictureModes.Night),
                GetModeMenu(Resources.Text_Native,PictureModes.Custom),
                GetModeMenu(Resources.Text_HpEnhance,PictureModes.HpEnhance)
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
                { PictureModes.Gaming, Resources.Text_GamingMode },
                { PictureModes.Standard, Resources.Text_StandardMode },
                { PictureModes.Warm, Resources.Text_WarmMode },
                { PictureModes.Cool, Resources.Text_CoolMode },
                { PictureModes.Cinema, Resources.Text_CinemaMode },
                { PictureModes.Night, Resources.Text_NightMode },
                { PictureModes.Custom, Resources.Text_NativeMode },
                { PictureModes.HpEnhance,Resources. Text_HpEnhanceMode },
            };

            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.none
            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.White
            _modeDescriptionTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.Gaming, Resources.Text_GamingDescription },
                { PictureModes.Standard, Resources.Text_StandardDescription },
                { PictureModes.Warm, Resources.Text_WarmDescription },
                { PictureModes.Cool, Resources.Text_CoolDescription },
                { PictureModes.Cinema, Resources.Text_MovieDescription },
                { PictureModes.Night, Resources.Text_LowBlueLightDescription },
                { PictureModes.Custom, Resources.Text_NativeDescription },
                { PictureModes.HpEnhance, Resources.Text_HpEnhanceDescription }
            };

            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.none
            //Notes: Partial mode in Raiden, Spike, Sly, Ratchet darll not contains the mode PictureModes.White
            _modePreviewImageTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.Gaming, $"{PackUri}/Assets/img_gaming mode@3x.png" },
                { PictureModes.Standard, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.Warm, $"{PackUri}/Assets/img_warm mode@3x.png" },
                { PictureModes.Cool, $"{PackUri}/Assets/img_cool mode@3x.png" },
                { PictureModes.Cinema, $"{PackUri}/Assets/img_movie mode@3x.png" },
                { PictureModes.Night, $"{PackUri}/Assets/img_low blue light mode@3x.png" },
                { PictureModes.Custom, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.HpEnhance, $"{PackUri}/Assets/img_hp enhance mode-low mode@3x.png"}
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

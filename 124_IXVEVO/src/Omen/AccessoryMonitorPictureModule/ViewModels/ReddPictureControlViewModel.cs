using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using Prism.Commands;
using Prism.Events;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    /// <summary>
    /// Shared by Nook and Resetti, so changes here also reach those models.
    /// </summary>
    public class ReddPictureControlViewModel : AccessoryMonitorPictureBaseViewModelV2
    {
        /// <summary>
        /// Neutral takes the place of Standard in this menu; the order here is the order shown.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            //Notes: Redd not contains the mode PictureModes.Native
            return new ObservableCollection<IMenuItem>
            {
                GetModeMenu(Resources.Text_Gaming,PictureModes.Gaming),
                GetModeMenu(Resources.Text_Neutral,PictureModes.Neutral),
                GetModeMenu(Resources.Text_Cinema,PictureModes.Cinema),
                GetModeMenu(Resources.Text_Warm,PictureModes.Warm),
                GetModeMenu(Resources.Text_Cool,PictureModes.Cool),
                GetModeMenu(Resources.Text_Native,PictureModes.Custom),
                GetModeMenu(Resources.Text_Night,PictureModes.Night),
                GetModeMenu(Resources.Text_HpEnhance,PictureModes.HpEnhance)
            };
        }

        /// <summary>
        /// Neutral reuses the Standard description and Standard preview image but keeps its own
        /// Neutral title. Cinema uses the movie description and image.
        /// </summary>
        protected override void GetModeDisplayContent()
        {
            //Notes: Redd not contains the mode PictureModes.Native
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.Gaming, Resources.Text_GamingMode },
                { PictureModes.Neutral, Resources.Text_NeutralMode },
                { PictureModes.Cinema, Resources.Text_CinemaMode },
                { PictureModes.Warm, Resources.Text_WarmMode },
                { PictureModes.Cool, Resources.Text_CoolMode },
                { PictureModes.Custom, Resources.Text_NativeMode },
                { PictureModes.Night, Resources.Text_NightMode },
                { PictureModes.HpEnhance,Resources.Text_HpEnhanceMode}
            };

            //Notes: Redd not contains the mode PictureModes.Native
            _modeDescriptionTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.Gaming, Resources.Text_GamingDescription },
                { PictureModes.Neutral, Resources.Text_StandardDescription },
                { PictureModes.Cinema, Resources.Text_MovieDescription },
                { PictureModes.Warm, Resources.Text_WarmDescription },
                { PictureModes.Cool, Resources.Text_CoolDescription },
                { PictureModes.Custom, Resources.Text_NativeDescription },
                { PictureModes.Night, Resources.Text_LowBlueLightDescription },
                {PictureModes.HpEnhance,Resources.Text_HpEnhanceDescription}
            };

            //Notes: Redd not contains the mode PictureModes.Native
            _modePreviewImageTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.Gaming, $"{PackUri}/Assets/img_gaming mode@3x.png" },
                { PictureModes.Neutral, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.Cinema, $"{PackUri}/Assets/img_movie mode@3x.png" },
                { PictureModes.Warm, $"{PackUri}/Assets/img_warm mode@3x.png" },
                { PictureModes.Cool, $"{PackUri}/Assets/img_cool mode@3x.png" },
                { PictureModes.Custom, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.Night, $"{PackUri}/Assets/img_low blue light mode@3x.png" },
                {PictureModes.HpEnhance, $"{PackUri}/Assets/img_hp enhance mode-low mode@3x.png"}
            };

            // Same three level images as Raiden and Mew; keep these in step if asset names change.
            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>
            {
                { HPEnhanceLevel.LOW, $"{PackUri}/Assets/img_hp enhance mode-low mode@3x.png" },
                { HPEnhanceLevel.MEDIUM, $"{PackUri}/Assets/img_hp enhance mode-med mode@3x.png" },
                { HPEnhanceLevel.HIGH, $"{PackUri}/Assets/img_hp enhance mode-high mode@3x.png" }
            };
        }
    }
}

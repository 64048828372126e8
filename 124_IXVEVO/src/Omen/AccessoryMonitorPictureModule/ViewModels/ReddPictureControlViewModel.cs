/*
 * Defines the Redd monitor's picture modes for the shared base view model. One override lists
 * eight selectable modes as menu items. The other fills the matching image, description and title
 * tables keyed by mode, plus an enhance-level image table. Nook and Resetti subclass it unchanged,
 * so they present this same set.
 */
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
    /// Offers NEUTRAL in place of Raiden's STANDARD and keeps Raiden's other seven modes, though in
    /// a different order.
    /// </summary>
    public class ReddPictureControlViewModel : AccessoryMonitorPictureBaseViewModelV2
    {
        /// <summary>
        /// Builds a new collection on each call, and entries keep the listed order, so NEUTRAL
        /// comes second and HP_ENHANCE comes last. The Native text is shown for
        /// PictureModes.Custom, the same key the display tables use for the native title and
        /// description.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            //Notes: Redd not contains the mode PictureModes.NATIVE
            return new ObservableCollection<IMenuItem>
            {
                GetModeMenu(Resources.Text_Gaming,PictureModes.GAMING),
                GetModeMenu(Resources.Text_Neutral,PictureModes.NEUTRAL),
                GetModeMenu(Resources.Text_Cinema,PictureModes.CINEMA),
                GetModeMenu(Resources.Text_Warm,PictureModes.WARM),
                GetModeMenu(Resources.Text_Cool,PictureModes.COOL),
                GetModeMenu(Resources.Text_Native,PictureModes.Custom),
                GetModeMenu(Resources.Text_Night,PictureModes.NIGHT),
                GetModeMenu(Resources.Text_HpEnhance,PictureModes.HP_ENHANCE)
            };
        }

        /// <summary>
        /// Replaces all four tables on each call. NEUTRAL has its own title but borrows the
        /// standard description and the standard image. CINEMA takes the movie description and
        /// image, and Custom reuses the standard image. Each mode offered in GetModeMenuCollection
        /// has exactly one entry in every mode table, and a repeated key makes the initializer
        /// throw ArgumentException.
        /// </summary>
        protected override void GetModeDisplayContent()
        {
            //Notes: Redd not contains the mode PictureModes.NATIVE
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.GAMING, Resources.Text_GamingMode },
                { PictureModes.NEUTRAL, Resources.Text_NeutralMode },
                { PictureModes.CINEMA, Resources.Text_CinemaMode },
                { PictureModes.WARM, Resources.Text_WarmMode },
                { PictureModes.COOL, Resources.Text_CoolMode },
                { PictureModes.Custom, Resources.Text_NativeMode },
                { PictureModes.NIGHT, Resources.Text_NightMode },
                { PictureModes.HP_ENHANCE,Resources.Text_HpEnhanceMode}
            };

            //Notes: Redd not contains the mode PictureModes.NATIVE
            _modeDescriptionTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.GAMING, Resources.Text_GamingDescription },
                { PictureModes.NEUTRAL, Resources.Text_StandardDescription },
                { PictureModes.CINEMA, Resources.Text_MovieDescription },
                { PictureModes.WARM, Resources.Text_WarmDescription },
                { PictureModes.COOL, Resources.Text_CoolDescription },
                { PictureModes.Custom, Resources.Text_NativeDescription },
                { PictureModes.NIGHT, Resources.Text_LowBlueLightDescription },
                {PictureModes.HP_ENHANCE,Resources.Text_HpEnhanceDescription}
            };

            //Notes: Redd not contains the mode PictureModes.NATIVE
            _modePreviewImageTable = new Dictionary<PictureModes, string>
            {
                { PictureModes.GAMING, $"{PackUri}/Assets/img_gaming mode@3x.png" },
                { PictureModes.NEUTRAL, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.CINEMA, $"{PackUri}/Assets/img_movie mode@3x.png" },
                { PictureModes.WARM, $"{PackUri}/Assets/img_warm mode@3x.png" },
                { PictureModes.COOL, $"{PackUri}/Assets/img_cool mode@3x.png" },
                { PictureModes.Custom, $"{PackUri}/Assets/img_standard mode@3x.png" },
                { PictureModes.NIGHT, $"{PackUri}/Assets/img_low blue light mode@3x.png" },
                {PictureModes.HP_ENHANCE, $"{PackUri}/Assets/img_hp enhance mode-low mode@3x.png"}
            };

            // Maps the three enhance levels to images. The LOW path equals the HP_ENHANCE entry
            // above, so the mode's first preview and the low level show the same image.
            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>
            {
                { HPEnhanceLevel.LOW, $"{PackUri}/Assets/img_hp enhance mode-low mode@3x.png" },
                { HPEnhanceLevel.MEDIUM, $"{PackUri}/Assets/img_hp enhance mode-med mode@3x.png" },
                { HPEnhanceLevel.HIGH, $"{PackUri}/Assets/img_hp enhance mode-high mode@3x.png" }
            };
        }
    }
}

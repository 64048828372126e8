/*
 * Supplies the picture-mode data for its monitor view model: the drop-down menu items, tables that
 * map each mode to a title, a description and a preview image, and a table that maps each enhance
 * level to an image. The constructor only passes the analytics service to the Ewok base. Both
 * overrides just build data and assign it to inherited fields; when that data is read is up to the
 * base classes.
 */
using IXVEVO.Omen.AccessoryMonitorPictureModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;


namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class CirrusPictureControlViewModel : EwokPictureControlViewModel
    {
        public CirrusPictureControlViewModel(IAnalyticsService analyticsService) : base(analyticsService)
        {
}

        /// <summary>
        /// Display mode drop down menu item collection.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            // Eight modes, one GetModeMenu call each, pairing a resource label with its enum
            // value. The collection keeps this insertion order.
            return new ObservableCollection<IMenuItem>()
            {
                GetModeMenu(Resources.Text_Gaming, PictureModes.GAMING),
                GetModeMenu(Resources.Text_Neutral, PictureModes.NEUTRAL),
                GetModeMenu(Resources.Text_Cinema, PictureModes.CINEMA),
                GetModeMenu(Resources.Text_Warm, PictureModes.WARM),
                GetModeMenu(Resources.Text_Cool, PictureModes.COOL),
                GetModeMenu(Resources.Text_Native, PictureModes.NATIVE),
                GetModeMenu(Resources.Text_LowBlueLight, PictureModes.LOW_BLUE_LIGHT),
                GetModeMenu(Resources.Text_HpEnhance, PictureModes.HP_ENHANCE)
            };
        }

        /// <summary>
        /// Get mode description content in the mode display area.
        /// </summary>
        protected override void GetModeDisplayContent()
        {
            // The keys are the same eight modes as the menu, one for one. In a collection
            // initializer, a mode listed twice throws ArgumentException when this method runs.
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.GAMING, Resources.Text_GamingMode },
                { PictureModes.NEUTRAL, Resources.Text_NeutralMode },
                { PictureModes.CINEMA, Resources.Text_CinemaMode },
                { PictureModes.WARM, Resources.Text_WarmMode },
                { PictureModes.COOL, Resources.Text_CoolMode },
                { PictureModes.NATIVE, Resources.Text_NativeMode },
                { PictureModes.LOW_BLUE_LIGHT,Resources.Text_LowBlueLightMode },
                { PictureModes.HP_ENHANCE, Resources.Text_HpEnhanceMode }
            };

            // Some description resources are named differently from their mode: NEUTRAL takes the
            // standard description and CINEMA takes the movie description.
            _modeDescriptionTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.GAMING, Resources.Text_GamingDescription },
                { PictureModes.NEUTRAL, Resources.Text_StandardDescription },
                { PictureModes.CINEMA, Resources.Text_MovieDescription },
                { PictureModes.WARM, Resources.Text_WarmDescription },
                { PictureModes.COOL, Resources.Text_CoolDescription },
                { PictureModes.NATIVE, Resources.Text_NativeDescription },
                { PictureModes.LOW_BLUE_LIGHT, Resources.Text_LowBlueLightDescription },
                { PictureModes.HP_ENHANCE, Resources.Text_HpEnhanceDescription }
            };

            // The values are WPF pack-style component paths into this assembly's Assets folder.
            // NEUTRAL and NATIVE share the standard image. HP_ENHANCE uses the same image as the
            // LOW entry in the enhance-level table below.
            _modePreviewImageTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.GAMING, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_gaming mode@3x.png" },   
                { PictureModes.NEUTRAL, "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png" },
                { PictureModes.CINEMA,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_movie mode@3x.png"  },
                { PictureModes.WARM,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_warm mode@3x.png" },
                { PictureModes.COOL,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_cool mode@3x.png" },
                { PictureModes.NATIVE,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png" },
                { PictureModes.LOW_BLUE_LIGHT,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_low blue light mode@3x.png" },
                { PictureModes.HP_ENHANCE,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png" }
            };
            // There is one path for each of the three enhance levels. The file names differ only
            // in the low, med or high part.
            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>()
            {
                {   HPEnhanceLevel.LOW,  "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png" },
                {   HPEnhanceLevel.MEDIUM,  "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-med mode@3x.png" },
                {   HPEnhanceLevel.HIGH,  "/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-high mode@3x.png" }
            };
        }
    }
}

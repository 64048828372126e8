using IXVEVO.Omen.Core.Analytics;
using System.Collections.Generic;
using static IXVEVO.Omen.AccessoryMonitorPictureModule.Properties.Resources;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    /// <summary>
    /// Picture settings for the Jynx monitor: seven modes, each backed by a title, a description
    /// and a preview image keyed by the same PictureModes value.
    /// </summary>
    public class JynxPictureControlViewModel : AccessoryMonitorPictureBaseViewModelV2
    {
        /// <summary>
        /// Builds all four lookup tables; every mode offered in GetModeMenuCollection needs an
        /// entry in the title, description and image tables, so adding a mode means adding it in
        /// all of them.
        /// </summary>
        protected override void GetModeDisplayContent()
        {
            // Native has no image of its own and reuses the standard mode picture; HPEnhance
            // starts on the low-level picture.
            _modePreviewImageTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.Gaming ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_gaming mode@3x.png" },
                { PictureModes.Standard ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png" },
                { PictureModes.Warm ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_warm mode@3x.png" },
                { PictureModes.Cool ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_cool mode@3x.png" },
                { PictureModes.Native ,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_standard mode@3x.png" },
                { PictureModes.LowBlueLight,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_low blue light mode@3x.png"},
                { PictureModes.HPEnhance,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png" }
            };

            _modeDescriptionTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.Gaming ,Text_GamingDescription },
                { PictureModes.Standard ,Text_StandardDescription },
                { PictureModes.Warm ,Text_WarmDescription },
                { PictureModes.Cool ,Text_CoolDescription },
                { PictureModes.Native ,Text_NativeDescription },
                { PictureModes.LowBlueLight,Text_LowBlueLightDescription},
                { PictureModes.HPEnhance,Text_HpEnhanceDescription }
            };

            // One preview per HPEnhanceLevel; the low entry is the same file as the HPEnhance mode
            // preview above.
            _enhancePreviewImageTable = new Dictionary<HPEnhanceLevel, string>()
            {
                { HPEnhanceLevel.Min,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-low mode@3x.png" },
                { HPEnhanceLevel.Middle,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-med mode@3x.png" },
                { HPEnhanceLevel.Max,"/IXVEVO.Omen.AccessoryMonitorPictureModule;component/Assets/img_hp enhance mode-high mode@3x.png" }
            };

            // LowBlueLight is titled as night mode here and in the menu, while its description
            // uses the low blue light text.
            _modeDescriptionTitleTable = new Dictionary<PictureModes, string>()
            {
                { PictureModes.Gaming ,Text_GamingMode },
                { PictureModes.Standard ,Text_StandardMode },
                { PictureModes.Warm ,Text_WarmMode },
                { PictureModes.Cool ,Text_CoolMode },
                { PictureModes.Native ,Text_NativeMode },
                { PictureModes.LowBlueLight,Text_NightMode},
                { PictureModes.HPEnhance,Text_HpEnhanceMode }
            };
        }

        /// <summary>
        /// Menu order follows the order of this list; each entry pairs a short label with the mode
        /// used as the table key.
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                GetModeMenu(Text_Gaming,PictureModes.Gaming),
                GetModeMenu(Text_Standard,PictureModes.Standard),
                GetModeMenu(Text_Warm,PictureModes.Warm),
                GetModeMenu(Text_Cool,PictureModes.Cool),
                GetModeMenu(Text_Native,PictureModes.Native),
                GetModeMenu(Text_Night,PictureModes.LowBlueLight),
                GetModeMenu(Text_HpEnhance,PictureModes.HPEnhance),
            };
        }
    }
}

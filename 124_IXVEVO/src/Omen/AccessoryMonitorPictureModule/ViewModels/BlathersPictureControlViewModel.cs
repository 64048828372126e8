using IXVEVO.Omen.AccessoryMonitorPictureModule.Constants;
using IXVEVO.Omen.AccessoryMonitorPictureModule.Events;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Constant;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.Services;
using IXVEVO.Omen.Core.Model.Constant;
using IXVEVO.Omen.Core.Model.Constant.Analytics;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Regions;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.Interfaces;
using IXVEVO.Omen.Features.Services.Profiles.Common.LightingEffectsInterfaces;
using IXVEVO.Omen.Features.Services.Profiles.Common.Services;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    /// <summary>
    /// Adds no members. Every behaviour comes from ReddPictureControlViewModel, so this type only
    /// gives that view model a separate name for use in code and registration.
    /// </summary>
    public class BlathersPictureControlViewModel : ReddPictureControlViewModel
    {
        public BlathersPictureControlViewModel()
            : base()
        {
            
        }
    }
}

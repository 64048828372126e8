using IXVEVO.Omen.AccessoryMonitorDisplayModule.Helper;
using IXVEVO.Omen.AccessoryMonitorDisplayModule.Resources;
using IXVEVO.Omen.Core.Common.Diagnostics;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.Constants;
using IXVEVO.Omen.Features.Services.Profiles.Common.Extensions;
using IXVEVO.Omen.Features.Services.Profiles.Common.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.Types;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    public partial class AccessoryMonitorSettingControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
    }
}

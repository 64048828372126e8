/*
 * A picture-control view model that adds nothing to ReddPictureControlViewModel; all of its
 * behaviour comes from that base class.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Regions;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class BlathersPictureControlViewModel : ReddPictureControlViewModel
    {
        /// <summary>
        /// The parameterless constructor only forwards to the base constructor.
        /// </summary>
        public BlathersPictureControlViewModel()
            : base()
        {
            
        }
    }
}

/*
 * Picture control with no members of its own: mode handling, enhance level, defaults and reset all
 * come from AccessoryMonitorPictureBaseModel, and the display product is passed through.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using IXVEVO.Omen.Core.Common.Enums;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    //KimuraPictureControlModel
    //          AccessoryMonitorPictureBaseModel
    public class KimuraPictureControlModel : AccessoryMonitorPictureBaseModel
    {
        #region Constructor
        public KimuraPictureControlModel(DisplayProductEnum displayProduct)
            : base(displayProduct)
        {
        }

        #endregion
    }
}

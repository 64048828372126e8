/*
 * Picture control that only forwards rootName and displayProduct to CirrusPictureControlModel.
 * With no overrides, its mode handling, enhance level, defaults and reset all behave exactly as
 * that base class defines them.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Common.Monitor;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    //RathPictureControlModel
    //          CirrusPictureControlModel
    //                  Cirrus_24_5PictureControlModel
    public class RathPictureControlModel : CirrusPictureControlModel
    {

        #region Constructor
        public RathPictureControlModel(string rootName, DisplayProductEnum displayProduct)
            : base(rootName, displayProduct)
        {
        }
        #endregion
    }
}

/*
 * Hypno-based picture control that uses a 450 ms command delay and resets by replaying the default
 * settings manually. It works out its default mode from the display on every call rather than from
 * a fixed table.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Monitor;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    //MewPictureControlModel
    //       HypnoPictureControlModel
    public class MewPictureControlModel : HypnoPictureControlModel
    {
        public override int CommandDelayTime
        {
            get => 450;
        }

        /// <summary>
        /// 是否有改約物，或頻藍的設定方式不同，需要改到獨立實作
        /// Mew     => true
        /// Mega    => false
        /// </summary>
        public override bool IsResetByManually
        {
            get => true;
        }

        #region Constructor
        public MewPictureControlModel(string rootName, DisplayProductEnum displayProduct)
            : base(rootName, displayProduct)
        {
        }
        #endregion

        public override PictureModes GetDefaultData()
        {
            // Not cached: each call asks again, combining the product, the mode data from
            // GetPictureModeData and the connected display handle.
            return MonitorVCPConfiguration.GetDefaultPicture(_displayProduct, GetPictureModeData(), GetConnectedDisplay());
        }
    }
}

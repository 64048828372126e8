/*
 * A Cirrus model that also requests OSD status checks and sets IsSettingDataInfo. Because of that
 * flag, SetPictureData saves the monitor's brightness and contrast to the profile after each mode
 * switch.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using static IXVEVO.Omen.Core.Common.Monitor.MonitorVCPConfiguration;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    public class HypnoPictureControlModel : CirrusPictureControlModel
    {
        public override bool NeedCheckOSDStatus => true;
        /// <summary>
        /// Switches on the brightness and contrast read-back in
        /// CirrusPictureControlModel.SetPictureData, which only runs when ProfileSupport is true.
        /// </summary>
        public override bool IsSettingDataInfo => true;

        public HypnoPictureControlModel(string rootName, DisplayProductEnum displayProduct) : base(rootName, displayProduct)
        {
        }

        public override PictureModes GetDefaultData()
        {
            // Same lazy caching as in Cirrus: the configured default is loaded once, while
            // _defaultData is still NONE.
            _defaultData = _defaultData == PictureModes.NONE ? AccessoryMonitorDefaultConfigHelper.PictureDefaultConfiguration(_displayProduct) : _defaultData;
            return _defaultData;
        }
    }
}

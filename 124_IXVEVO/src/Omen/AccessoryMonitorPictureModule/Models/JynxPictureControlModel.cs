/*
 * Cirrus-family picture control that keeps Villager's reset and flags, adds a 450 ms command
 * delay, and takes its default mode from the Jynx default configuration.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    // JynxPictureControlModel
    //      VillagerPictureControlModel
    //      CirrusPictureControlModel
    public class JynxPictureControlModel : VillagerPictureControlModel
    {
        public override bool NeedCheckOSDStatus
        {
            get => true;
        }

        public override int CommandDelayTime
        {
            get => 450;
        }

        public override bool IsSettingDataInfo
        {
            get => true;
        }

        #region Constructor

        public JynxPictureControlModel(string rootName, DisplayProductEnum displayProduct)
            : base(rootName, displayProduct)
        {
        }
        #endregion

        public override PictureModes GetDefaultData()
        {
            // The cache is filled on the first call only. The lookup always uses
            // DisplayProductEnum.Jynx, whatever product the constructor received.
            _defaultData = _defaultData == PictureModes.NONE ? AccessoryMonitorDefaultConfigHelper.PictureDefaultConfiguration(DisplayProductEnum.Jynx) : _defaultData;
            return (PictureModes)_defaultData;
        }

    }
}

/*
 * Cirrus-based picture control that turns on the OSD-status check and the setting-data flag. Its
 * reset applies the default mode through SetPictureData with the given level and stores MEDIUM in
 * the profile when that default is not HP_ENHANCE.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    // VillagerPictureControlModel
    //      CirrusPictureControlModel
    public class VillagerPictureControlModel: CirrusPictureControlModel
    {

        public override bool NeedCheckOSDStatus
        {
            get => true;
        }

        public override bool IsSettingDataInfo
        {
            get => true;
        }

        #region Constructor

        
        public VillagerPictureControlModel(string rootName, DisplayProductEnum displayProduct)
            : base(rootName, displayProduct)
        {
        }
        #endregion

        /// <summary>
        /// Device reset to default action
        /// </summary>
        public override async Task ResetDeviceToDefault(HPEnhanceLevel level = HPEnhanceLevel.MEDIUM)
        {
            await SetPictureData(GetDefaultData(), level);
            // SetPictureData stores a level only for HP_ENHANCE, so this step resets the saved
            // level for every other default mode.
            if (GetDefaultData() != PictureModes.HP_ENHANCE)
            {
                SaveProfileData("Picture", "EnhanceLevel", HPEnhanceLevel.MEDIUM);
            }
        }
    }
}

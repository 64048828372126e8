/*
 * Contract for a monitor's picture control: reading the default and current picture modes, writing
 * a mode together with an enhance level, reading or writing that level alone, and resetting the
 * device.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    public interface IAccessoryMonitorPictureControlModel : IAccessoryMonitorBaseModel
    {
        #region Method

        PictureModes GetDefaultData();

        Task<PictureModes> GetCurrentData();

        Task SetPictureData(PictureModes data, HPEnhanceLevel level = HPEnhanceLevel.MEDIUM);

        Task SetHPEnhanceLevel(HPEnhanceLevel level);

        Task<HPEnhanceLevel> GetHPEnhanceLevel();

        Task ResetDeviceToDefault(HPEnhanceLevel level = HPEnhanceLevel.MEDIUM);
        #endregion
    }
}

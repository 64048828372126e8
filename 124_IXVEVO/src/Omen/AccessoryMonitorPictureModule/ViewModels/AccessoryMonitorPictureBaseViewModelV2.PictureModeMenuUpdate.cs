/*
 * Shows or hides the three gaming custom picture mode menu entries based on which custom modes the
 * model reports as supported. Each shown entry gets its display name from the model. If the
 * applied mode is no longer supported, the applied value falls back to the default.
 */
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public partial class AccessoryMonitorPictureBaseViewModelV2 : AccessoryMonitorBaseViewModel
    {
        #region PictureMode IMenuItem Update

        /// <summary>
        /// Update Picture Mode Item Display name and visibility.
        /// </summary>
        private async Task Update_PictureMode()
        {
            var supportModes = _model.GetCustomPictureSupport();

            // Modes are awaited one after another, so each entry's name lookup finishes before the
            // next starts.
            await UserDefinedModeUIUpdate(PictureModes.GamingCustom1, supportModes.Contains(PictureModes.GamingCustom1));
            await UserDefinedModeUIUpdate(PictureModes.GamingCustom2, supportModes.Contains(PictureModes.GamingCustom2));
            await UserDefinedModeUIUpdate(PictureModes.GamingCustom3, supportModes.Contains(PictureModes.GamingCustom3));
        }

        private async Task UserDefinedModeUIUpdate(PictureModes mode, bool exist)
        {
            // Requires an item whose MenuData equals the enum name, such as "GamingCustom1".
            var editProfile = ModeMenuCollection.FirstOrDefault(item => item.MenuData == mode.ToString());
            editProfile.MenuVisibility = exist;

            if (exist)
            {
                editProfile.MenuName = await _model.GetCustomPictureName(mode);
            }

            // Only an unsupported applied mode is reset; a supported one stays applied.
            if (_appliedData == mode && !exist)
            {
                _appliedData = _defaultData;
            }
        }
        #endregion
    }
}

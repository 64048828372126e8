/*
 * Saves the overlay's applied display info to the profile, then optionally announces the save and
 * refreshes the common buttons.
 */
using Prism.Commands;
using Prism.Regions;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Views;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.ViewModels
{
    /// <summary>
    /// ViewModel for overlay control base
    /// </summary>
    public partial class AccessoryMonitorOverlayControlBaseViewModel : AccessoryMonitorBaseViewModel, INavigationAware
    {
        #region Methods

        /// <summary>
        /// Save data to profile
        /// </summary>
        /// <param name="refreshCommonButton"></param>
        /// <param name="showProfilePublish"></param>
        protected virtual void SaveDataToProfile(bool refreshCommonButton, bool showProfilePublish = false)
        {
            // The save always runs first, so any published event comes after the data is written.
            _model.SaveProfileData("Overlay", "DisplayInfo", _appliedDataInfo, true);
            // Publishes only when not refreshing, when the caller asks, and when the model
            // supports profiles; SaveDataToProfile(true) alone saves without publishing.
            if (!_isRefreshing && showProfilePublish && _model.ProfileSupport)
            {
                OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            }

            // This does not depend on the publish check and runs even while _isRefreshing is set.
            if (refreshCommonButton)
            {
                ShowCommonButton();
            }
        }
        #endregion
    }
}

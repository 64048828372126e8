/*
 * Maps the AMD SDK failure reason held in one shared static property to two things: display
 * strings, and a screen-view, category and label triple for the sanity-check view model. Set
 * AmdSDKInitFailReason first, then call the lookups. Each lookup indexes a dictionary directly, so
 * a reason with no entry throws KeyNotFoundException.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Collections.Generic;
using static IXVEVO.Omen.Core.UI.Common.ViewModels.StartupSanityCheckGA;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class SanityCheckHelper
    {
        /// <summary>
        /// Each entry holds two resource strings, the title text first and the message text second.
        /// SERVICE_VER_OUT_OF_DATE appears here but not in _gaEvent.
        /// </summary>
        private static readonly Dictionary<OverClockingSDKFailReason, string[]> _reason = new Dictionary<OverClockingSDKFailReason, string[]>()
        {
             {OverClockingSDKFailReason.SERVICE_NOT_FOUND, new string[] { Resources.Text_Sanity_Title_Error_Intel_Amd_Service_Not_Found,Resources.Text_Sanity_RyzenMaster_Service_Not_Running} },
             {OverClockingSDKFailReason.SERVICE_NOT_RUNNING, new string[] { Resources.Text_Sanity_Title_Error_Intel_Amd_Service_Not_Running,Resources.Text_Sanity_RyzenMaster_Service_Not_Running} },
             {OverClockingSDKFailReason.SERVICE_VER_OUT_OF_DATE, new string[] { Resources.Text_Sanity_Title_Error_Intel_Xtu_Version_Out_Of_Date,Resources.Text_Sanity_Sdk_OutOfDate} },
             {OverClockingSDKFailReason.UNEXPECTED_REBOOT, new string[] { Resources.Text_Sanity_Title_Error_Unexcepted_Reboot_During_Installation,Resources.Text_Sanity_Sdk_Installation_Interrupted} },
             {OverClockingSDKFailReason.INIT_FAIL, new string[] { Resources.Text_Sanity_Title_Error_Intel_Amd_Service_Initialization_Fail,Resources.Text_Sanity_RyzenMaster_Service_Not_Running} },
        };

        /// <summary>
        /// Elements must stay in the order ScreenView, Category, Label, because SetGaEvent casts
        /// them by position. INIT_FAIL reuses the same view and label as SERVICE_NOT_FOUND.
        /// </summary>
        private static readonly Dictionary<OverClockingSDKFailReason, object[]> _gaEvent = new Dictionary<OverClockingSDKFailReason, object[]>()
        {
            {OverClockingSDKFailReason.SERVICE_NOT_FOUND, new object[]{ ScreenView.RyzenSDKFail, Category.AMDSDK, Label.RyzenSDKFail }},
            {OverClockingSDKFailReason.SERVICE_NOT_RUNNING, new object[]{ ScreenView.RyzenNotRunning, Category.AMDSDK, Label.RyzenNotRunning }},
            {OverClockingSDKFailReason.UNEXPECTED_REBOOT, new object[]{ ScreenView.UnexceptedRebootDuringInstallation, Category.AMDSDK, Label.UnexceptedRebootDuringInstallation }},
            {OverClockingSDKFailReason.INIT_FAIL, new object[]{ ScreenView.RyzenSDKFail, Category.AMDSDK, Label.RyzenSDKFail} },
        };

        /// <summary>
        /// Starts as SUCCESS, which neither dictionary contains. Lookups made before a failure
        /// reason is assigned therefore throw.
        /// </summary>
        public static OverClockingSDKFailReason AmdSDKInitFailReason { get; set; } = OverClockingSDKFailReason.SUCCESS;

        public static string[] GetFailReasonDesc()
        {
            return _reason[AmdSDKInitFailReason];
        }

        public static object[] GetFailGaEvent()
        {
            return _gaEvent[AmdSDKInitFailReason];
        }

        /// <summary>
        /// For SERVICE_VER_OUT_OF_DATE, GetFailGaEvent throws before TrackGaData is reached,
        /// because that reason has no analytics entry.
        /// </summary>
        public static void SetGaEvent(StartupSanityCheckControlViewModel sanityCheckVM)
        {
            var d = GetFailGaEvent();
            sanityCheckVM.TrackGaData((ScreenView)d[0], (Category)d[1], (Label)d[2]);
        }
    }
}

using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// Analytics helper for the startup error screens; screen views and click events go through the
    /// builder that ModuleAnalyticsBase provides.
    /// </summary>
    public class StartupSanityCheckGA : ModuleAnalyticsBase
    {
        // Error Screens' ScreenView
        public enum ScreenView
        {
            UnauthorizedAccessException,
            UnexceptedRebootDuringInstallation,
            OMENSDKOutOfDate,       // OMEN SDK out-of-date
            HWIDError,              // HWID failure
            IntelXTUOOD,            // XTU 6.5.5 is detected. (used for OD/Monitoring; Intel SDK will handle at its initialization)
            XTUNotRunning,          // XTU 7.0.3 service enabled but not run (or initializing)
            XTUNotExisted,          // XTU 7.0.3 not detected
            RebootDuringInstall,    // XTU 7.0.3 INSTLALL_PENDING_INSTALL or INSTLALL_PENDING_REBOOT_PENDING
            XTUFunctionLost,        // XTU 7.0.3 DeAPIContexNotFound
            XTUSDKFail,             // Intel SDK failed to start
            RyzenNotRunning,        // Ryzen service enabled but not run (or initializing)
            RyzenNotExisted,        // No SDK Info on Ryzen service
            RyzenSDKFail,           // Ryzen SDK unknown error
            RealtekDriverError,     // Realtek Driver Error, missing? usually the registry value is missing
            RealtekAdaptorError,    // Realtek Error to get SDK adaptor version string, usually device is unaivalable
            RealtekSDKError,        // Realtek Error of SDK inner error
            CamVoiceSDKError,       // Sentry One SDK unknown error
            FusionServiceStopped,   // Fusion service is not in RUNNING state
            FusionServiceNotFound,  // No Fusion service entry or Fusion device node found
            FusionDeviceNotFound,   // Fusion driver found but the Fusion device node is not found.
            OMENPCNotSupported,     // OMEN Command Center is not designed for the current PC
            FusionDriverOOD,        // outdated Fusion driver
            VBSOnFeatureOff,        // VBS is enabled in Windows 11 but some OMEN App features requires it to be disabled
            ProblemDownloadingPackage, // Network issue. Such as: We were unable to connect to the server. Please check your network connection.
            UpdateIsPendingReboot,    // pending reboot for latest windows update
            BIOSUpdateNeeded, // TPM BIOS update survey.
            RebootAfterUpdate, // pending reboot for OGLE update
            View_Remind_to_reboot_after_driver_install,
            View_HP_related_device_missing_warning,
            View_Service_missing_warning,
            View_Service_stopped_warning,
            View_OMEN_by_HP_software_support_for_legacy_devices_warning,
            RemindRestartBackground_After_Driver_Installed
        }

        // Error Screens' Action
        public enum Action
        {
            Here_Clicked,
            Update_Clicked,
            Feedback_Clicked,
            OK_Clicked,
            Here_Update_Clicked,
            CoreIsolation_Clicked,
            Feature_Clicked,
            RebootNow_Clicked,
            RebootLater_Clicked,
            Services_Clicked, // link to services
            InstallDriverRequireDialog_Click,
            LinkClick,
            RebootAfterDriverInstall 
        }

        // module categories (X for targeting)
        public enum Category
        {
            OMENSDK,
            IntelSDK,
            AMDSDK,
            RealtekSDK,
            CamVoiceSDK,
            FusionServiceModule,
            FusionServiceApp,
            FusionDriver,
            VBS,
            UnderVolting,
            Download, // problem downloading package,
            RebootAfterUpdate,
            UpdateIsPendingReboot,
            Info,
            Install_driver_OGH,
            Remind_restart
        }

        /// <summary>
        /// Label names only partly match ScreenView (XTUOOD here, IntelXTUOOD there), so keep the
        /// two enums in step by hand.
        /// </summary>
        public enum Label
        {
            UnauthorizedAccessException,
            HWIDError,
            OMENSDKOutOfDate,
            XTUOOD,
            UnexceptedRebootDuringInstallation,
            XTUNotRunning,
            XTUNotExisted,
            RebootDuringInstall,
            XTUFunctionLost,
            XTUSDKFail,
            RyzenNotRunning,
            RyzenNotExisted,
            RyzenSDKFail,
            RealtekDriverError,
            RealtekAdaptorError,
            RealtekSDKError,
            CamVoiceSDKError,
            FusionServiceStopped,
            FusionServiceNotFound,
            FusionDeviceNotFound,
            OMENPCNotSupported,
            NA,
            VBSOnFeatureOff,
            Close_OGH_after_driver_install,
            Hp_related_device_missing,
            Service_missing_warning,
            Service_stopped_warning,
            Service_missing_warning_legacy
        }

        /// <summary>
        /// The builder is created with the member names of the category, action and label
        /// values the caller passes.
        /// </summary>
        public static Task TrackEvent(Category category, Action action, Label label)
        {
            return ((IAnalyticsBuilder)GetOrCreateBuilder(category.ToString(), action.ToString(), label.ToString())).SendAsync();
        }

        /// <summary>
        /// The screen path is "/" followed by the enum member name, so renaming a ScreenView member
        /// changes the path that gets reported. For example, HWIDError is sent as "/HWIDError".
        /// </summary>
        public static Task TrackScreenViewHit(ScreenView screenView)
        {
            return ((IAnalyticsBuilder)SetViewAnalytics("/" + screenView.ToString())).SendAsync();
        }
    }
}

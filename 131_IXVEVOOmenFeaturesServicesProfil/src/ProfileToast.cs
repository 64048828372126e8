/*
 * Shows a Windows toast announcing a profile switch, at most once in a row for the same profile
 * id, and does the work on a background task. The id is checked once without the lock and again
 * under a static lock, then compared with the last id that actually produced a toast. A toast is
 * sent only when the game profile store allows notifications and a supported or attached device is
 * found. Empty or default logo paths are swapped for bundled icons before the toast is sent.
 */
using System;
using System.Reflection;
using System.IO;
using System.Threading.Tasks;
using System.Linq;

using IXVEVO.Omen.Features.Services.Profiles.Background.Properties;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.GameProfile;
using IXVEVO.Omen.Core.UI.Common.Utilities;
 
using Microsoft.Toolkit.Uwp.Notifications;
using Windows.Foundation;
using Windows.UI.Notifications;

namespace IXVEVO.Omen.Features.Services.Profiles.Background
{
    internal class ProfileToast
    {
        private static readonly string DEFAULT_LOGO_FILE_NAME = "profile_default_image.png";
        private static readonly string TOAST_ICON_FILE_NAME = "toast-icon.png";
        private static readonly string OMEN_ICON_FILE_NAME = "icon_omen_logo.png";
        private static readonly string RESOURCES_FOLDER = @"Resources\Images";

        private static readonly object _lock = new object();
        /// <summary>
        /// Starts empty, so an empty profileId never passes the checks and never shows a toast.
        /// </summary>
        private static string _lastProfileShownProfileId = string.Empty;

        private static string _resourcesFolderPath;
        private static string ResourcesFolderPath
        {
            get
            {
                if (_resourcesFolderPath == null)
                {
                    // Resolves to Resources\Images beside the executing assembly and caches it
                    // after the first call.
                    _resourcesFolderPath = Path.Combine(Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName, RESOURCES_FOLDER);
                }
                return _resourcesFolderPath;
            }
        }
        public static void Show(string profileId, string profileName, string logoPath)
        {
             // Show returns at once; the caller does not wait for the checks or the toast.
             Task.Run(() =>
             {
                 //Sending notification only if no toast has been displayed for this profile yet
                 if (profileId != _lastProfileShownProfileId)
                 {
                     lock (_lock)
                     {
                         // Checked again because another task may have recorded the same id while
                         // this one waited for the lock.
                         if (profileId != _lastProfileShownProfileId)
                         {
                             bool isNotificationAllowed = new GameProfileStore().AreNotificationsAllowed;
                             bool IsAnyDeviceAttached = ProfileSupportedDeviceList.IsProfileSupportedFeatures() || ProfileDeviceManager.IsAnyAttached();
                             
                             if (IsAnyDeviceAttached && isNotificationAllowed)
                             {
                                 OMENEventSource.Log.Info($"ProfileBg [ProfileToast]: Showing toast notification.");

								 // An empty path gets the OMEN logo; a path containing the default
								 // image name gets the toast icon; any other path is used as
								 // given.
								 if (string.IsNullOrEmpty(logoPath))
                                 {
                                     logoPath = Path.Combine(ResourcesFolderPath, OMEN_ICON_FILE_NAME);
                                 }
                                 else if (logoPath.Contains(DEFAULT_LOGO_FILE_NAME))
                                 {
                                     logoPath = Path.Combine(ResourcesFolderPath, TOAST_ICON_FILE_NAME);
                                 }

                                 OMENEventSource.Log.Info("ProfileBg Toast icon Path: " + logoPath);
                                 var toastMsg = string.Format(Resources.SwitchedProfiles, profileName);

                                 Utility.SendToast(Resources.AppTitle, toastMsg, null, logoPath, ToastTag.OMEN_Profiles_Notification);
                                 // Recorded only after sending, so a call skipped for missing
                                 // permission or device can show the toast on a later try.
                                 _lastProfileShownProfileId = profileId;
                             }
                         }
                     }
                 }
             });
        }
    }
}

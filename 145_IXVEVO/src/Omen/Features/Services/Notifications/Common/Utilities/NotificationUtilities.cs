/*
 * Turns cloud notification feeds into local Notification entities and decides which of them are
 * kept and counted as unseen. Toast notifications are downloaded with a request built from
 * app-launch statistics and a content secret that is cached per server stack. User notifications
 * are downloaded page by page, filtered against the local list, filled in from cached templates
 * and stored according to each category's alert style. Notification settings are read from and
 * merged into the registry repository. P/Invoke helpers read the input desktop name, whether the
 * desktop can be switched to, and the Focus Assist state, so callers can tell whether the session
 * is locked or quiet. Shared state is held in static fields: lazily created repositories, one
 * common store, one registry service, and the cached secret with its lock.
 */
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utility;
using IXVEVO.Omen.Features.Services.Notifications.Module.Models;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.SharedSettings.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.UnifiedLogin.Utilities;
using NotificationAlertType = IXVEVO.Omen.SharedSettings.Models.NotificationAlertType;
using UserNotificationSettings = IXVEVO.UnifiedLogin.Models.UserNotificationSettings;
using OmenTrace = IXVEVO.Omen.Core.Common.Utilities.OMENEventSource;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    /// <summary>
    /// Stateless apart from its static fields, so every caller in the process shares the same
    /// repositories, common store and cached content secret.
    /// </summary>
    public static class NotificationUtilities
    {
        #region Private Variables
        /// <summary>
        /// WNF state name handed to NtQueryWnfStateData by DetectFocusAssistState; the two words
        /// are passed through exactly as given.
        /// </summary>
        private static WNF_STATE_NAME _wNF_SHEL_QUIETHOURS_ACTIVE_PROFILE_CHANGED
            = new WNF_STATE_NAME(0xA3BF1C75, 0xD83063E);
        /// <summary>
        /// Lock taken by GetContentSecret while it replaces LastStack and ContentSecret together,
        /// so the pair is written as one step.
        /// </summary>
        static readonly object ContentSecretLock = new object();
        #endregion
        #region Public Properties
        /// <summary>
        /// Stack that ContentSecret was last built for; it starts null, so the first
        /// GetContentSecret call always builds the secret.
        /// </summary>
        private static IXVEVO.Omen.Core.Utilities.ServerStack? LastStack;

        /// <summary>
        /// Written only by GetContentSecret here; callers should read it through that method so
        /// that it matches the current stack.
        /// </summary>
        public static SecureString ContentSecret;

        /// <summary>
        /// Index passed to GetUserObjectInformation that asks for the object's name rather than its
        /// type or flags.
        /// </summary>
        private const int UOI_NAME = 0x02;

        #endregion

        #region Interop

        /// <summary>
        /// Sequential layout with an inline two-element array, so Marshal.StructureToPtr writes
        /// exactly two uint values (8 bytes) into the buffer given to the native call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WNF_STATE_NAME
        {
            /// <summary>
            /// ByValArray with SizeConst 2 expects the managed array to hold two elements when
            /// marshalled; the constructor always creates one of that length.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public uint[] _data;

            public WNF_STATE_NAME(UInt32 data1, UInt32 data2)
            {
                _data = new uint[] { data1, data2 };
            }

        }

        /// <summary>
        /// Some names share a value, for example DESKTOP_READOBJECTS and WINSTA_ENUMDESKTOPS are
        /// both 1, because desktop and window-station rights are read according to the object they
        /// are applied to.
        /// </summary>
        [System.Flags]
        public enum ACCESS_MASK : uint
        {
            DELETE = 0x00010000,
            READ_CONTROL = 0x00020000,
            WRITE_DAC = 0x00040000,
            WRITE_OWNER = 0x00080000,
            SYNCHRONIZE = 0x00100000,
            /// <summary>
            /// Equals DELETE | READ_CONTROL | WRITE_DAC | WRITE_OWNER: 0x10000 + 0x20000 + 0x40000
            /// + 0x80000 = 0xF0000; adding SYNCHRONIZE (0x100000) gives STANDARD_RIGHTS_ALL,
            /// 0x1F0000.
            /// </summary>
            STANDARD_RIGHTS_REQUIRED = 0x000F0000,
            STANDARD_RIGHTS_READ = 0x00020000,
            STANDARD_RIGHTS_WRITE = 0x00020000,
            STANDARD_RIGHTS_EXECUTE = 0x00020000,
            STANDARD_RIGHTS_ALL = 0x001F0000,
            SPECIFIC_RIGHTS_ALL = 0x0000FFFF,
            ACCESS_SYSTEM_SECURITY = 0x01000000,
            MAXIMUM_ALLOWED = 0x02000000,
            GENERIC_READ = 0x80000000,
            GENERIC_WRITE = 0x40000000,
            GENERIC_EXECUTE = 0x20000000,
            GENERIC_ALL = 0x10000000,
            DESKTOP_READOBJECTS = 0x00000001,
            DESKTOP_CREATEWINDOW = 0x00000002,
            DESKTOP_CREATEMENU = 0x00000004,
            DESKTOP_HOOKCONTROL = 0x00000008,
            DESKTOP_JOURNALRECORD = 0x00000010,
            DESKTOP_JOURNALPLAYBACK = 0x00000020,
            DESKTOP_ENUMERATE = 0x00000040,
            DESKTOP_WRITEOBJECTS = 0x00000080,
            /// <summary>
            /// Value 0x100 is 256, the same access value that DetectIfWindowIsLocked passes to
            /// OpenDesktop as a plain int.
            /// </summary>
            DESKTOP_SWITCHDESKTOP = 0x0000100,
            WINSTA_ENUMDESKTOPS = 0x00000001,
            WINSTA_READATTRIBUTES = 0x00000002,
            WINSTA_ACCESSCLIPBOARD = 0x00000004,
            WINSTA_CREATEDESKTOP = 0x00000008,
            WINSTA_WRITEATTRIBUTES = 0x00000010,
            WINSTA_ACCESSGLOBALATOMS = 0x00000020,
            WINSTA_EXITWINDOWS = 0x00000040,
            WINSTA_ENUMERATE = 0x00000100,
            WINSTA_READSCREEN = 0x00000200,
            /// <summary>
            /// OR of every WINSTA_ right listed above: 0x7F from the first seven plus 0x100 and
            /// 0x200 gives 0x37F.
            /// </summary>
            WINSTA_ALL_ACCESS = 0x0000037F
        }


        /// <summary>
        /// Returns an NTSTATUS where 0 means success; pBuffer is declared as an out IntPtr, so up
        /// to nBufferSize bytes of state data land directly in that pointer-sized value instead of
        /// in separate memory.
        /// </summary>
        [DllImport("NtDll.dll", SetLastError = true)]
        private static extern System.UInt32 NtQueryWnfStateData(
            IntPtr pStateName,
            IntPtr pTypeId,
            IntPtr pExplicitScope,
            out System.UInt32 nChangeStamp,
            out IntPtr pBuffer,
            ref System.UInt32 nBufferSize
        );

        /// <summary>
        /// ANSI OpenDesktopA with the handle returned as int; 0 means the desktop could not be
        /// opened.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Ansi, EntryPoint = "OpenDesktopA", ExactSpelling = true, SetLastError = true)]
        static extern int OpenDesktop(string lpszDesktop, int dwFlags, bool fInherit, int dwDesiredAccess);

        /// <summary>
        /// Opens the desktop that is currently receiving user input; the IntPtr handle it returns
        /// is closed through the IntPtr CloseDesktop overload.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr OpenInputDesktop(uint dwFlags, bool fInherit, NotificationUtilities.ACCESS_MASK dwDesiredAccess);


        /// <summary>
        /// Fills pvInfo with the information selected by nIndex and returns false when the call
        /// fails, for example when the buffer is too small.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool GetUserObjectInformation(IntPtr hObj, int nIndex,
            [Out]
                byte[] pvInfo, uint nLength, out uint lpnLengthNeeded);

        /// <summary>
        /// Overload for handles returned by OpenInputDesktop.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool CloseDesktop(IntPtr hDesktop);

        /// <summary>
        /// Overload for the int handles returned by OpenDesktop; both overloads map to the same
        /// user32 export.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Ansi, EntryPoint = "CloseDesktop", ExactSpelling = true, SetLastError = true)]
        static extern int CloseDesktop(int hDesktop);

        /// <summary>
        /// Returns 0 when the desktop cannot be made active; DetectIfWindowIsLocked takes that
        /// failure as a sign that the session is locked.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Ansi, EntryPoint = "SwitchDesktop", ExactSpelling = true, SetLastError = true)]
        static extern int SwitchDesktop(int hDesktop);

        /// <summary>
        /// Opens the input desktop with no flags, a non-inheritable handle and GENERIC_ALL access.
        /// </summary>
        private static IntPtr OpenInputDesktop()
        {
            return OpenInputDesktop(0, false, NotificationUtilities.ACCESS_MASK.GENERIC_ALL);
        }
        /// <summary>
        /// Scans backwards for the last non-zero byte and keeps everything up to it; for {0x41,
        /// 0x42, 0, 0} end becomes 2 and two bytes are returned. Zero bytes that come before the
        /// last non-zero byte are kept.
        /// </summary>
        private static byte[] TrimBytes(byte[] bytes)
        {
            int end = 0;
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                if (bytes[i] != 0)
                {
                    end = i + 1;
                    break;
                }
            }
            // An empty or all-zero buffer leaves end at 0 and throws, so a name that decodes to
            // nothing never comes back as an empty string.
            if (end == 0)
                throw new Exception("Byte array is empty.");

            return bytes.Take(end).ToArray();
        }

        /// <summary>
        /// Reads the name of the current input desktop into a 256-byte buffer and decodes it as
        /// UTF-8; if the name cannot be read, the handle is closed and "default" is returned.
        /// </summary>
        public static String GetActiveDesktopName()
        {
            IntPtr hDesktop = OpenInputDesktop();

            // Despite its name, this buffer receives the desktop name itself, not a length.
            byte[] lpnLengthNeeded = new byte[256];

            // The needed-length output is discarded, so a name longer than 256 bytes makes the
            // call fail and falls through to "default".
            if (!GetUserObjectInformation(hDesktop, UOI_NAME, lpnLengthNeeded, 256, out _))
            {
                CloseDesktop(hDesktop);
                return "default";
            }

            // Trailing NUL padding is trimmed first, so the string has no zero characters and
            // exact comparisons such as the one in DetectIfWindowIsLocked can match; an exception
            // from TrimBytes skips the CloseDesktop call that follows.
            String strValue = System.Text.Encoding.UTF8.GetString(TrimBytes(lpnLengthNeeded));
            CloseDesktop(hDesktop);
            return strValue;
        }

        #endregion
        /// <summary>
        /// Created on first read with the constructor argument false; the setter replaces the
        /// instance that every method in this class uses from then on.
        /// </summary>
        internal static NotificationsRepository NotificationsRepository
        {
            get
            {

                if (_notificationsRepository == null)
                {
                    _notificationsRepository = new NotificationsRepository(false);
                }
                return _notificationsRepository;
            }

            set => _notificationsRepository = value;
        }

        private static NotificationsRepository _notificationsRepository = null;
        /// <summary>
        /// Same lazy pattern as NotificationsRepository; LoadNotificationDetails reads templates
        /// through it and PopulateNotificationsTemplateDataToDB writes them.
        /// </summary>
        internal static NotificationTemplateRepository NotificationsTemplateRepository
        {
            get
            {

                if (_notificationsTemplateRepository == null)
                {
                    _notificationsTemplateRepository = new NotificationTemplateRepository(false);
                }
                return _notificationsTemplateRepository;
            }

            set => _notificationsTemplateRepository = value;
        }

        private static NotificationTemplateRepository _notificationsTemplateRepository = null;
        /// <summary>
        /// Shared store read for the current server stack, access token, app launch count and the
        /// avatar and image base paths.
        /// </summary>
        private static readonly OCCCommonStore _commonStore = new OCCCommonStore();
        private static readonly IRegistryService _registryService = new WindowsRegistryService();

        /// <summary>
        /// Keeps only entries whose category passes the eligibility check and whose
        /// NotificationType includes the InApp flag, then converts each through
        /// GetNotificationObject; input order is preserved and an empty collection gives an empty
        /// list.
        /// </summary>
        public static List<Notification> CreateNotificationObject(ObservableCollection<OmenNotification> omenNotificationList)
        {
            List<Notification> NotificationList = new List<Notification>();
            NotificationSettingsUtility notificationSettingsUtility = new NotificationSettingsUtility();
            foreach (var notifications in omenNotificationList)
            {
                // HasFlag checks one bit, so a type that combines InApp with other delivery flags
                // still qualifies.
                if (notificationSettingsUtility.IsNotificationEligibleToShow(notifications.Category) && notifications.NotificationType.HasFlag(IXVEVO.Omen.Core.Common.Enums.NotificationType.InApp))
                {
                    var notification = GetNotificationObject(notifications);
                    NotificationList.Add(notification);
                }
            }
            return NotificationList;
        }

        /// <summary>
        /// Copies fields one to one, with a few renames: Type becomes Level, Id becomes ID,
        /// DownloadUrl becomes Url and DownloadText becomes UrlDisplay. Both command flags are
        /// always false, MainCategory is NonUIDriven and the action is NAVIGATION, which marks
        /// these as downloaded toast notifications rather than user notifications.
        /// </summary>
        public static Notification GetNotificationObject(OmenNotification omenNotification)
        {
            var notification = new Notification()
            {
                ExpiryTimeStamp = omenNotification.ExpiryTimeStamp,
                ActiveFromTimestamp = omenNotification.ActiveFromTimestamp,
                FriendlyId = omenNotification.FriendlyId,
                ID = omenNotification.Id,
                IsWarning = omenNotification.IsWarning,
                Level = omenNotification.Type,
                Message = omenNotification.Message,
                PromotedPage = omenNotification.PromotedPage,
                PromotedPageSecondLevel = omenNotification.PromotedPageSecondLevel,
                ScheduleAt = omenNotification.ScheduleAt,
                Title = omenNotification.Title,
                ToastTag = omenNotification.ToastTag,
                Url = omenNotification.DownloadUrl,
                UrlDisplay = omenNotification.DownloadText,
                NotificationType = omenNotification.NotificationType.ToString(),
                IsUrlCommand = false,
                IsRemoveCommand = false,
                Category = omenNotification.Category,
                SubCategory = omenNotification.SubCategory,
                NotificationSubType = omenNotification.NotificationSubType,
                ShowAfterDays = omenNotification.ShowAfterDays,
                RepeatCount = omenNotification.RepeatCount,
                Priority = omenNotification.Priority,
                ForceReshow = omenNotification.ForceReshow,
                DontAskAgain = omenNotification.DontAskAgain,
                MainCategory = NotificationMainCategory.NonUIDriven,
                NotificationAction = NotificationActionType.NAVIGATION
            };

            return notification;
        }
        #region User Notifications
        /// <summary>
        /// Create a list of Notification entity from UserNotification Model
        /// </summary>
        /// <param name="userNotificationList">Notification entity</param>
        /// <returns>List<Notification></returns>
        public static List<Notification> CreateNotificationFromUserNotification(ObservableCollection<UserNotification> userNotificationList)
        {
            // User notifications are kept only when their category is eligible and
            // ClientVisibility is true.
            List<Notification> notificationList = new List<Notification>();
            NotificationSettingsUtility notificationSettingsUtility = new NotificationSettingsUtility();
            foreach (var notifications in userNotificationList)
            {
                if (notificationSettingsUtility.IsNotificationEligibleToShow(notifications.Category) && notifications.ClientVisibility)
                {
                    // ActiveFromTimestamp takes CreatedAt, requester and receiver ids are null
                    // when those objects are absent, AdditionalProps is stored as a JSON string,
                    // and UseMessageTemplate is true exactly when MessageDetails is null, so
                    // LoadNotificationDetails later fills Title and Message from a template.
                    var notification = new Notification()
                    {
                        ID = notifications.NotificationId,
                        Category = notifications.Category,
                        SubCategory = notifications.SubCategory,
                        CreatedAt = notifications.CreatedAt,
                        UpdatedAt = notifications.UpdatedAt,
                        ExpiryTimeStamp = notifications.ExpiryTimeStamp,
                        EventId = notifications.EventId,
                        EventType = notifications.EventType,
                        OriginatedBy = notifications.OriginatedBy,
                        UserId = notifications.UserId,
                        ClientVisibility = notifications.ClientVisibility,
                        RequesterClientId = notifications.Requester?.UserId,
                        ReceiverClientId = notifications.Receiver?.UserId,
                        ActiveFromTimestamp = notifications.CreatedAt,
                        ShownState = GetNotificationState(notifications.State),
                        PromotedPage = notifications.Action?.PromotedPage,
                        PromotedPageSecondLevel = notifications.Action?.PromotedPageSecondLevel,
                        AdditionalProps = JsonConvert.SerializeObject(notifications.AdditionalProps),
                        UseMessageTemplate = notifications?.MessageDetails is null,
                        MainCategory = NotificationMainCategory.UIDriven
                    };
                    // When details are present they supply the text directly; note that IconUrl is
                    // stored in RequesterAvatarName.
                    if (notifications.MessageDetails != null)
                    {
                        notification.Title = notifications.MessageDetails?.Title;
                        notification.RequesterAvatarName = notifications.MessageDetails?.IconUrl;
                        notification.Message = notifications.MessageDetails?.Description;
                    }
                    // AdjustRequesterId runs after all fields are set, so it sees the final
                    // requester and receiver ids.
                    NotificationMessageHelper notificationHelper = new NotificationMessageHelper();
                    notificationHelper.AdjustRequesterId(notification); //Self Notification Changes
                    notificationList.Add(notification);
                }

            }
            return notificationList;
        }

        /// <summary>
        /// Maps the server state text to the stored ShownState: "SHOWN" gives 1 and "READ" gives 2;
        /// any other value, including null or different casing, gives 0, which
        /// GetUnseenNotificationsCountFromDB counts as unseen.
        /// </summary>
        public static int GetNotificationState(string state)
        {
            switch (state)
            {
                case "SHOWN":
                    return 1;
                case "READ":
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Hashes the stream from its current position to the end with SHA-256 and returns 64
        /// lowercase hex characters, two per byte ("x2" turns byte 0x0A into "0a"); the stream is
        /// left at its end.
        /// </summary>
        public static string GetHash(Stream stream)
        {
            using (var SHA256Instance = SHA256.Create())
            {
                byte[] hash = SHA256Instance.ComputeHash(stream);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Each call builds a new CloudApi with a fresh OCCAuthProvider and the shared store; the
        /// returned task carries the response and the HTTP status code.
        /// </summary>
        public static Task<(UserInfoResponse response, int statusCode)> GetUserAvatarGameHandle(UserInfoRequest clientIds)
        {
            //code for downloading the quick sign requester's avatar image and game handle
            OmenTrace.Log.Info("GetUserAvatarGameHandle: Download Requester Client Ids Game Handle and Avatar Name");
            return new CloudApi(new OCCAuthProvider(), _commonStore).GetRequesterUserInfo(clientIds);
        }

        /// <summary>
        /// Fetches one page per call; HandleUserNotificationsAsync keeps calling it while the
        /// result reports another page.
        /// </summary>
        private static Task<UserNotificationResult> DownloadUserNotifications()
        {
            OmenTrace.Log.Info("DownloadUserNotifications(): downloads user notifications from server.");
            //This method currently trigger goto OCC for getting the notification
            return new CloudApi(new OCCAuthProvider(), _commonStore).GetUserNotifications();
        }

        /// <summary>
        /// Returns the items of latestNotificationsList whose ID appears nowhere in
        /// localNotifications, in their original order. For latest IDs {1, 2, 3} and local IDs {2}
        /// the result is {1, 3}; duplicates inside the latest list are all kept, and the work grows
        /// with the product of the two list sizes.
        /// </summary>
        public static List<Notification> CheckNewNotifications(List<Notification> latestNotificationsList, List<Notification> localNotifications)
        {
            // get difference between two lists
            List<Notification> newNotificationsList = new List<Notification>();
            foreach (var latestNotificationsItr in latestNotificationsList)
            {
                if (!localNotifications.Any(x => x.ID == latestNotificationsItr.ID))
                {
                    newNotificationsList.Add(latestNotificationsItr);
                }
            }
            return newNotificationsList;
        }

        /// <summary>
        /// Returns void, so callers cannot await it; everything before the first await, which
        /// happens only when the template cache is empty, finishes before the call returns.
        /// </summary>
        public static async void LoadNotificationDetails(List<Notification> notificationsList)
        {
            if (ShouldEnableUserNotification())
            {
                var notificationTemplate = NotificationsTemplateRepository.Get();

                // The server is asked for templates only when the local cache is empty; a cached
                // set is never refreshed here.
                if (notificationTemplate.Count <= 0)
                {
                    await GetNotificationTemplateFromServer();
                    notificationTemplate = NotificationsTemplateRepository.Get();
                }
                // Dictionary.Add throws if two templates share the same (Category, SubCategory)
                // pair, which ends the method before any notification is updated or stored.
                Dictionary<(string, string), NotificationTemplate> notificationTemplatesDictionary = new Dictionary<(string, string), NotificationTemplate>();
                foreach (var notificationTemplateItr in notificationTemplate)
                {
                    notificationTemplatesDictionary.Add((notificationTemplateItr.Category, notificationTemplateItr.SubCategory), notificationTemplateItr);
                }


                foreach (var notificationsItr in notificationsList)
                {
                    // Only notifications that arrived without their own message details get their
                    // text overwritten; a notification with no matching template keeps its
                    // existing Title and Message.
                    if (notificationTemplatesDictionary.ContainsKey((notificationsItr.Category, notificationsItr.SubCategory)) && notificationsItr.UseMessageTemplate)
                    {
                        notificationsItr.Title = notificationTemplatesDictionary[(notificationsItr.Category, notificationsItr.SubCategory)].Title;
                        notificationsItr.Message = notificationTemplatesDictionary[(notificationsItr.Category, notificationsItr.SubCategory)].Description;
                    }
                }
            }

            // Runs whether or not the user-notification toggle is on. A notification is stored
            // only when its category settings exist, are enabled and use the FLOATING or TOAST
            // alert style, compared without regard to case; a category without settings is
            // skipped.
            if (NotificationSettingsEnabled())
            {
                NotificationSettingsUtility notificationSettingsUtility = new NotificationSettingsUtility();
                foreach (var notificationsItr in notificationsList)
                {
                    OmenNotificationSettings omenNotificationSettingsItr = notificationSettingsUtility.GetNotificationSettings(notificationsItr.Category);
                    if (omenNotificationSettingsItr?.EnableNotification == true && (string.Equals(omenNotificationSettingsItr.AlertStyle, NotificationAlertType.FLOATING.ToString(), StringComparison.OrdinalIgnoreCase) || string.Equals(omenNotificationSettingsItr.AlertStyle, NotificationAlertType.TOAST.ToString(), StringComparison.OrdinalIgnoreCase)))
                    {
                        NotificationsRepository.InsertOrUpdate(NotificationsRepository.Table, notificationsItr);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the feature toggle lookup throws, so a failing toggle service leaves
        /// user notifications enabled.
        /// </summary>
        public static bool ShouldEnableUserNotification()
        {
            try
            {
                return FeatureToggle.Instance.ShouldEnableUserNotification();
            }
            catch (Exception ex)
            {
                OmenTrace.Log.Error($"ShouldEnableUserNotification: Error: {ex.Message}");
            }
            return true;
        }
        /// <summary>
        /// Unlike ShouldEnableUserNotification it has no try block, so an exception from the toggle
        /// reaches the caller.
        /// </summary>
        public static bool ShouldEnableWelcomeNotifcation()
        {
            return FeatureToggle.Instance.ShouldEnableWelcomeNotification();

        }

        #region Notification Template Methods
        /// <summary>
        /// Retrieve NotificationTemplate from server and store to DB.
        /// </summary>
        /// <returns></returns>
        public static async Task GetNotificationTemplateFromServer()
        {
            // Any status below Constants.HTTPSTATUSCODE_400 is treated as success; otherwise
            // nothing is written and the existing template cache is left as it was.
            var (notificationsTemplate, statusCode) = await DownloadNotificationsTemplate();
            if (statusCode < Constants.HTTPSTATUSCODE_400)
            {
                PopulateNotificationsTemplateDataToDB(notificationsTemplate);
            }
            return;
        }
        /// <summary>
        /// Populate NotificationTemplate data to DB
        /// </summary>
        /// <param name="omenNotificationsTemplate"></param>
        /// <returns></returns>
        public static bool PopulateNotificationsTemplateDataToDB(ObservableCollection<NotificationTemplates> omenNotificationsTemplate)
        {
            List<NotificationTemplate> NotificationTemplateList = new List<NotificationTemplate>();
            foreach (var notifications in omenNotificationsTemplate)
            {
                var notification = new NotificationTemplate()
                {
                    Title = notifications.Title,
                    Description = notifications.Description,
                    Category = notifications.Category,
                    SubCategory = notifications.SubCategory,
                    DefaultActions = new NotificationTemplateDefaultActions()
                    {
                        Type = notifications.DefaultActions.Type,
                        WidgetName = notifications.DefaultActions.WidgetName,
                        Url = notifications.DefaultActions.Url,
                        PromotedPage = notifications.DefaultActions.PromotedPage,
                        PromotedPageSecondLevel = notifications.DefaultActions.PromotedPageSecondLevel,
                        AppName = notifications.DefaultActions.AppName
                    }
                };
                NotificationTemplateList.Add(notification);
            }
            return NotificationsTemplateRepository.Add(NotificationTemplateList);
        }
        /// <summary>
        /// Download NotificationTemplate from server
        /// </summary>
        /// <returns></returns>
        public static Task<(ObservableCollection<NotificationTemplates> response, int statusCode)> DownloadNotificationsTemplate()
        {
            // Logs before the request is created, so the entry appears even if building the auth
            // provider fails.
            OmenTrace.Log.Info("DownloadNotificationsTemplate(): downloads  notifications template from server.");
            // This local store hides the static _commonStore, so the stack and the CloudApi here
            // use a newly created store instead of the shared one.
            OCCCommonStore _commonStore = new OCCCommonStore();
            //This method currently trigger goto OCC for getting the notification template
            return new CloudApi(new ContentAuthProvider(GetContentSecret(_commonStore.CurrentStack)), _commonStore).GetNotificationsTemplate();

        }
        #endregion

        /// <summary>
        /// Returns an empty list unless the user-notification toggle is on and an access token
        /// exists; the toggle is called directly here, so an exception from it reaches the caller
        /// instead of defaulting to true.
        /// </summary>
        public static async Task<List<Notification>> HandleUserNotificationsAsync(List<Notification> localNotifications)
        {
            List<Notification> totalNotificationsList = new List<Notification>();
            if (FeatureToggle.Instance.ShouldEnableUserNotification() && IsUserLoggedIn())
            {
                // Runs before the first download, so the stored key is deleted before paging
                // starts whenever the local list holds no user notifications.
                ResetLastEvaluatedKey(localNotifications);
                UserNotificationResult userNotificationResult;
                // Each page is compared only with localNotifications and not with pages gathered
                // earlier, so the same ID arriving on two pages is added twice.
                do
                {
                    userNotificationResult = await DownloadUserNotifications();

                    //enter only if there is any notification
                    if (userNotificationResult.NotificationList.Count() > 0)
                    {
                        List<Notification> _userNotifications = NotificationUtilities.CheckNewNotifications(NotificationUtilities.CreateNotificationFromUserNotification(userNotificationResult.NotificationList), localNotifications);
                        // Not awaited, because LoadNotificationDetails returns void; the
                        // notifications are added to the result immediately, and their template
                        // text may be filled in later.
                        NotificationUtilities.LoadNotificationDetails(_userNotifications);
                        totalNotificationsList.AddRange(_userNotifications);
                    }
                }
                while (userNotificationResult.HasNextPage);

                // Update Gamer handler using API
                NotificationMessageHelper notificationMessageHelper = new NotificationMessageHelper();
                // Runs once, after every page has been downloaded.
                await notificationMessageHelper.UpdateGamerHandlerAndProfilePictureDetails();
            }
            return totalNotificationsList;
        }

        /// <summary>
        /// Local notifications that have a non-empty UserId count as user notifications; if there
        /// are none, including when the list is empty, the last evaluated key is deleted.
        /// </summary>
        internal static void ResetLastEvaluatedKey(List<Notification> localNotifications)
        {
            bool isUserNotificationAvailableinAppData = false;
            if (localNotifications.Count > 0)
            {
                isUserNotificationAvailableinAppData = localNotifications.Any(x => !string.IsNullOrEmpty(x.UserId));
            }

            if (!isUserNotificationAvailableinAppData)
            {
                OmenTrace.Log.Info($"ResetLastEvaluatedKey: In App Data not available so reset LastEvaluatedKey");
                NotificationUtilities.DeleteUserNotificationLastEvaluatedKey();
            }
        }

        #endregion
        #region App Launch Notifications

        /// <summary>
        /// This method will prepare JSON object for all type of notifications which have rules defined as launch based such as First Launch,Launch once in a day.
        /// </summary>
        /// <returns> a Jsonobject </returns>
        public static NotificationRequestJson GetAppLaunchDetails()
        {
            NotificationRequestJson omenNotificationJSON = new NotificationRequestJson();
            omenNotificationJSON.AppLaunchStats = new List<AppLaunchStats>();

            // Enum.GetValues returns the values in ascending order, so the request always lists
            // AppLaunchStats entries in the same order, one for each AppLaunchDays value.
            foreach (int currentDay in Enum.GetValues(typeof(OmenNotificationConstants.AppLaunchDays)))
            {
                FillAppLaunchStats(Convert.ToInt32(currentDay), omenNotificationJSON);
            }

            return omenNotificationJSON;
        }

        /// <summary>
        /// Helper method to prepare list of AppLaunchStats properties
        /// </summary>
        /// <param name="days"></param>
        /// <param name="omenNotificationJSON"></param>

        internal static void FillAppLaunchStats(int days, NotificationRequestJson omenNotificationJSON)
        {
            OmenLaunchTimeStampRepository omenLaunchTimeStampRepository = new OmenLaunchTimeStampRepository();
            AppLaunchStats appLaunchStats = new AppLaunchStats();

            int launchCount = 0;
            long firstLaunch = 0, lastLaunch = 0;

            omenLaunchTimeStampRepository.GetAppLaunchTimeStampDetails(days, ref launchCount, ref firstLaunch, ref lastLaunch);

            // For the FIRSTLAUNCH entry the count comes from the common store's total launch
            // count, while the two timestamps still come from the repository.
            if (days == (int)OmenNotificationConstants.AppLaunchDays.FIRSTLAUNCH)
            {
                appLaunchStats.LaunchCount = _commonStore.AppLaunchCount;
            }
            else
            {
                appLaunchStats.LaunchCount = launchCount;
            }
            appLaunchStats.Day = days;
            appLaunchStats.FirstLaunchTs = firstLaunch;
            appLaunchStats.LastLaunchTs = lastLaunch;

            omenNotificationJSON.AppLaunchStats.Add(appLaunchStats);
        }

        /// <summary>
        /// This method prepare JSON message for passing to API call and it is responsible for filling all properties required for json.
        /// </summary>
        /// <returns>Return a string type JSON message to be sent to API</returns>
        public static NotificationRequestJson FillJsonPropperties(string productNumber, string deviceType, bool isBackgroundCall = false, bool queryCustom = false)
        {
            //JSON content pre-parsing 
            NotificationRequestJson omenNotificationJSON;

            omenNotificationJSON = GetAppLaunchDetails();
            omenNotificationJSON.NotificationAction = "CUSTOM";
            omenNotificationJSON.ProductNumber = productNumber;
            omenNotificationJSON.DeviceType = deviceType;
            omenNotificationJSON.IsBackgroundAppCall = isBackgroundCall;
            omenNotificationJSON.QueryCustom = queryCustom;
            omenNotificationJSON.NotificationType = isBackgroundCall ? "TOAST" : "IN_APP";

            return omenNotificationJSON;
        }
        /// <summary>
        /// Third of the three parts combined by GetContentSecret; it returns the same literal for
        /// every stack.
        /// </summary>
        internal static string ContentSecC(IXVEVO.Omen.Core.Utilities.ServerStack stack)
        {
            return "CONTENT_SECRET_C_PLACEHOLDER";
        }

        /// <summary>
        /// Rebuilds the secret from three parts, in the order ContentSecA, ContentSecB,
        /// ContentSecC, on the first call and whenever the stack differs from the last one. Calls
        /// with stack X, then X, then Y build it twice, and the second call returns the cached
        /// instance.
        /// </summary>
        public static SecureString GetContentSecret(IXVEVO.Omen.Core.Utilities.ServerStack currentStack)
        {
            if (LastStack == null || LastStack != currentStack)
            {
                lock (ContentSecretLock)
                {
                    LastStack = currentStack;
                    ContentSecret = CryptUtil.GetSecret(new List<string> { Constants.ContentSecA(currentStack), Constants.ContentSecB(currentStack), ContentSecC(currentStack) });
                }
            }

            return ContentSecret;
        }


        /// <summary>
        /// Utility method to download the notification from cloud api.
        /// </summary>
        /// <returns></returns>
        public static Task<(ObservableCollection<OmenNotification> response, int statusCode)> DownloadToastNotificationAsync(string productNumber, string deviceType, bool isBackgroundCall = false, bool queryCustom = false)
        {
            //Code for downloading the notification from server
            return new CloudApi(new ContentAuthProvider(GetContentSecret(_commonStore.CurrentStack)), _commonStore).GetListOfToastNotifications(FillJsonPropperties(productNumber, deviceType, isBackgroundCall, queryCustom));
        }

        #endregion

        #region User App Session Tracking
        /// <summary>
        /// Sends the message on a new PipeClient for the named system-tray pipe each time.
        /// </summary>
        public static void NotifiyUserNotificationToBackground()
        {
            var pipe = new PipeClient("IXVEVO.Omen.Background.SystemTray", false);
            // Sends an empty message to the tray process with the PIPE_TIMEOUT timeout (five minutes).
            // It is not awaited, so this returns at once.
            pipe.SendMsgAsync(new object(), NotificationConstants.PIPE_TIMEOUT);

        }
        /// <summary>
        /// Publishes an update event with no payload; subscribers re-read whatever tray state they
        /// need.
        /// </summary>
        public static void SystemTrayUpdate()
        {
            OmenTrace.Log.Info("NotificationUtilities, SystemTrayUpdate");
            OmenPubSubEventBase<SystemTrayUpdateEvent>.Instance.Publish();
        }

        /// <summary>
        /// Treats any non-empty access token as logged in; the token is not checked in any other
        /// way.
        /// </summary>
        public static bool IsUserLoggedIn()
        {
            OmenTrace.Log.Info("IsUserLoggedIn(): Check user log-in status.");
            return !string.IsNullOrEmpty(_commonStore.AccessToken);
        }
        #endregion
        #region Notification Settings
        /// <summary>
        /// Add/Update Settings to registry
        /// </summary>
        /// <param name="omenNotificationSettingsList"></param>
        public static void UpdateUserNotificationSettings(List<OmenNotificationSettings> omenNotificationSettingsList)
        {
            OmenTrace.Log.Info("UpdateUserNotificationSettings(): update user notifications settings at server.");

            var notificationSettingsRepository = new NotificationSettingsRepository(_registryService, true);
            List<OmenNotificationSettings> notificationSettingsList = new List<OmenNotificationSettings>(notificationSettingsRepository.NotificationSettingsList);
            foreach (var omenNotificationSettings in omenNotificationSettingsList)
            {
                bool doesExist = false;
                for (int i = 0; i < notificationSettingsList.Count; i++)
                {
                    if (notificationSettingsList[i].Category == omenNotificationSettings.Category)
                    {
                        notificationSettingsList[i] = omenNotificationSettings;
                        doesExist = true;
                        break;
                    }
                }

                if (!doesExist)
                {
                    notificationSettingsList.Add(omenNotificationSettings);
                }
            }

            notificationSettingsRepository.NotificationSettingsList = notificationSettingsList; ;
        }

        /// <summary>
        /// Upper-cases AlertStyle with the current culture, so an entry whose AlertStyle is null
        /// throws a NullReferenceException and no list is returned.
        /// </summary>
        public static List<UserNotificationSettings> ConvertToUpdateUserNotificationSettings(List<OmenNotificationSettings> OmenNotificationSettingsList)
        {
            List<UserNotificationSettings> userNotificationSettingsList = new List<UserNotificationSettings>();
            foreach (var notifications in OmenNotificationSettingsList)
            {
                var notification = new UserNotificationSettings()
                {
                    AlertStyle = notifications.AlertStyle.ToUpper(),
                    Category = notifications.Category,
                    EnableNotification = notifications.EnableNotification
                };
                userNotificationSettingsList.Add(notification);
            }
            return userNotificationSettingsList;

        }

        /// <summary>
        /// Returns the repository's list as it is, so changes a caller makes to it are not written
        /// anywhere unless the list is assigned back.
        /// </summary>
        public static List<OmenNotificationSettings> DownloadNotificationsSettings()
        {
            //AC: Read from registry the notification settings
            OmenTrace.Log.Info("DownloadNotificationsSettings(): Gets notifications settings from the registry.");

            var notificationSettingsRepository = new NotificationSettingsRepository(_registryService, true);
            return notificationSettingsRepository.NotificationSettingsList;
        }

        /// <summary>
        /// When the shared-settings toggle is off, notifications count as enabled; otherwise the
        /// stored NotificationEnabled flag decides.
        /// </summary>
        public static bool NotificationSettingsEnabled()
        {
            if (FeatureToggle.Instance.ShouldEnableNotificationsInSharedSettings())
            {
                OmenTrace.Log.Info("NotificationSettingsEnabled(): Gets notifications settings from the registry.");

                var notificationSettingsRepository = new NotificationSettingsRepository(_registryService, true);
                return notificationSettingsRepository.NotificationEnabled;
            }
            return true;
        }
        #endregion


        #region Fetch Unseen Notification Count

        /// <summary>
        /// Counts in-app notifications whose ShownState is 0 and whose category is eligible; the
        /// "DESC" ordering has no effect on the count.
        /// </summary>
        public static int GetUnseenNotificationsCountFromDB()
        {
            NotificationSettingsUtility notificationSettingsRepository = new NotificationSettingsUtility();
            var unseenNotifications = NotificationsRepository.GetInAppNotifications("DESC").Where(x => x.ShownState == 0 && notificationSettingsRepository.IsNotificationEligibleToShow(x.Category));
            return unseenNotifications.Count();
        }
        #endregion

        #region Reset Notification Key
        /// <summary>
        /// Removes the single named settings key; ResetLastEvaluatedKey calls this when no user
        /// notification is stored locally.
        /// </summary>
        public static void DeleteUserNotificationLastEvaluatedKey()
        {
            OmenTrace.Log.Info("DeleteUserNotificationLastEvaluatedKey(): delete user notification last evaluated key from registry");
            NotificationStore.TryDeleteKeyFromSettings("UserNotificationLastSeenKey");
        }
        #endregion
        #region Validations

        /// <summary>
        /// Uses the user's avatar when an embedded resource with that name exists, otherwise the
        /// default avatar under ImageBasePath, and if that resource is also missing, a logo file
        /// next to the executing assembly. For "a.png" with a matching resource, the result is
        /// AvatarBasePath combined with "a.png".
        /// </summary>
        public static string GetAvatarPath(string userAvatarPath)
        {
            string destAvatarPath = string.Empty;
            try
            {
                OmenTrace.Log.Info("GetAvatarPath(): Base Avatar Path commonStore.AvatarBasePath: " + _commonStore.AvatarBasePath);
                // Built before the resource check; a null name makes Path.Combine throw, and the
                // catch then returns the initial empty string.
                var sourceAvatarPath = Path.Combine(_commonStore.AvatarBasePath, userAvatarPath);
                FileUtils fileUtils = new FileUtils();

                // Checking whether given image exist in resources or not
                var fileName = "images/avatar/" + userAvatarPath;
                var isAvatarExist = fileUtils.ResourceExists(fileName, "IXVEVO.UnifiedLogin");

                if (isAvatarExist)
                {
                    destAvatarPath = sourceAvatarPath;
                }
                else
                {
                    destAvatarPath = Path.Combine(_commonStore.ImageBasePath, "img-avatar-default-medium.png");
                    bool isDefaultAvatarExist = fileUtils.ResourceExists("images/img-avatar-default-medium.png", "IXVEVO.UnifiedLogin");
                    if (!isDefaultAvatarExist)
                    {
                        destAvatarPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\images\OCC_Logo.png";
                    }

                }
                OmenTrace.Log.Info("GetAvatarPath(): notificationDisplayPicturePath: " + destAvatarPath);
            }
            catch (Exception)
            {
                OmenTrace.Log.Error("GetAvatarPath(): Error in getting Avatar Path");
            }
            return destAvatarPath;
        }

        /// <summary>
        /// Save default Avatar resource image to local folder
        /// </summary>
        /// <param name="avatarDefaultFilePath"></param>
        /// <returns></returns>
        internal static string SaveDefaultImageToLocalFolder(string avatarDefaultFilePath)
        {
            if (!File.Exists(avatarDefaultFilePath))
            {
                try
                {
                    OmenTrace.Log.Info("SaveDefaultImageToLocalFolder(): Default Avatar file not exist at path: " + avatarDefaultFilePath);
                    using (FileStream fs = File.Create(avatarDefaultFilePath))
                    {
                        Assembly.GetExecutingAssembly().GetManifestResourceStream("IXVEVO.Omen.Features.Services.Notifications.Common.images.img-avatar-default-medium.png").CopyTo(fs);
                    }
                    OmenTrace.Log.Info("SaveDefaultImageToLocalFolder(): Default Avatar file created at path: " + avatarDefaultFilePath);
                }
                catch (Exception ex)
                {
                    OmenTrace.Log.Error("SaveDefaultImageToLocalFolder(): Error in creating default Avatar image: " + ex.Message);
                }
            }
            return avatarDefaultFilePath;
        }

        /// <summary>
        /// Get DeviceType
        /// </summary>
        public static string DeviceType
        {
            // Checks run in a fixed order and the first true flag decides, so a device for which
            // several flags are true gets the earliest label in this chain; "OTHER" is returned
            // when none match.
            get
            {
                if (DeviceModel.IsOmen)
                {
                    return "PC_OMEN";
                }
                else if (DeviceModel.IsPavilion)
                {
                    return "PAVILION";
                }
                else if (DeviceModel.IsPavilionGaming)
                {
                    return "VICTUS";
                }
                else if (DeviceModel.IsEnvyAIO)
                {
                    return "ENVY_AIO";
                }
                else if (DeviceModel.IsEnvy)
                {
                    return "ENVY";
                }
                else if (DeviceModel.IsConsumerPremium)
                {
                    return "CONSUMER_PREMIUM";
                }
                else if (DeviceModel.IsEnterprisePremium)
                {
                    return "ENTERPRISE_PREMIUM";
                }
                else if (DeviceModel.IsWorkstationHPB)
                {
                    return "WORKSTATION_HPB";
                }
                else if (DeviceModel.IsSBSOHPB)
                {
                    return "SBSO_HPB";
                }
                else if (DeviceModel.IsHPC)
                {
                    return "OPP_HPC";
                }
                else if (DeviceModel.IsHP)
                {
                    return "HP_OTHER";
                }
                return "OTHER";
            }
        }
        #endregion

        #region NotificationView

        // returns path to the notification image based on notification state
        public static string GetNotificationImagePath(Notification notification, bool test = false)
        {
            OmenTrace.Log.Info($"GetNotificationImagePath(): notification.Category : {notification.Category}" +
                  $"notification.SubCategory : {notification.SubCategory}" +
                  $"notification.NotificationSubType : {notification.NotificationSubType}" +
                  $"notification.ShownState : {notification.ShownState.ToString()}");
            string notificationIcon;
            switch (notification.SubCategory)
            {
                case "GALLERY_PUBLISHED":
                    notificationIcon = notification.ShownState == 2 ? GetIconPath("Notification_Published_read", test) : GetIconPath("Notification_Published_unread", test);
                    break;
                case "GALLERY_REJECTED":
                    notificationIcon = notification.ShownState == 2 ? GetIconPath("Notification_Rejected_read", test) : GetIconPath("Notification_Rejected_unread", test);
                    break;
                case "GALLERY_DEACTIVATED":
                    notificationIcon = notification.ShownState == 2 ? GetIconPath("Notification_TakeDown_read", test) : GetIconPath("Notification_TakeDown_unread", test);
                    break;
                case "GALLERY_SUBMITTED":
                    notificationIcon = notification.ShownState == 2 ? GetIconPath("Notification_Submitted_read", test) : GetIconPath("Notification_Submitted_unread", test);
                    break;
                case "GALLERY_NEW_IMAGE_COUNT":
                    notificationIcon = notification.ShownState == 2 ? GetIconPath("Notification_New_Added_Wallpaper_read", test) : GetIconPath("Notification_New_Added_Wallpaper_unread", test);
                    break;
                case "GALLERY_ACTION_REQUIRED":
                    notificationIcon = notification.ShownState == 2 ? GetIconPath("Notification_Action_Required_read", test) : GetIconPath("Notification_Action_Required_unread", test);
                    break;
                default:
                    notificationIcon = GetIconPath("Notification_Default_icon", test);
                    break;
            }

            return notificationIcon;
        }

        // returns the path for notification image
        public static string GetIconPath(string subCategory, bool test)
        {
            string iconPath = string.Empty;
            if (test)
            {
                iconPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\images\TestImage.png";
            }
            else
            {
                iconPath = Application.Current.FindResource(subCategory).ToString();
            }
            return iconPath;
        }
        /// <summary>
        /// Uses digit count: 9999999999 has 10 characters and gives false, while 10000000000 has 11
        /// and gives true. A minus sign counts as a character.
        /// </summary>
        public static bool IsTimeStampInMiliseconds(long time)
        {
            return Convert.ToString(time).Length > 10;
        }

        /// <summary>
        /// Reads time as whole seconds after Constants.UNIX_DATE_EPOCH, treated as UTC, and returns
        /// true only when strictly more than ONEDAY_SEC seconds have passed; a time in the future
        /// gives a negative difference and false.
        /// </summary>
        public static bool IsTwentyFourHoursPassed(long time)
        {
            DateTime PASTUTC = DateTime.SpecifyKind(Constants.UNIX_DATE_EPOCH, DateTimeKind.Utc);
            var pastDate = PASTUTC.AddSeconds(time);
            double diff = DateTime.UtcNow.Subtract(pastDate).TotalSeconds;
            return NotificationConstants.ONEDAY_SEC < diff;
        }

        /// <summary>
        /// Check if user session is locked.
        /// </summary>
        /// <returns></returns>
        public static bool DetectIfWindowIsLocked()
        {
            try
            {
                int hDesktop = -1;
                if (GetActiveDesktopName().Equals("Easybits"))
                {
                    return true;
                }

                // The access value 256 is DESKTOP_SWITCHDESKTOP, the only right that the
                // SwitchDesktop probe below needs.
                hDesktop = NotificationUtilities.OpenDesktop("Default", 0, false, 256); ;
                if (hDesktop!=0)
                {
                    // The handle is closed on both branches before the result is decided.
                    if (NotificationUtilities.SwitchDesktop(hDesktop) == 0)
                    {
                        NotificationUtilities.CloseDesktop(hDesktop);
                        return true;
                    }
                    else
                    {
                        NotificationUtilities.CloseDesktop(hDesktop);
                    }
                }
                else
                {
                    OmenTrace.Log.Error("DetectIfWindowIsLocked(): Could not access the desktop");
                }

                return false;// it means there is permission to switch desktop and window is not in locked state

            }
            catch (Exception ex)
            {
                OmenTrace.Log.Error("DetectIfWindowIsLocked(): Failed to find DetectIfWindowIsLocked : " + ex.Message);
                return false;
            }


        }

        /// <summary>
        /// Check if User FocusAssist state turn off or on
        /// </summary>
        /// <returns></returns>
        public static FocusAssistResult DetectFocusAssistState()
        {
            try
            {
                FocusAssistResult falState = FocusAssistResult.OFF;

                System.IntPtr buffer;
                // The buffer size is the size of an IntPtr (4 or 8 bytes), because the data is
                // written into the IntPtr variable itself and not into a separate allocation.
                System.UInt32 bufferSize = (uint)Marshal.SizeOf(typeof(System.IntPtr));

                var stateNamePtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WNF_STATE_NAME)));
                Marshal.StructureToPtr(_wNF_SHEL_QUIETHOURS_ACTIVE_PROFILE_CHANGED, stateNamePtr, false);
                System.UInt32 nChangeStamp;
                if (0 == NtQueryWnfStateData(stateNamePtr, System.IntPtr.Zero, System.IntPtr.Zero,
                    out nChangeStamp, out buffer, ref bufferSize))
                {
                    // The returned bytes are read as an int and cast straight to
                    // FocusAssistResult, so a value outside that enum's defined members passes
                    // through unchanged.
                    falState = (FocusAssistResult)(int)buffer;
                }

                // Freed only after a successful or failed query returns; the AllocHGlobal block is
                // not needed once the call is done.
                Marshal.FreeHGlobal(stateNamePtr);
                return falState;
            }
            catch (Exception ex)
            {
                OmenTrace.Log.Error("DetectFocusAssistState(): Failed to find Focus Assist State : " + ex.ToString());
                return FocusAssistResult.OFF;
            }

        }

        /// <summary>
        /// Caches images by the text after the last '/' in the URL, which keeps any query string
        /// and lets two URLs with the same last segment share a file; a URL with no '/' uses the
        /// whole string. An existing file is returned without any download.
        /// </summary>
        public static string DownLoadNotificationImage(string url)
        {
            string tempFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Packages\\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\\LocalCache\\Local",
                                                        @"HPOmenServices",
                                                        @"ImageCache");

            // LastIndexOf returns -1 when there is no '/', so the substring starts at 0 and the
            // file name is the whole URL.
            string fileName = url.Substring(url.LastIndexOf('/') + 1);
            String imageOfflinePath = Path.Combine(tempFolder, fileName);

            // The cache folder is created on first use, before the existence check, so the
            // File.Exists test and the later FileStream can rely on the folder being there.
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }

            if (File.Exists(imageOfflinePath))
            {
                return imageOfflinePath;
            }

            try
            {
                using (var response = WebRequest.Create(url).GetResponse())
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        using (var fileStream = new FileStream(imageOfflinePath, FileMode.Create, FileAccess.Write))
                        {
                            // Copies the response in 10,240-byte chunks until Read returns 0,
                            // which marks the end of the stream.
                            var buffer = new byte[10240];
                            int bytesRead = 0;

                            while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                fileStream.Write(buffer, 0, bytesRead);
                            }
                            fileStream.Close();
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // After a web failure the path is still returned, although no complete file may
                // exist at it.
                OmenTrace.Log.Error(ex, "DownLoadNotificationImage:" + ex.Message);
            }
            catch (IOException ex)
            {
                // An I/O failure deletes the partly written file, so a later call finds no file
                // and downloads again instead of returning a truncated image.
                File.Delete(imageOfflinePath);
                OmenTrace.Log.Error(ex, "DownLoadNotificationImage:" + ex.Message);
            }
            // The same path is returned on every handled outcome; exceptions other than
            // WebException and IOException reach the caller.
            return imageOfflinePath;
        }
        #endregion
    }
}

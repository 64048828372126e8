/*
 * Records a trail of short labels about toast notification handling and keeps it in a static
 * string mirrored to a stack.text file under a NOTIFICATIONS folder. It later reports that trail
 * as an exception event through the analytics service, and it also sends pull and click events for
 * notifications. AppendDebugLabel grows the in-memory trail and overwrites the file with it while
 * CanWriter is true, so the file can be merged with or sent in place of the in-memory text. The
 * submit methods read the file, send the text under the "dbgN" or "dbgPrefix" prefix, then empty
 * the file or reset CanWriter. All state is static and shared, and file reads and writes go
 * through one lock object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Core.Common.Analytics
{
    public class CloudServiceAnalytics : ModuleAnalyticsBase
    {
        #region Stack
        private const string NOTIFICATION_STACK_FILEPATH = @"NOTIFICATIONS";
        private const string NOTIFICATION_STACK_FILENAME = @"\stack.text";
        /// <summary>
        /// Fixed value handed out by GetFriendlyId; nothing else in this class reads it.
        /// </summary>
        private const string DEBUG_NOTIFIATION_FRIENDLYID = "TuffyNotify";//notification title friendlyid
        /// <summary>
        /// Set only through NeedSubmitNotification; SubmitToastNotificationStack sends nothing
        /// while it is false.
        /// </summary>
        static bool NeedSubmitStack { get; set; } = false;
        /// <summary>
        /// AppendDebugLabel clears it when the file already holds text while the in-memory trail is
        /// empty, so new labels stop overwriting that saved text; both file-reading submit methods
        /// set it back to true.
        /// </summary>
        static bool CanWriter { get; set; } = true;
        /// <summary>
        /// Single lock shared by WriterStack, ReadStack and SubmitToastNotificationStack.
        /// </summary>
        static object obj = new object();
        private static string ToastNotificationStackRootText { get; set; }
        /// <summary>
        /// The trail itself: labels joined by underscores, one underscore added per append.
        /// </summary>
        private static string ToastNotificationStackText { get; set; }

        /// <summary>
        /// friendlyid
        /// </summary>
        /// <returns></returns>
        public static string GetFriendlyId()
        {
            return DEBUG_NOTIFIATION_FRIENDLYID;
        }

        /// <summary>
        /// Set Root FriendlyId
        /// </summary>
        /// <param name="value"></param>
        public static void SetDebugRootText(string value)
        {
            ToastNotificationStackRootText = value;
        }

        /// <summary>
        /// Get Root FriendlyId
        /// </summary>
        /// <returns></returns>
        public static string GetDebugRootText()
        {
            return ToastNotificationStackRootText;
        }

        /// <summary>
        /// Append to last Debug Info
        /// </summary>
        public static void AppendDebugLabel(string value, bool islast = true)
        {
            // Does nothing unless the feature toggle instance exists and enables the notification
            // stack.
            if (FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableToastNotificationStack())
            {
                var path = StackPath + NOTIFICATION_STACK_FILENAME;
                // The file is checked only while the in-memory trail is empty, at the start of a
                // new trail; once CanWriter is false it stays false until a submit resets it.
                if (string.IsNullOrEmpty(ToastNotificationStackText))
                {
                    if (File.Exists(path) && File.ReadAllText(path).Length > 0)
                    {
                        CanWriter = false;
                    }
                }
                // Example trace from an empty trail: AppendDebugLabel("1") gives "_1",
                // AppendDebugLabel("2") then gives "_1_2", and AppendDebugLabel("0", false) then
                // gives "0__1_2".
                if (islast)
                {
                    if (CanWriter)
                    {
                        // The file is written with the same combined text the field is about to
                        // receive, so file and memory match for as long as writing is allowed.
                        WriterStack(ToastNotificationStackText + "_" + value);
                    }
                    ToastNotificationStackText = string.Format(ToastNotificationStackText + "_" + value);
                }
                else
                {
                    if (CanWriter)
                    {
                        WriterStack(value + "_" + ToastNotificationStackText);
                    }
                    ToastNotificationStackText = string.Format(value + "_" + ToastNotificationStackText);
                }
            }
        }
        
        /// <summary>
        /// Clear Debug Info
        /// </summary>
        public static void ClearDebugLabel()
        {
            // Only the in-memory trail is reset; the file keeps its content.
            ToastNotificationStackText = string.Empty;
        }

        /// <summary>
        /// Submit Notification Stack Analytics
        /// </summary>
        public static void SubmitToastNotificationStackAnalytics()
        {
            if (FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableToastNotificationStack())
            {
                // Whole file text, or empty when there is no file.
                var stack = ReadStack();
                // While writing was allowed the file equals the memory text and it is sent once;
                // otherwise the saved file text is placed in front, so file "_1_2" and memory "_3"
                // become "_1_2__3".
                if (stack != ToastNotificationStackText)
                {
                    ToastNotificationStackText = string.Format("{0}_{1}", stack, ToastNotificationStackText);
                }
                // The file is emptied before sending so a later submit does not read the same
                // trail again, and appends may write to the file once more.
                WriterStack();
                CanWriter = true;
                OMENEventSource.Log.Info(DebugNotificationCategory + ":" + ToastNotificationStackText);
                // The same text is sent either way; the privacy setting only picks between the
                // tracked and the anonymous call.
                if (PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
                {
                    AnalyticsLocator.AnalyticsService.TrackException(DebugNotificationCategory + ":" + ToastNotificationStackText);
                }
                else
                {
                    AnalyticsLocator.AnalyticsService.AnonymousTrackException(DebugNotificationCategory + ":" + ToastNotificationStackText);
                }
                // With the file already empty and memory cleared, the next append starts a new
                // trail.
                ClearDebugLabel();
            }
        }

        /// <summary>
        /// Submit Notification Stack Analytics For File
        /// </summary>
        public static void SubmitToastNotificationStackAnalyticsForFile()
        {
            // Gated by a different toggle from the other methods in this class.
            if (FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableSubmitNotificationStackFile())
            {
                var stack = ReadStack();
                bool hasData = false;
                // An empty file and these exact values count as no data: nothing is logged or sent
                // and the file is left unchanged.
                if (!string.IsNullOrEmpty(stack) &&
                    stack != "_1" && stack != "_s1" && stack != "_s1_4" &&
                    stack != "_2" && stack != "_1_2" && stack != "_2_4" &&
                    stack != "_3" && stack != "_1_3" && stack != "_3_4" &&
                    stack != "_1_2_4" && stack != "_1_3_4")
                {
                    hasData = true;
                    OMENEventSource.Log.Info(DebugNotificationCategory + ":" + stack);
                    if (PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
                    {
                        AnalyticsLocator.AnalyticsService.TrackException(DebugNotificationCategory + ":" + stack);
                    }
                    else
                    {
                        AnalyticsLocator.AnalyticsService.AnonymousTrackException(DebugNotificationCategory + ":" + stack);
                    }
                }
                if (hasData)
                {
                    // After sending, the file is emptied and then refilled with the in-memory
                    // trail if there is one, so the sent file text is dropped while the current
                    // trail stays saved.
                    WriterStack();
                    if (!string.IsNullOrEmpty(ToastNotificationStackText))
                    {
                        WriterStack(ToastNotificationStackText);
                    }
                }
                // Reset even when nothing was sent, so later appends overwrite the file again.
                CanWriter = true;
            }
        }

        /// <summary>
        /// Notify Need Submit Notification
        /// </summary>
        /// <param name="needSubmitStack"></param>
        public static void NeedSubmitNotification(bool needSubmitStack)
        {
            // Only stores the flag; sending happens when SubmitToastNotificationStack is called.
            NeedSubmitStack = needSubmitStack;
        }
        
        /// <summary>
        /// Submit Notification Stack by Text
        /// </summary>
        public static void SubmitToastNotificationStack()
        {
            lock (obj)
            {
                // Unlike the other submit methods this one reads no file and clears nothing, so
                // calling it twice sends the same trail twice.
                if (NeedSubmitStack && !string.IsNullOrEmpty(ToastNotificationStackText))
                {
                    if (FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableToastNotificationStack())
                    {
                        OMENEventSource.Log.Info(NotifyLogPrefix + ":" + ToastNotificationStackText);
                        if (PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled)
                        {
                            AnalyticsLocator.AnalyticsService.TrackException(NotifyLogPrefix + ":" + ToastNotificationStackText);
                        }
                        else
                        {
                            AnalyticsLocator.AnalyticsService.AnonymousTrackException(NotifyLogPrefix + ":" + ToastNotificationStackText);
                        }

                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Computed on every access, creating the folder if needed; WriterStack and ReadStack each
        /// evaluate it twice.
        /// </summary>
        private static string StackPath
        {
            get
            {
                string LocalApp = string.Empty;
                try
                {
                    // Tries the publisher cache folder named NOTIFICATIONS from Windows.Storage;
                    // any exception here switches to the same folder name under the roaming
                    // application data folder.
                    LocalApp = Windows.Storage.ApplicationData.Current.GetPublisherCacheFolder(NOTIFICATION_STACK_FILEPATH).Path;
                    if (!Directory.Exists(LocalApp))
                        Directory.CreateDirectory(LocalApp);
                }
                catch (Exception)
                {
                    LocalApp = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), NOTIFICATION_STACK_FILEPATH);
                    if (!Directory.Exists(LocalApp))
                        Directory.CreateDirectory(LocalApp);
                }

                return LocalApp;
            }
        }

        /// <summary>
        /// Replaces the whole file content; the default empty value just clears the file.
        /// </summary>
        public static void WriterStack(string value = "")
        {
            lock (obj)
            {
                if (!string.IsNullOrEmpty(StackPath))
                {
                    // OpenOrCreate followed by SetLength(0) drops the old text so a shorter value
                    // leaves no leftover tail; FileShare.ReadWrite lets other handles stay open on
                    // the file.
                    using (var fs = new FileStream(StackPath + NOTIFICATION_STACK_FILENAME, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        fs.Seek(0, SeekOrigin.Begin);
                        fs.SetLength(0);
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.Write(value);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Returns the whole file text, or empty when the file does not exist.
        /// </summary>
        static string ReadStack()
        {
            string text = string.Empty;
            lock (obj)
            {
                if (!string.IsNullOrEmpty(StackPath))
                {
                    var file = StackPath + NOTIFICATION_STACK_FILENAME;
                    if (File.Exists(file))
                    {
                        using (var fs = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                        {
                            using (StreamReader sr = new StreamReader(fs))
                            {
                                text = sr.ReadToEnd();
                            }
                        }
                    }
                }
            }

            return text;
        }
        
        /* including private method for track pull notifications counts */
        private static string NotificationsCategory => "Notifications";
        private static string NotificationClickedAction => "NotificationClicked";
        private static string DebugNotificationCategory => "dbgN";
        private static string NotifyLogPrefix => "dbgPrefix";
        /// <summary>
        /// This method tracks number of pulled notifications
        /// </summary>
        /// <param name="notificationsGiven"></param>
        /// <param name="responseCode"></param>
        internal static async Task TrackToastNotificationsPull(int notificationsGiven, int responseCode)
        {
            // Example: response 200 with 0 notifications gives "S", 200 with 3 gives "T", 500 with
            // 0 gives "F", and 500 with 3 leaves the action empty.
            var action = "";
            if (responseCode < 300)
                action = notificationsGiven == 0 ? "S" : "T";
            else if(notificationsGiven == 0)
                action = "F";

            // Always goes through the anonymous builder, with no privacy check here, and passes
            // the notification count as the numeric value.
            await CloudServiceAnalytics.GetOrCreateAnonymousBuilder(CloudServiceAnalytics.NotificationsCategory, "PullNotifications", action, notificationsGiven)
                                                                            .SendAsync();
        }

        /// <summary>
        /// Uses the non-anonymous builder with the notification title and returns the send task
        /// without awaiting it.
        /// </summary>
        internal static Task TrackNotificationClicked(string notificationTitle)
        {
            return GetOrCreateBuilder(NotificationsCategory,  NotificationClickedAction, notificationTitle)
              .SendAsync();
        }
    }
}

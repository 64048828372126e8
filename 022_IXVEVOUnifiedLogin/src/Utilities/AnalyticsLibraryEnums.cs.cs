/*
 * Declares the analytics vocabulary as nested enums: exception kinds, custom dimension slots,
 * event actions, event categories and event labels. AnalyticsBridge sends categories, actions,
 * labels and exception kinds by member name through ToString, so renaming a member changes the
 * string reported. CustomDimensionNames is the only enum whose numbers AnalyticsBridge uses, cast
 * to int as dimension indexes.
 */
namespace IXVEVO.UnifiedLogin.Utilities
{
    public class AnalyticsLibraryEnums
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order; AnalyticsBridge writes only
        /// their names into exception messages.
        /// </summary>
        public enum AnalyticsExceptions
        {
            // Account
            RegisterDeviceException,
            GetServerTimeException,
            GetTokenException,
            GetUserManagementInfoException,
            SetUserManagementInfoException,
            SetGamerHandleException,
            // Settings
            GetSocialSearchPrivacyException,
            GetNotificationSettingsException,
            GetAvatarImageMetadataException,
            SendLogoutRevokeTokenException,
            // Validation - Set GamerTag
            NewGamerHandleValidationException,
            EditGamerHandleValidationException,
            // Social
            UpdateUserStateException,
            UpdatePrivacySettingException,
            UpdateUserNotificationSettingsException,
            UpdateRelationStateException,
            GetFriendsListException,
            GetFriendSearchResultsException,
            GetSocialContactListException,
            // Avatar
            UploadFilesException,
            DownloadIconsException,
            DownloadContentException,
            DownloadSingleFileException,
            // Other
            TokenRefreshException,
            ExchangeIsenTokenWithHPBPException,
            SendDataToServerException
        };

        /// <summary>
        /// These numbers are passed straight to SetCustomDimension, so changing one moves the value
        /// to a different dimension slot.
        /// </summary>
        public enum CustomDimensionNames
        {
            ModuleName = 19,
            AutoSignIn = 61,
            IsLoggedIn = 91
        };

        /// <summary>
        /// Numbers are explicit and non-contiguous, with gaps such as 201 and 212; AnalyticsBridge
        /// sends the member names rather than these values.
        /// </summary>
        public enum EventActionNames
        {
            EditAvatar = 31,
            SaveAvatar = 32,
            SetGamerHandleCancel = 48,
            SignInAttempt = 49,
            SignInResponse = 50,
            SignUpAttempt = 51,
            SignUpResponse = 52,
            SignOutAttempt = 53,
            SignInCancel = 54,
            Save = 82,
            UserIconClicked = 156,
            SignOut = 158,
            ManageAccount = 160,
            SetGamerHandle = 167,

            FriendAccepted = 194,
            FriendDeclined = 195,
            FriendRequested = 196,
            FriendRemoved = 197,
            FriendSearched = 198,
            FriendUnblocked = 199,
            FriendBlocked = 200,
            FriendRequestRecalled = 202,
            SocialIconClicked = 203,

            Settings = 205,
            NotificationSettings = 206,
            EventsNotificationSettings = 207,
            AppUpdatesNotificationSettings = 208,
            FeatureUpdatesNotificationSettings = 209,
            RewardsNotificationSettings = 210,
            FriendRequestsNotificationSettings = 211,
            PersonalizedRecommendationsNotificationSettings = 213,

            EventsNotificationAlert = 259,
            AppUpdatesNotificationAlert = 260,
            FeatureUpdatesNotificationAlert = 261,
            RewardsNotificationAlert = 262,
            FriendRequestsNotificationAlert = 263,
            PrivacySettingsClicked = 265,
            PersonalizedRecommendationsNotificationAlert = 266
        };

        public enum EventCategoryNames
        {
            Notifications = 9,
            Account = 10,
            Friends = 26,
            Settings = 30
        };

        /// <summary>
        /// success and error take 0 and 1 implicitly while NA jumps to 3. The lower-case names are
        /// matched as text: SignOut searches for "success" and AccountInfoUpdate builds "error:
        /// ..." from the name.
        /// </summary>
        public enum EventLabelNames
        {
            success,
            error,
            NA = 3,
            On = 10,
            Off = 11,
            fromSettingsView = 47,
        }
    };
}

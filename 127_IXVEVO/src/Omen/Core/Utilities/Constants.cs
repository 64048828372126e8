using System;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Names and values shared across the application: feature names looked up in the remote
    /// disabled-feature list, process names, registry keys and settings keys.
    /// </summary>
    public static class Constants
    {
        public const int SEC_IN_MS = 1000;
        public const int ZERO = 0;
        public const int HTTPSTATUSCODE_200 = 200;
        public const int HTTPSTATUSCODE_400 = 400;
        public static readonly DateTime UNIX_DATE_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public const string APPLICATION_NAME = "OmenCommandCenter";
        public const string APPLICATION_APPX_NAME = "AD2F1837.OMENCommandCenter";
        public const string FOREGROUND_APP_EXE_NAME = "IXVEVO.Omen.OmenCommandCenter";
        public const string BACKGROUND_APP_EXE_NAME = "OmenCommandCenterBackground";
        public const string BACKGROUND_APP_MONITOR_EXE_NAME = "OmenBGMonitor";
        public const string BACKGROUND_APP_OMEN_OVERLAY_EXE_NAME = "OMENOverlayLauncher";
        public const string BACKGROUND_APP_OVERLAY_HELPER_EXE_NAME = "OverlayHelper";
        public const string OLS_APP_EXE_NAME = "OmenLightingService";
        public const string HPSEU_APP_NAME_1 = "HPSEU";
        public const string HPSEU_APP_NAME_2 = "HPSEU_Host";
        public const string HPSEU_APP_NAME_3 = "HPSEUService";

        public const string MAIN_CONTENT_RENDERED_SIGNAL = "MainContentRenderedSignal";
        public const string EMBARGO_VIEW = "EmbargoView";
        public const string GooglePlayGamesClient = "Google Play Games";
        public const string MYGAMES_TUTORIAL_SHOWED = "MyGamesTutorialShowed";
        public const string FORCE_UPDATES = "ForceUpdates";

        /// <summary>CLSID of the foreground notification activator (OmenActivator).</summary>
        public const string NOTIFICATION_FG_ACTIVATOR = "6B942B59-BB5B-4EEF-AC2C-13575764859E";

        public const string ALL_APPX_APPLICATIONS_KEY = @"SOFTWARE\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\Repository\Packages";
        public const string APPX_REGION_KEY = "PackageRootFolder";
        public const string USER_IE_FEATURE_96DPI_PIXEL = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_96DPI_PIXEL";
        public const string USER_IE_FEATURE_BROWSER_EMULATION = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

        public const string AVATARBASEFILEPATH = "Avatars";
        public const string IMAGEBASEFILEPATH = "Images";

        public const string UpdateUserInfoEndpointPath = "/user/update";
        public const string ValidateGamerHandleEndpointPath = "/user/validate/gamerhandle";
        public const string ValidateGalleryEndpointPath = "/gallery/validate";

        public const string OMENCC_DISABLE_FEATURES = "OMENCC_DISABLE_FEATURES";
        public const string OMENCC_IGNORE_MONITOR_PROCESSES = "OMENCC_IGNORE_MONITOR_PROCESSES";

        // Feature names as they appear in the remote disabled-feature list.
        public const string ACCOUNT_MANAGEMENT_FEATURE = "ACCOUNT_MANAGEMENT_FEATURE";
        public const string AI_DATA_COLLECTION = "AI_DATA_COLLECTION";
        public const string ANALYTICS_TO_NOTIFICATION_SERVICE = "ANALYTICS_TO_NOTIFICATION_SERVICE";
        public const string APP_CENTER_LOGGING = "APP_CENTER_LOGGING";
        public const string AUTO_LAUNCH_FEATURE = "AUTO_LAUNCH_FEATURE";
        public const string AVATAR_HANDLE_FEATURE = "AVATAR_HANDLE_FEATURE";
        public const string AWS_ANALYTIC_TRACKER = "AWS_ANALYTIC_TRACKER";
        public const string BOOSTER_COUNTER_FEATURE = "BOOSTER_COUNTER_FEATURE";
        public const string BOOST_ALL_FEATURE = "BOOST_ALL_FEATURE";
        public const string BOOST_CLOUD_NOTIFICATION = "BOOST_CLOUD_NOTIFICATION";
        public const string BOOST_NOTIFICATION_FEATURE = "BOOST_NOTIFICATION_FEATURE";
        public const string BROWSER_LOGIN_FEATURE = "BROWSER_LOGIN_FEATURE";
        public const string DEALS_DISCOUNT_FEATURE = "DEALS_DISCOUNT_FEATURE";
        public const string DEALS_DISPLAY_NEW_LAYOUT4_FEATURE = "DEALS_DISPLAY_NEW_LAYOUT4_FEATURE";
        public const string DEALS_DISPLAY_NEW_LAYOUT_FEATURE = "DEALS_DISPLAY_NEW_LAYOUT_FEATURE";
        public const string DEALS_FRATURE = "DEALS_FRATURE";
        public const string DELETE_ACCOUNT_FEATURE = "DELETE_ACCOUNT_FEATURE";
        public const string DIAGNOSTICS_FEATURE = "DIAGNOSTICS_FEATURE";
        public const string EVENT_BASED_NOTIFICATIONS = "EVENT_BASED_NOTIFICATIONS";
        public const string FRIENDS_WIDGET_FEATURE = "FRIENDS_WIDGET_FEATURE";
        public const string GALLERY_ANONYMOUS_LIKE = "GALLERY_ANONYMOUS_LIKE";
        public const string GALLERY_ANONYMOUS_LIKE_FEATURE = "GALLERY_ANONYMOUS_LIKE_FEATURE";
        public const string GALLERY_DETAIL_IMPROVE_FEATURE = "GALLERY_DETAIL_IMPROVE_FEATURE";
        public const string GALLERY_GAME_NAME_PREDICTION = "GALLERY_GAME_NAME_PREDICTION";
        public const string GALLERY_IMAGES_MULTIPLE_UPLOAD = "GALLERY_IMAGES_MULTIPLE_UPLOAD";
        public const string GALLERY_NEW_WALLPAPER_TAG = "GALLERY_NEW_WALLPAPER_TAG";
        public const string GALLERY_NEW_WALLPAPER_TAG_ON_NAVIBAR = "GALLERY_NEW_WALLPAPER_TAG_ON_NAVIBAR";
        public const string GALLERY_SEARCH_BY_AUTHOR_FEATURE = "GALLERY_SEARCH_BY_AUTHOR_FEATURE";
        public const string GALLERY_SEE_MORE_FEATURE = "GALLERY_SEE_MORE_FEATURE";
        public const string GALLERY_SERACH_FEATURE = "GALLERY_SERACH_FEATURE";
        public const string GALLERY_USER_UPLOADS_FEATURE = "GALLERY_USER_UPLOADS_FEATURE";
        public const string GALLERY_WIDGET_FEATURE = "GALLERY_WIDGET_FEATURE";
        public const string GALLERY_WORLD_WIDE_USER_UPLOADS_FEATURE = "GALLERY_WORLD_WIDE_USER_UPLOADS_FEATURE";
        public const string GAMER_HANDLE_FEATURE = "GAMER_HANDLE_FEATURE";
        public const string GAMESTORE_FRATURE = "GAMESTORE_FRATURE";
        public const string GAMESTORE_UPGRADE_ENGINE_FEATURE = "GAMESTORE_UPGRADE_ENGINE_FEATURE";
        public const string GAMES_DATABASE_REFACTOR_FEATURE = "GAMES_DATABASE_REFACTOR_FEATURE";
        public const string GAME_AWARENESS_FEATURE = "GAME_AWARENESS_FEATURE";
        public const string GAME_DETAILS_POPUP_FEATURE = "GAME_DETAILS_POPUP_FEATURE";
        public const string GAME_INFORMATION_FEATURE = "GAME_INFORMATION_FEATURE";
        public const string GAME_LAUNCHER_FEATURE = "GAME_LAUNCHER_FEATURE";
        public const string GAME_PLATFORM_LINKING_FEATURE = "GAME_PLATFORM_LINKING_FEATURE";
        public const string GAME_PROFILES_FEATURE = "GAME_PROFILES_FEATURE";
        public const string GAME_STREAM_FEATURE = "GAME_STREAM_FEATURE";
        public const string GA_NOTIFICATIONS_PULL_TRACKING_FEATURE = "GA_NOTIFICATIONS_PULL_TRACKING_FEATURE";
        public const string GFN_FEATURE = "GFN_FEATURE";
        public const string GFN_PROMO = "GFN_PROMO";
        public const string GeForceNowValuePropOnGameLaunchFeature = "GeForceNowValuePropOnGameLaunchFeature";
        public const string GooglePlayGamesFeature = "GooglePlayGamesFeature";
        public const string HIDE_MOBILE = "HIDE_MOBILE";
        public const string HPBP_LOGIN_FEATURE = "HPBP_LOGIN_FEATURE";
        public const string HPIDWECHAT_WEB = "HPIDWECHAT_WEB";
        public const string HPIDWECHAT_WEBVIEW2 = "HPIDWECHAT_WEBVIEW2";
        public const string IN_APP_NOTIFICATIONS_FEATURE = "IN_APP_NOTIFICATIONS_FEATURE";
        public const string LIGHT_STUDIO_FEATURE = "LIGHT_STUDIO_FEATURE";
        public const string MARKET_PLACE_FEATURE = "MARKET_PLACE_FEATURE";
        public const string MIGRATION_API_FEATURE = "MIGRATION_API_FEATURE";
        public const string MYGAMES_NEW_FEATURE_ANNOUNCEMENT = "MYGAMES_NEW_FEATURE_ANNOUNCEMENT";
        public const string MY_GAMES_TUTORIAL_FEATURE = "MY_GAMES_TUTORIAL_FEATURE";
        public const string NEW_FEATURE_ANNOUNCEMENT = "NEW_FEATURE_ANNOUNCEMENT";
        public const string NOTIFICATIONS_FEATURE = "NOTIFICATIONS_FEATURE";
        public const string NOTIFICATION_GA_ANALYTICS_FEATURE = "NOTIFICATION_GA_ANALYTICS_FEATURE";
        public const string NOTIFICATION_SETTINGS_UL_FEATURE = "NOTIFICATION_SETTINGS_UL_FEATURE";
        public const string NOTIFICATION_SHAREDSETTINGS_FEATURE = "NOTIFICATION_SHAREDSETTINGS_FEATURE";
        public const string OCC_PRIME_FEATURE = "OCC_PRIME_FEATURE";
        public const string OMEN_AI_FEATURE = "OMEN_AI_FEATURE";
        public const string OMEN_AI_MVP_FEATURE = "OMEN_AI_MVP_FEATURE";
        public const string OPTIMIZER_NOTIFICATION = "OPTIMIZER_NOTIFICATION";
        public const string PREVENT_SIGN_IN_MODAL_ON_FIRST_LAUNCH_FEATURE = "PREVENT_SIGN_IN_MODAL_ON_FIRST_LAUNCH_FEATURE";
        public const string RAM_UPGRADE_FEATURE = "RAM_UPGRADE_FEATURE";
        public const string RELEASE_NOTES_FEATURE = "RELEASE_NOTES_FEATURE";
        public const string SOCIALPLATFORM = "SOCIALPLATFORM";
        public const string SOCIALSHARE_ICON = "SOCIALSHARE_ICON";
        public const string SQLITE_MIGRATION_FEATURE = "SQLITE_MIGRATION_FEATURE";
        public const string SUBMIT_NOTIFICATION_STACK_FILE = "SUBMIT_NOTIFICATION_STACK_FILE";
        public const string TOAST_NOTIFICATIONS_FEATURE = "TOAST_NOTIFICATIONS_FEATURE";
        public const string TOAST_NOTIFICATION_STACK = "TOAST_NOTIFICATION_STACK";
        public const string UNIFIED_LOGIN_FEATURE = "UNIFIED_LOGIN_FEATURE";
        public const string USER_SPECIFIC_NOTIFICATIONS_FEATURE = "USER_SPECIFIC_NOTIFICATIONS_FEATURE";
        public const string WECHAT_ICON = "WECHAT_ICON";
        public const string WEGAME_FEATURE = "WEGAME_FEATURE";
        public const string WELCOME_FEATURE = "WELCOME_FEATURE";
        public const string WELCOME_NOTIFICATIONS_FEATURE = "WELCOME_NOTIFICATIONS_FEATURE";
        public const string XBOX_PROMOTION_FEATURE = "XBOX_PROMOTION_FEATURE";

        /// <summary>A share of the login secret per server stack.</summary>
        public static string LoginSecA(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                    return "<DEV_LOGIN_A_SHARE>";
                case ServerStack.Staging:
                    return "<STAGING_LOGIN_A_SHARE>";
                default:
                    return "<PROD_LOGIN_A_SHARE>";
            }
        }

        /// <summary>B share of the login secret per server stack.</summary>
        public static string LoginSecB(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                    return "<DEV_LOGIN_B_SHARE>";
                case ServerStack.Staging:
                    return "<STAGING_LOGIN_B_SHARE>";
                default:
                    return "<PROD_LOGIN_B_SHARE>";
            }
        }

        /// <summary>A share of the content secret per server stack.</summary>
        public static string ContentSecA(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                    return "<DEV_CONTENT_A_SHARE>";
                case ServerStack.Staging:
                    return "<STAGING_CONTENT_A_SHARE>";
                default:
                    return "<PROD_CONTENT_A_SHARE>";
            }
        }

        /// <summary>B share of the content secret per server stack.</summary>
        public static string ContentSecB(ServerStack serverStack)
        {
            switch (serverStack)
            {
                case ServerStack.Dev:
                    return "<DEV_CONTENT_B_SHARE>";
                case ServerStack.Staging:
                    return "<STAGING_CONTENT_B_SHARE>";
                default:
                    return "<PROD_CONTENT_B_SHARE>";
            }
        }
    }
}

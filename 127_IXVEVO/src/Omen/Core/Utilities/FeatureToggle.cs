using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Utilities.Features;
using IXVEVO.Omen.Core.Utilities.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Singleton class for checking if a feature is enabled.
    /// </summary>
    /// <seealso cref="IFeatureToggle" />
    public sealed class FeatureToggle : IFeatureToggle
    {
        /// <summary>
        /// The analytics library helper
        /// </summary>
        private readonly IAnalyticsLibraryHelper _analyticsLibraryHelper;

        /// <summary>
        /// The configuration access
        /// </summary>
        private readonly IConfigAccess _configAccess;

        /// <summary>
        /// The delayed is globally disabled feature handler
        /// </summary>
        private readonly Lazy<IIsGloballyDisabledFeatureHandler> _lazyIsGloballyDisabledFeatureHandler;

        /// <summary>
        /// The policy access
        /// </summary>
        private readonly IPolicyAccess _policyAccess;

        /// <summary>
        /// The system information utility
        /// </summary>
        private readonly ISystemInfoUtil _systemInfoUtil;

        /// <summary>
        /// The feature configurations
        /// </summary>
        private IReadOnlyDictionary<string, IIsFeatureEnabled> _featureConfigurations;

        /// <summary>
        /// The ga configuration
        /// </summary>
        private IIsFeatureEnabled _gaConfiguration;

        /// <summary>
        /// Holds the GA4 toggle. It is set only in foreground mode, and in background mode
        /// ShouldEnableGA4 throws NullReferenceException.
        /// </summary>
        private IIsFeatureEnabled _ga4Configuration;

        /// <summary>
        /// The instance
        /// </summary>
        private static Lazy<FeatureToggle> _instance;
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureToggle"/> class.
        /// </summary>
        /// <param name="analyticsHelper">The analytics helper.</param>
        /// <param name="configAccess">The configuration access.</param>
        /// <param name="policyAccess">The policy access.</param>
        /// <param name="systemInfoUtil">The system information util.</param>
        public FeatureToggle(IAnalyticsLibraryHelper analyticsHelper, IConfigAccess configAccess, IPolicyAccess policyAccess, ISystemInfoUtil systemInfoUtil)
        {
            // No null check is done here, because background mode passes null on purpose. Any
            // toggle that uses the helper must allow for that.
            _analyticsLibraryHelper = analyticsHelper;
            // Policy, config and system info are needed in both modes, so a null for any of them
            // fails right away.
            _policyAccess = policyAccess ?? throw new ArgumentNullException(nameof(policyAccess));
            _configAccess = configAccess ?? throw new ArgumentNullException(nameof(configAccess));
            _systemInfoUtil = systemInfoUtil ?? throw new ArgumentNullException(nameof(systemInfoUtil));
            // The handler is built lazily, on the first .Value, and then shared by every toggle
            // that takes it, so all of them read the same instance. It uses the config access and
            // system info from this constructor.
            _lazyIsGloballyDisabledFeatureHandler = new Lazy<IIsGloballyDisabledFeatureHandler>(
                () => new IsGloballyDisabledFeatureHandler(_configAccess, _systemInfoUtil));
        }

        /// <summary>
        /// Set only by GetForegroundFeatureConfigurations.
        /// </summary>
        private IIsFeatureEnabled WeGameFeature { get; set; }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static FeatureToggle Instance => _instance?.Value;

        /// <summary>
        /// Check if device is Omen or not
        /// </summary>
        public bool IsOmen => this._systemInfoUtil.IsOmen;

        /// <summary>
        /// The test release version
        /// </summary>
        public static ReleaseVersion TestReleaseVersion { get; set; }

        /// <summary>
        /// Gets the test release version.
        /// </summary>
        /// <returns></returns>
        public ReleaseVersion GetTestReleaseVersion()
        {
            // Returns the static value, so every instance sees the same test release version.
            return TestReleaseVersion;
        }

        /// <summary>
        /// Creates the background feature toggle.
        /// </summary>
        /// <param name="configSource">The configuration source.</param>
        /// <param name="policyAccess">The policy access.</param>
        /// <param name="systemInfoUtil">The system information util.</param>
        public static void CreateBackgroundFeatureToggle(IConfigSource configSource, IPolicyAccess policyAccess, ISystemInfoUtil systemInfoUtil)
        {
            // Background mode passes no analytics helper. The GA, GA4 and WeGame toggles are then
            // never set.
            CreateFeatureToggle(true, null, ConfigAccess.Create(configSource), policyAccess, systemInfoUtil);
        }

        /// <summary>
        /// Creates the foreground feature toggle.
        /// </summary>
        /// <param name="analyticsLibraryHelper">The analytics library helper.</param>
        /// <param name="configSource">The configuration source.</param>
        /// <param name="policyAccess">The policy access.</param>
        /// <param name="systemInfoUtil">The system information util.</param>
        public static void CreateForegroundFeatureToggle(IAnalyticsLibraryHelper analyticsLibraryHelper, IConfigSource configSource, IPolicyAccess policyAccess, ISystemInfoUtil systemInfoUtil)
        {
            // Foreground mode adds the analytics and WeGame toggles on top of the shared feature
            // table.
            CreateFeatureToggle(false, analyticsLibraryHelper, ConfigAccess.Create(configSource), policyAccess, systemInfoUtil);
        }

        /// <summary>
        /// Gets the country code asynchronous.
        /// </summary>
        /// <returns></returns>
        public Task<string> GetCountryCodeAsync()
        {
            // Passed straight to policy access. This class adds no caching or fallback.
            return _policyAccess.GetCountryCodeAsync();
        }

        /// <summary>
        /// True when the policy country code is China ("CN", any case).
        /// </summary>
        public async Task<bool> IsRewardsInCn()
        {
            var countryCode = await GetCountryCodeAsync().ConfigureAwait(false);
            return string.Equals(countryCode, "CN", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the feature configuration.
        /// </summary>
        /// <param name="isBackground">if set to <c>true</c> [is background].</param>
        public void GetFeatureConfiguration(bool isBackground = false)
        {
            // Foreground and background use the same feature table. Only the foreground path also
            // sets the GA, GA4 and WeGame toggles. The dictionary is wrapped read-only and swapped
            // in whole, so a second call replaces the table and never edits it.
            _featureConfigurations = new ReadOnlyDictionary<string, IIsFeatureEnabled>(isBackground
              ? GetBackgroundFeatureConfigurations()
              : GetForegroundFeatureConfigurations());
        }

        /// <summary>
        /// Determines whether GFN promo should be displayed on game launch.
        /// </summary>
        public bool ShouldDisplayGeForceNowValuePropOnGameLaunch() => IsFeatureEnabled(Constants.GeForceNowValuePropOnGameLaunchFeature);

        /// <summary>
        /// Determines whether GFN should be enabled.
        /// </summary>
        public bool ShouldEnableGFN() => IsFeatureEnabled(Constants.GFN_FEATURE);

        /// <summary>
        /// Gets the GFN promo.
        /// </summary>
        public bool ShouldEnableGFNPromo() => IsFeatureEnabled(Constants.GFN_FEATURE) && IsFeatureEnabled(Constants.GFN_PROMO);

        /// <summary>
        /// Determines whether Aws Analytic Tracker should be enabled.
        /// </summary>
        public bool ShouldEnableAwsAnalyticTracker() => IsFeatureEnabled(Constants.AWS_ANALYTIC_TRACKER);

        /// <summary>
        /// Determines whether boost notification should be enabled.
        /// </summary>
        public bool ShouldEnableBoostNotification() => IsFeatureEnabled(Constants.BOOST_NOTIFICATION_FEATURE);

        /// <summary>
        /// Determines whether boost all should be enabled.
        /// </summary>
        public bool ShouldEnableBoostAll() => IsFeatureEnabled(Constants.BOOST_ALL_FEATURE);

        /// <summary>
        /// Determines whether auto launch should be enabled.
        /// </summary>
        public bool ShouldEnableAutoLaunch() => IsFeatureEnabled(Constants.AUTO_LAUNCH_FEATURE);

        /// <summary>
        /// Determines whether app rating should be enabled.
        /// </summary>
        public bool ShouldEnableAppRating() => true;

        /// <summary>
        /// Determines whether game aware should be enabled.
        /// </summary>
        public bool ShouldEnableGameAware() => IsFeatureEnabled(Constants.GAME_AWARENESS_FEATURE);

        /// <summary>
        /// Determines whether game launcher should be enabled.
        /// </summary>
        public bool ShouldEnableGameLauncher() => IsFeatureEnabled(Constants.GAME_LAUNCHER_FEATURE);

        /// <summary>
        /// Determines whether game profiles should be enabled.
        /// </summary>
        public bool ShouldEnableGameProfiles() => IsFeatureEnabled(Constants.GAME_PROFILES_FEATURE);

        /// <summary>
        /// Determines whether [is g application enabled].
        /// </summary>
        public bool ShouldEnableGoogleAnalytics() => _gaConfiguration.IsEnabledTask.GetAwaiter().GetResult();

        /// <summary>
        /// Determines whether this instance [can display notifications].
        /// </summary>
        public bool ShouldEnableNotifications() => IsFeatureEnabled(Constants.NOTIFICATIONS_FEATURE);

        /// <summary>
        /// Determines whether this instance [is notification in shared settings featurea enabled].
        /// </summary>
        public bool ShouldEnableNotificationsInSharedSettings() =>
            IsFeatureEnabled(Constants.NOTIFICATION_SHAREDSETTINGS_FEATURE);

        /// <summary>
        /// Determines whether  should prime be enabled.
        /// </summary>
        public bool ShouldEnablePrime() => IsFeatureEnabled(Constants.OCC_PRIME_FEATURE);

        /// <summary>
        /// Determines whether [is welcome module enabled].
        /// </summary>
        public bool ShouldEnableWelcomeModule()=> IsFeatureEnabled(Constants.WELCOME_FEATURE);

        /// <summary>
        /// Determines whether [is toast notifications enabled].
        /// </summary>
        public bool ShouldEnableToastNotifications() => IsFeatureEnabled(Constants.TOAST_NOTIFICATIONS_FEATURE);

        /// <summary>
        /// Determines whether [is release notes enabled].
        /// </summary>
        public bool ShouldEnableReleaseNotes() => IsFeatureEnabled(Constants.RELEASE_NOTES_FEATURE);

        /// <summary>
        /// Determines whether [is in application notifications enables].
        /// </summary>
        public bool ShouldEnableInAppNotification() => IsFeatureEnabled(Constants.IN_APP_NOTIFICATIONS_FEATURE);


        /// <summary>
        /// Determines whether [is user notifications enables].
        /// </summary>
        public bool ShouldEnableUserNotification() => IsFeatureEnabled(Constants.USER_SPECIFIC_NOTIFICATIONS_FEATURE);


        /// <summary>
        /// Determines whether [is notification settings in unified login enabled].
        /// </summary>
        public bool ShouldEnableNotificationSettingsInUL() => IsFeatureEnabled(Constants.NOTIFICATION_SETTINGS_UL_FEATURE);

        /// <summary>
        /// Determines whether notification analytics is enabled.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [is notification g a analytics enabled]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldEnableNotificationGAAnalytics() => IsFeatureEnabled(Constants.NOTIFICATION_GA_ANALYTICS_FEATURE);

        /// <summary>
        /// Determines whether this instance [can enable g a tooltip notification pull tracking].
        /// </summary>
        public bool ShouldEnableGAToastNotificationPullTracking() => IsFeatureEnabled(Constants.GA_NOTIFICATIONS_PULL_TRACKING_FEATURE);
        
        /// <summary>
        /// Determines whether welcome notifications are enabled.
        /// </summary>
        public bool ShouldEnableWelcomeNotification() => IsFeatureEnabled(Constants.WELCOME_NOTIFICATIONS_FEATURE);

        /// <summary>
        /// Determines whether [is diagnostics test enabled].
        /// </summary>
        public bool ShouldEnableDiagnostics() => IsFeatureEnabled(Constants.DIAGNOSTICS_FEATURE);

        /// <summary>
        /// Determines whether should hide mobile.
        /// </summary>
        public bool ShouldHideMobile() => !IsFeatureEnabled(Constants.HIDE_MOBILE);

        /// <summary>
        /// AccountManagement is flag enabled
        /// </summary>
        public bool ShouldEnableAccountManagement() => IsFeatureEnabled(Constants.ACCOUNT_MANAGEMENT_FEATURE);

        /// <summary>
        /// GamerHandle Should be enable or not.
        /// </summary>
        /// <returns>true if enabled else false.</returns>
        public bool ShouldEnableGamertag() => IsFeatureEnabled(Constants.ACCOUNT_MANAGEMENT_FEATURE) && IsFeatureEnabled(Constants.GAMER_HANDLE_FEATURE);
        /// <summary>
        /// Reads only the WeChat icon toggle. It has no dependency on another feature.
        /// </summary>
        public bool ShouldEnableWeChatIcon() => IsFeatureEnabled(Constants.WECHAT_ICON);
        /// <summary>
        /// Reads only the social share toggle, without WeChat or account management.
        /// </summary>
        public bool ShouldEnableSocialShareIcon() => IsFeatureEnabled(Constants.SOCIALSHARE_ICON);

        /// <summary>
        /// Determines whether [is social platform enables].
        /// </summary>
        public bool ShouldEnableSocialPlatform() => IsFeatureEnabled(Constants.SOCIALPLATFORM);

        /// <summary>
        /// Determines whether [is game details flag enabled].
        /// </summary>
        public bool ShouldEnableGameInformation() => IsFeatureEnabled(Constants.GAME_INFORMATION_FEATURE);

        /// <summary>
        /// Flag for game information of images added to the gallery, in order to make prediction
        /// </summary>
        public bool ShouldEnableGalleryGameNamePrediction() =>
            IsFeatureEnabled(Constants.GALLERY_GAME_NAME_PREDICTION);

        /// <summary>
        /// Determines whether [is see more feature enabled].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is see more feature enabled; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldEnableSeeMoreFeature() => IsFeatureEnabled(Constants.GALLERY_SEE_MORE_FEATURE);

        /// <summary>
        /// Determines whether [is new wallpaper tag on navibar enabled].
        /// </summary>
        public bool ShouldEnableNewWallpaperTagOnNaviBar() => IsFeatureEnabled(Constants.GALLERY_NEW_WALLPAPER_TAG_ON_NAVIBAR);
        /// <summary>
        /// Determines whether [is new wallpaper tag enabled].
        /// </summary>
        public bool ShouldEnableNewWallpaperTag() => IsFeatureEnabled(Constants.GALLERY_NEW_WALLPAPER_TAG);

        /// <summary>
        /// Determines whether should enable search by author feature.
        /// </summary>
        public bool ShouldEnableSearchByAuthorFeature() => IsFeatureEnabled(Constants.GALLERY_SEARCH_BY_AUTHOR_FEATURE);

        /// <summary>
        /// Should the toast be displayed straight away instead of after a delay.
        /// </summary>
        public bool ShouldEnableEventBasedNotifications() => IsFeatureEnabled(Constants.EVENT_BASED_NOTIFICATIONS);

        /// <summary>
        /// Should the sign in modal be shown on first launch.
        /// </summary>
        public bool ShouldPreventSignInModalOnFirstLaunch() => IsFeatureEnabled(Constants.PREVENT_SIGN_IN_MODAL_ON_FIRST_LAUNCH_FEATURE);

        /// <summary>
        /// Determines whether [is avatar flag enables].
        /// </summary>
        public bool ShouldEnableAvatar() => IsFeatureEnabled(Constants.ACCOUNT_MANAGEMENT_FEATURE) && IsFeatureEnabled(Constants.AVATAR_HANDLE_FEATURE);

        /// <summary>
        /// Determines weather HPBP login should be enable or not
        /// </summary>
        /// <returns>Enabled / Disabled</returns>
        public bool ShouldEnableHpbpLogin() => IsFeatureEnabled(Constants.HPBP_LOGIN_FEATURE) && IsFeatureEnabled(Constants.UNIFIED_LOGIN_FEATURE) ;

        /// <summary>
        /// Determines whether the friends widget should be enabled or not
        /// </summary>
        /// <returns>Enabled / Disabled</returns>
        public bool ShouldEnableFriendsWidget() => IsFeatureEnabled(Constants.FRIENDS_WIDGET_FEATURE) && IsFeatureEnabled(Constants.UNIFIED_LOGIN_FEATURE);

        /// <summary>
        /// Determines whether the gallery widget should be enabled or not
        /// </summary>
        /// <returns>Enabled / Disabled</returns>
        public bool ShouldEnableGalleryWidget() => IsFeatureEnabled(Constants.GALLERY_WIDGET_FEATURE);

        /// <summary>
        /// Is WeGame Enabled
        /// </summary>
        public bool ShouldEnableWeGame() => WeGameFeature.IsEnabledTask.GetAwaiter().GetResult();

        /// <summary>
        /// Determines whether [is gallery user upload enabled].
        /// </summary>
        public bool ShouldEnableGalleryUserUploads() => IsFeatureEnabled(Constants.GALLERY_USER_UPLOADS_FEATURE);

        /// <summary>
        /// Determines whether [is gallery user like enabled].
        /// </summary>
        public bool ShouldEnableGalleryAnonymousLike() =>
            IsFeatureEnabled(Constants.GALLERY_ANONYMOUS_LIKE_FEATURE);

        /// <summary>
        /// Determines whether [is gallery world wide user upload enabled].
        /// </summary>
        public bool ShouldEnableGalleryWorldWideUserUploads() =>
            IsFeatureEnabled(Constants.GALLERY_WORLD_WIDE_USER_UPLOADS_FEATURE);

        /// <summary>
        /// Determines whether [is gallery detail improve flag enables].
        /// </summary>
        public bool ShouldEnableGalleryDetailImprove() =>
            IsFeatureEnabled(Constants.GALLERY_DETAIL_IMPROVE_FEATURE);

        /// <summary>
        /// Determines whether [is Gallery[Search] flag enabled].
        /// </summary>
        public bool ShouldEnableGallerySearch() => IsFeatureEnabled(Constants.GALLERY_SERACH_FEATURE);


        /// <summary>
        /// Should enable analytics to notification service.
        /// </summary>
        public bool ShouldEnableAnalyticsToNotificationService() => IsFeatureEnabled(Constants.ANALYTICS_TO_NOTIFICATION_SERVICE);

        /// <summary>
        /// Should enable app center logging.
        /// </summary>
        public bool ShouldEnableAppCenterLogging() => IsFeatureEnabled(Constants.APP_CENTER_LOGGING) || GetRegistryFlag(Constants.APP_CENTER_LOGGING);
       
        /// <summary>
        /// Determines whether should enable GFN feature.
        /// </summary>
        public bool ShouldEnableGFNFeature() => IsFeatureEnabled(Constants.GFN_FEATURE) || GetRegistryFlag(Constants.GFN_FEATURE);
        /// <summary>
        /// Shouldes the enable delete account.
        /// </summary>
        /// <returns>true if enabled else false.</returns>
        public bool ShouldEnableDeleteAccount() => IsFeatureEnabled(Constants.DELETE_ACCOUNT_FEATURE);

        /// <summary>
        /// Shoulds the enable market place feature.
        /// </summary>
        /// <returns>true if enabled else false.</returns>
        public bool ShouldEnableMarketPlaceFeature() => IsFeatureEnabled(Constants.MARKET_PLACE_FEATURE);

        /// <summary>
        /// Determines whether [is WELVAVEL wechat web Login enabled].
        /// </summary>
        public bool ShouldEnableWELVAVELWechatLoginForWeb() => IsFeatureEnabled(Constants.HPIDWECHAT_WEB);

        /// <summary>
        /// Determines whether Deals is enabled.
        /// </summary>
        public bool ShouldEnableDealsFeature() => IsFeatureEnabled(Constants.DEALS_FRATURE);

        /// <summary>
        /// Determines whether the rewards module should be loaded (RewardsFeatureToggle).
        /// </summary>
        public bool ShouldEnableRewards() => new Features.RewardsFeatureToggle().IsEnabledTask.GetAwaiter().GetResult();

        /// <summary>
        /// Determines whether Game Store is enabled.
        /// </summary>
        public bool ShouldEnableGameStoreFeature() => IsFeatureEnabled(Constants.GAMESTORE_FRATURE);

        /// <summary>
        /// Determines whether GameStoreUpgradeEngineFeature is enabled.
        /// </summary>
        public bool ShouldEnableGameStoreUpgradeEngineFeature() => IsFeatureEnabled(Constants.GAMESTORE_UPGRADE_ENGINE_FEATURE);

        /// <summary>
        /// Determines whether [is WELVAVEL wechat webview2 Login enabled].
        /// </summary>
        public bool ShouldEnableWELVAVELWechatLoginForWebView2() => IsFeatureEnabled(Constants.HPIDWECHAT_WEBVIEW2);

        /// <summary>
        /// Determines whether [is game platform linking enabled].
        /// </summary>
        public bool ShouldEnableGamePlatformLinking() => IsFeatureEnabled(Constants.GAME_PLATFORM_LINKING_FEATURE);

        /// <summary>
        /// Determines whether [is g a4 application enabled].
        /// </summary>
        public bool ShouldEnableGA4() => _ga4Configuration.IsEnabledTask.GetAwaiter().GetResult();

        /// <summary>
        /// Determines whether [is game details popup enabled].
        /// </summary>
        public bool ShouldEnableGameDetailsPopUpFeature() => IsFeatureEnabled(Constants.GAME_DETAILS_POPUP_FEATURE);

        /// <summary>
        /// Determines whether [sqlite migration enabled] [o].
        /// </summary>
        public bool ShouldEnableSQLiteMigrationFeature()=> IsFeatureEnabled(Constants.SQLITE_MIGRATION_FEATURE);

        /// <summary>
        /// Determines whether should enable boost blcoud notification.
        /// </summary>
        public bool ShouldEnableBoostBloudNotification() => IsFeatureEnabled(Constants.BOOST_CLOUD_NOTIFICATION);

        /// <summary>
        /// This is separate from the My Games announcement below, and each one is read from its own
        /// key.
        /// </summary>
        public bool ShouldEnableNewFeatureAnnouncement() => IsFeatureEnabled(Constants.NEW_FEATURE_ANNOUNCEMENT);

        /// <summary>
        /// Determines whether [is MyGames NewFeatureAnnouncement enabled].
        /// </summary>
        public bool ShouldEnableMyGamesNewFeatureAnnouncement() => IsFeatureEnabled(Constants.MYGAMES_NEW_FEATURE_ANNOUNCEMENT);

        /// <summary>
        /// Determines whether Google Play Games is enabled.
        /// </summary>
        public bool ShouldEnableGooglePlayGames() => IsFeatureEnabled(Constants.GooglePlayGamesFeature);

        /// <summary>
        /// Should the multiple images upload be enabled.
        /// </summary>
        public bool ShouldEnableMultipleUpload() => IsFeatureEnabled(Constants.GALLERY_IMAGES_MULTIPLE_UPLOAD);

        /// <summary>
        /// Determines whether deals discount is enabled.
        /// </summary>
        public bool ShouldEnableDealsDiscount() => IsFeatureEnabled(Constants.DEALS_DISCOUNT_FEATURE);

        /// <summary>
        /// Determines whether deals new layout is enabled.
        /// </summary>
        public bool ShouldEnableDealsNewLayout() => IsFeatureEnabled(Constants.DEALS_DISPLAY_NEW_LAYOUT_FEATURE);

        /// <summary>
        /// Determines whether deals new layout4 is enabled.
        /// </summary>
        public bool ShouldEnableDealsNewLayout4() => IsFeatureEnabled(Constants.DEALS_DISPLAY_NEW_LAYOUT4_FEATURE);
       
        /// <summary>
        /// Determines whether ram upgrade is enabled.
        /// </summary>
        public bool ShouldEnableRamUpgrade() => IsFeatureEnabled(Constants.RAM_UPGRADE_FEATURE);

        /// <summary>
        /// Determines whether booster counter feature is enabled.
        /// </summary>
        public bool ShouldEnableBoosterCounterFeature() => IsFeatureEnabled(Constants.BOOSTER_COUNTER_FEATURE);

        /// <summary>
        /// Determines whether omen ai mvp is enabled.
        /// </summary>
        public bool ShouldEnableOmenAIMvp() => IsFeatureEnabled(Constants.OMEN_AI_MVP_FEATURE);

        /// <summary>
        /// Determines whether omen ai post ces is enabled.
        /// </summary>
        public bool ShouldEnableOmenAIPostCes() => IsFeatureEnabled(Constants.OMEN_AI_FEATURE);

        /// <summary>
        /// Determines whether xbox promotion is enabled.
        /// </summary>
        public bool ShouldEnableXBoxPromotionFeature() => IsFeatureEnabled(Constants.XBOX_PROMOTION_FEATURE);

        /// <summary>
        /// Determines whether ToastNotificationStack is enabled.
        /// </summary>
        public bool ShouldEnableToastNotificationStack() => IsFeatureEnabled(Constants.TOAST_NOTIFICATION_STACK);

        /// <summary>
        /// Determines whether SubmitToast NotifcationStack File is enablec.
        /// </summary>
        public bool ShouldEnableSubmitNotificationStackFile() => IsFeatureEnabled(Constants.SUBMIT_NOTIFICATION_STACK_FILE);

        /// <summary>
        /// Determines whether AI Data Collection is enabled.
        /// </summary>
        public bool ShouldEnableAIDataCollection() => IsFeatureEnabled(Constants.AI_DATA_COLLECTION);

        /// <summary>
        /// Determines whether my games tutorial is enabled.
        /// </summary>
        public bool ShouldEnableMyGamesTutorialsFeature() => IsFeatureEnabled(Constants.MY_GAMES_TUTORIAL_FEATURE);

        /// <summary>
        /// Should enable optimizer notification .
        /// </summary>
        public bool ShouldEnableOptimizerNotificationFeature() => IsFeatureEnabled(Constants.OPTIMIZER_NOTIFICATION);

        /// <summary>
        /// Should enable One Cloud Migration feature.
        /// </summary>
        public bool ShouldEnableOneCloudMigration() => IsFeatureEnabled(Constants.MIGRATION_API_FEATURE);

        /// <summary>
        /// The key is mapped to LightStudioFeatureToggle, which is cast to IIsLightStudioSupport. A
        /// missing key gives false, and a toggle of a type that does not implement the interface
        /// throws InvalidCastException.
        /// </summary>
        public bool IsLightStudioSupport => _featureConfigurations.TryGetValue(Constants.LIGHT_STUDIO_FEATURE, out var config) && ((IIsLightStudioSupport)config).IsLightStudioSupport;

        /// <summary>
        /// Reads a local settings value under the same key as the feature. The Should methods join
        /// this with OR, so either source can turn the feature on.
        /// </summary>
        private bool GetRegistryFlag(string key)
        {
            // The out value falls back to 0 when the setting is missing or unreadable, which gives
            // false. Any value other than 1, such as 2, also gives false.
            OmenCommandCenterSettingsProvider.TryGetValueFromSettings(key, out int result, 0);
            return result == 1; // it follows the 0 (false)/1 (true) convention.
        }

        /// <summary>
        /// Creates the feature toggle.
        /// </summary>
        /// <param name="isBackground">if set to <c>true</c> [is background].</param>
        /// <param name="analyticsLibraryHelper">The analytics library helper.</param>
        /// <param name="configAccess">The configuration access.</param>
        /// <param name="policyAccess">The policy access.</param>
        /// <param name="systemInfoUtil">The system information util.</param>
        private static void CreateFeatureToggle(bool isBackground, IAnalyticsLibraryHelper analyticsLibraryHelper, IConfigAccess configAccess, IPolicyAccess policyAccess, ISystemInfoUtil systemInfoUtil)
        {
            // Replaces any earlier instance on every call, so the last Create call wins. Until a
            // Create method has run, Instance is null.
            _instance = new Lazy<FeatureToggle>(() =>
            new FeatureToggle(analyticsLibraryHelper, configAccess, policyAccess, systemInfoUtil));
            // Reading Instance here forces the Lazy, so the constructor runs at once and the
            // feature table is built before Create returns. Its null checks therefore throw here,
            // not at first use.
            Instance.GetFeatureConfiguration(isBackground);
        }

        /// <summary>
        /// Gets the background feature configurations.
        /// </summary>
        /// <returns></returns>
        private IDictionary<string, IIsFeatureEnabled> GetBackgroundFeatureConfigurations()
        {
            return GetDefaultFeatureConfigurations();
        }

        /// <summary>
        /// Gets the default feature configurations.
        /// </summary>
        /// <returns></returns>
        private IDictionary<string, IIsFeatureEnabled> GetDefaultFeatureConfigurations()
        {
            // These two toggles are kept in locals so the same instances go into the table and
            // also into GameProfilesFeatureToggle. Game profiles then read the very toggles that
            // callers see.
            var gameLauncherFeatureToggle = new GameLauncherFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value);
            var gameAwarenessFeatureToggle = new GameAwarenessFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value);
            // Every key must be unique, because a duplicate constant makes the collection
            // initializer throw ArgumentException. Building a fresh table gives each call new
            // toggle instances.
            return new Dictionary<string, IIsFeatureEnabled>
            {
                {Constants.DIAGNOSTICS_FEATURE, new DiagnosticsFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _configAccess) },
                {Constants.HIDE_MOBILE, new MobileFeatureToggle(_policyAccess) },
                {Constants.OCC_PRIME_FEATURE, new OmenCommandCenterPrimeFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.GAME_STREAM_FEATURE, new GameStreamFeatureToggle(_configAccess, _systemInfoUtil) },
                {Constants.GAME_LAUNCHER_FEATURE, gameLauncherFeatureToggle },
                {Constants.GAME_AWARENESS_FEATURE, gameAwarenessFeatureToggle },
                {Constants.TOAST_NOTIFICATIONS_FEATURE, new ToastNotificationsFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.RELEASE_NOTES_FEATURE, new ReleaseNotesFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.NOTIFICATIONS_FEATURE, new NotificationsFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.GAME_PROFILES_FEATURE, new GameProfilesFeatureToggle(gameAwarenessFeatureToggle, gameLauncherFeatureToggle, _lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.BROWSER_LOGIN_FEATURE, new ExternalBrowserLoginFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.ACCOUNT_MANAGEMENT_FEATURE, new AccountManagementFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.GAMER_HANDLE_FEATURE, new GamerHandleFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.LIGHT_STUDIO_FEATURE, new LightStudioFeatureToggle(_policyAccess, _configAccess) },
                {Constants.WECHAT_ICON, new WeChatIconToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.SOCIALSHARE_ICON, new SocialShareIconFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.SOCIALPLATFORM, new SocialPlatformFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.AVATAR_HANDLE_FEATURE, new AvatarFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.UNIFIED_LOGIN_FEATURE, new UnifiedLoginFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.IN_APP_NOTIFICATIONS_FEATURE, new InappNotificationsFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.USER_SPECIFIC_NOTIFICATIONS_FEATURE, new UserNotificationsFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.NOTIFICATION_SHAREDSETTINGS_FEATURE, new NotificationSettingsInSharedSettingsFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.NOTIFICATION_SETTINGS_UL_FEATURE, new NotificationSettingsInULFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                { Constants.NOTIFICATION_GA_ANALYTICS_FEATURE, new NotificationGAFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                { Constants.GA_NOTIFICATIONS_PULL_TRACKING_FEATURE, new GATrackingOfNotificationsPullFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                { Constants.WELCOME_NOTIFICATIONS_FEATURE, new WelcomeNotificationsFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.HPBP_LOGIN_FEATURE, new HPBPFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.FRIENDS_WIDGET_FEATURE, new FriendsWidgetFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.GALLERY_WIDGET_FEATURE, new GalleryWidgetFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.GALLERY_USER_UPLOADS_FEATURE, new GalleryUserUploadsFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value,_configAccess) },
                {Constants.GALLERY_ANONYMOUS_LIKE_FEATURE, new GalleryAnonymousLikeFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value,_systemInfoUtil,_configAccess,_policyAccess) },
                {Constants.GALLERY_IMAGES_MULTIPLE_UPLOAD, new GalleryMultipleImagesUploadFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value,_systemInfoUtil,_configAccess,_policyAccess) },
                {Constants.GALLERY_WORLD_WIDE_USER_UPLOADS_FEATURE, new GalleryWorldWideUserUploadsFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value,_configAccess) },
                {Constants.GALLERY_DETAIL_IMPROVE_FEATURE, new GalleryDetailImproveFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.GALLERY_SERACH_FEATURE, new GallerySearchFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.GALLERY_SEARCH_BY_AUTHOR_FEATURE, new GallerySearchByAuthorFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.APP_CENTER_LOGGING, new AppCenterLoggingFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.GAME_INFORMATION_FEATURE, new GameInformationFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.GALLERY_NEW_WALLPAPER_TAG, new GalleryNewWallpaperTagToggle(_lazyIsGloballyDisabledFeatureHandler.Value)},
                {Constants.GALLERY_NEW_WALLPAPER_TAG_ON_NAVIBAR, new GalleryNewWallpaperTagOnNavibarToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.AUTO_LAUNCH_FEATURE, new AutoLaunchFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value,_systemInfoUtil,_configAccess,_policyAccess) },
                {Constants.GALLERY_GAME_NAME_PREDICTION, new GalleryGameNamePredictionToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.GALLERY_SEE_MORE_FEATURE, new GallerySeeMoreFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.PREVENT_SIGN_IN_MODAL_ON_FIRST_LAUNCH_FEATURE, new PreventSignInModalOnFirstLaunchFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.WELCOME_FEATURE, new WelcomeFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.BOOST_ALL_FEATURE, new BoostAllFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.ANALYTICS_TO_NOTIFICATION_SERVICE, new AnalyticsToNotificationServiceFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.EVENT_BASED_NOTIFICATIONS, new EventBasedNotificationsToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.BOOST_NOTIFICATION_FEATURE, new BoostNotificationFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.AWS_ANALYTIC_TRACKER, new AwsAnalyticTrackerFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.GFN_FEATURE, new GFNFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _configAccess, _policyAccess) },
                {Constants.GFN_PROMO, new GFNPromoFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _configAccess, _policyAccess) },
                {Constants.DELETE_ACCOUNT_FEATURE, new DeleteAccountFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                { Constants.GeForceNowValuePropOnGameLaunchFeature, new GeForceNowValuePropOnGameLaunchFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value)},
                {Constants.MARKET_PLACE_FEATURE, new MarketPlaceFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.HPIDWECHAT_WEB, new WELVAVELWechatWebToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                { Constants.DEALS_FRATURE, new DealsFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _systemInfoUtil, _configAccess, _policyAccess) },
                { Constants.GAMESTORE_FRATURE, new GameStoreFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _systemInfoUtil, _configAccess, _policyAccess) },
                { Constants.GAMESTORE_UPGRADE_ENGINE_FEATURE, new GameStoreUpgradeEngineFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _systemInfoUtil, _configAccess, _policyAccess) },
                { Constants.HPIDWECHAT_WEBVIEW2, new WELVAVELWechatWebViewToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                { Constants.GAME_PLATFORM_LINKING_FEATURE, new GamePlatformLinkingFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _policyAccess) },
                { Constants.GAME_DETAILS_POPUP_FEATURE, new GameDetailsPopupFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                { Constants.SQLITE_MIGRATION_FEATURE, new SQLiteMigrationFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                { Constants.NEW_FEATURE_ANNOUNCEMENT, new NewFeatureAnnouncementFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                { Constants.MYGAMES_NEW_FEATURE_ANNOUNCEMENT, new MyGamesNewFeatureAnnouncementFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                { Constants.GooglePlayGamesFeature,new GooglePlayGamesFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _configAccess, _policyAccess) },
                {Constants.OMEN_AI_MVP_FEATURE, new OmenAIFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                {Constants.OMEN_AI_FEATURE, new OmenAIPostCesFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) },
                { Constants.DEALS_DISCOUNT_FEATURE, new DealsDiscountFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _systemInfoUtil, _configAccess, _policyAccess) },
                { Constants.DEALS_DISPLAY_NEW_LAYOUT_FEATURE, new DealsDisplayNewLayoutFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _systemInfoUtil, _configAccess, _policyAccess) },
                { Constants.DEALS_DISPLAY_NEW_LAYOUT4_FEATURE, new DealsDisplayNewLayout4FeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _systemInfoUtil, _configAccess, _policyAccess) },
                { Constants.RAM_UPGRADE_FEATURE, new RamUpgradeFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _systemInfoUtil, _configAccess, _policyAccess) },
                {Constants.BOOSTER_COUNTER_FEATURE, new BoosterCounterFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value,this) },
                { Constants.XBOX_PROMOTION_FEATURE, new XBoxPromotionFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _systemInfoUtil, _configAccess, _policyAccess) },
                { Constants.TOAST_NOTIFICATION_STACK, new ToastNotifcationStackFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _systemInfoUtil, _configAccess, _policyAccess) },
                { Constants.SUBMIT_NOTIFICATION_STACK_FILE, new SubmitToastNotifcationStackFileFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _systemInfoUtil, _configAccess, _policyAccess) },
                { Constants.AI_DATA_COLLECTION, new AIDataCollectionFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value, _systemInfoUtil, _configAccess, _policyAccess,this) },
                {Constants.MY_GAMES_TUTORIAL_FEATURE, new MyGamesTutorialFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value)},
                {Constants.BOOST_CLOUD_NOTIFICATION, new BoostCloudNotificationFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value,this) },
                {Constants.OPTIMIZER_NOTIFICATION, new OptimizerNotificationFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value)},
                { Constants.MIGRATION_API_FEATURE, new OneCloudMigrationFeatureToggle(_lazyIsGloballyDisabledFeatureHandler.Value) }
            };
        }

        /// <summary>
        /// Gets the foreground feature configurations.
        /// </summary>
        private IDictionary<string, IIsFeatureEnabled> GetForegroundFeatureConfigurations()
        {
            // The shared table is built first, so foreground mode has every key that background
            // mode has. The three toggles below are kept outside the dictionary, so
            // IsFeatureEnabled never sees them.
            var dictionary = GetDefaultFeatureConfigurations();

            // Only foreground mode passes an analytics helper; background mode passes null. So
            // these toggles exist only when built from CreateForegroundFeatureToggle.
            _gaConfiguration = new AnalyticsFeatureToggle(_analyticsLibraryHelper);
            _ga4Configuration = new GA4FeatureToggle(_analyticsLibraryHelper);
            // WeGame is read through the ShouldEnableWeGame property and not through the
            // dictionary. In background mode the property stays null, and ShouldEnableWeGame
            // throws NullReferenceException.
            WeGameFeature =  new WeGameFeatureToggle(_systemInfoUtil,_policyAccess, _lazyIsGloballyDisabledFeatureHandler.Value);
            return dictionary;
        }


        /// <summary>
        /// Determines whether [is feature enabled] [the specified feature name].
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <returns></returns>
        private bool IsFeatureEnabled(string featureName)
        {
            // Blocks the caller until the toggle's task finishes. Every ShouldEnable method is
            // therefore synchronous and may wait on config or policy I/O.
            return IsFeatureEnabledAsync(featureName).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Determines whether [is feature enabled] [the specified feature name].
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <returns> </returns>
        private Task<bool> IsFeatureEnabledAsync(string featureName)
        {
            // A name that is missing from the table means disabled. This is not an error, so a
            // check for a constant that was never registered just returns false.
            if (!_featureConfigurations.TryGetValue(featureName, out var isFeatureEnabled))
            {
                return Task.FromResult(false);
            }

            // Returns the toggle's own task, not a fresh one, so the result depends on how that
            // toggle computes or caches IsEnabledTask.
            return isFeatureEnabled.IsEnabledTask;
        }
    }
}

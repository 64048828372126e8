/*
 * Declares the feature-flag queries the app consults before showing or running a feature. These
 * are an async country-code lookup and an async IsRewardsInCn check, one method that loads the
 * feature configuration, and a long run of synchronous ShouldEnable and ShouldHide checks that
 * each return a single flag. None of the checks take arguments. An implementation therefore has to
 * answer them from state it already holds.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities
{
    public interface IFeatureToggle
    {
        /// <summary>
        /// Asynchronous, unlike most members here, so callers must await it; IPolicyAccess declares
        /// a method with the same name and return type.
        /// </summary>
        Task<string> GetCountryCodeAsync();
        Task<bool> IsRewardsInCn();
        /// <summary>
        /// Returns nothing, so its outcome shows only through later answers from the ShouldEnable
        /// checks; isBackground defaults to false.
        /// </summary>
        void GetFeatureConfiguration(bool isBackground = false);
        bool ShouldEnableAppCenterLogging();
        bool ShouldEnableAccountManagement();
        bool ShouldEnableAppRating();
        bool ShouldEnableAvatar();
        bool ShouldEnableDiagnostics();
        bool ShouldEnableFriendsWidget();
        bool ShouldEnableGalleryWidget();
        bool ShouldEnableGalleryUserUploads();
        bool ShouldEnableGalleryAnonymousLike();
        bool ShouldEnableNotificationSettingsInUL();
        bool ShouldEnableGameAware();
        bool ShouldEnableGameInformation();
        bool ShouldEnableGameLauncher();
        bool ShouldEnableGameProfiles();
        bool ShouldEnableGamertag();
        bool ShouldEnableGoogleAnalytics();
        bool ShouldEnableHpbpLogin();
        bool ShouldEnableInAppNotification();
        bool ShouldEnableNotifications();
        bool ShouldEnableNotificationsInSharedSettings();
        bool ShouldEnablePrime();
        bool ShouldEnableWelcomeModule();
        bool ShouldEnableToastNotifications();
        bool ShouldEnableReleaseNotes();
        bool ShouldHideMobile();
        bool ShouldEnableUserNotification();
        bool ShouldEnableWeChatIcon();
        bool ShouldEnableSocialShareIcon();
        bool ShouldEnableSocialPlatform();
        bool ShouldEnableGalleryGameNamePrediction();
        bool ShouldEnableAutoLaunch();
        bool ShouldEnableBoostAll();
        bool ShouldEnableWeGame();
        bool ShouldEnableBoostNotification();
        /// <summary>
        /// Returns a ReleaseVersion, the enum declared beside IOCCCommonStore, rather than a bool
        /// like its neighbours.
        /// </summary>
        ReleaseVersion GetTestReleaseVersion();
        bool ShouldEnableAwsAnalyticTracker();
        bool ShouldEnableGFN();
        bool ShouldEnableGFNPromo();
        bool ShouldEnableDeleteAccount();
        bool ShouldDisplayGeForceNowValuePropOnGameLaunch();
        bool ShouldEnableMarketPlaceFeature();
        bool ShouldEnableWELVAVELWechatLoginForWeb();
        bool ShouldEnableDealsFeature();
        bool ShouldEnableRewards();
        bool ShouldEnableDealsDiscount();
        bool ShouldEnableDealsNewLayout();
        bool ShouldEnableDealsNewLayout4();
        bool ShouldEnableGameStoreFeature();
        bool ShouldEnableWELVAVELWechatLoginForWebView2();
        bool ShouldEnableGA4();
        bool ShouldEnableGameDetailsPopUpFeature();
        bool ShouldEnableGamePlatformLinking();
        bool ShouldEnableGooglePlayGames();
        bool ShouldEnableBoosterCounterFeature();
        bool ShouldEnableXBoxPromotionFeature();
        bool ShouldEnableAIDataCollection();
        bool ShouldEnableMyGamesTutorialsFeature();
        bool ShouldEnableOneCloudMigration();
        bool ShouldEnableOmenAIMvp();
        bool ShouldEnableOmenAIPostCes();
        bool ShouldEnableOptimizerNotificationFeature();
    }
}

/*
 * Holds the shared session and environment state that the client reads and writes. This covers
 * tokens and user profile fields, the selected ServerStack and host URLs, cloud endpoint addresses
 * typed as OCCCloudUrl, cached file paths, first-run and tutorial flags, and per-feature state.
 * Many values come in pairs with a string CachingEnabled partner, such as UserId and
 * UserIdCachingEnabled. Endpoint and path members are read-only, while session fields have
 * setters. The LogInfo event lets the store pass log text to a subscriber.
 */
using System;
using System.Collections.Specialized;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// ReleaseProd is 0 and ReleaseTest is 1, numbered releases use four-digit values from 2401 to
    /// 2413, and ReleaseInf at 9999 sits above all of them, so numeric comparison orders the
    /// members. IFeatureToggle.GetTestReleaseVersion returns this type.
    /// </summary>
    public enum ReleaseVersion
    {
        ReleaseProd = 0,
        ReleaseTest = 1,
        Release2401 = 2401,
        Release2402 = 2402,
        Release2403 = 2403,        
        Release2404 = 2404,
        Release2405 = 2405,
        Release2406 = 2406,
        Release2407 = 2407,
        Release2408 = 2408,
        Release2409 = 2409,
        Release2410 = 2410,
        Release2411 = 2411,
        Release2412 = 2412,
        Release2413 = 2413,
        ReleaseInf = 9999,
    }
    public interface IOCCCommonStore
    {
        /// <summary>
        /// Subscribers receive plain string messages through a standard EventHandler&lt;string&gt;.
        /// </summary>
        event EventHandler<string> LogInfo;

        string AccessToken { get; set; }
        string AliasName { get; set; }
        string AndroidStoreUrl { get; }
        long AppLaunchCount { get; set; }
        string AppStoreUrl { get; }
        OCCCloudUrl authHPBPUrl { get; }
        string AvatarBasePath { get; }
        string AvatarId { get; set; }
        string AvatarIdCachingEnabled { get; set; }
        OCCCloudUrl AvatarImageMetadataUrl { get; }
        long AvatarImagesLastSync { get; set; }
        string AvatarName { get; set; }
        string AvatarNameCachingEnabled { get; set; }
        string BaseUrl { get; set; }
        string CurrentControl { get; set; }
        /// <summary>
        /// Records which ServerStack the client points at; it has a setter, unlike the OCCCloudUrl
        /// endpoints, which are read-only.
        /// </summary>
        ServerStack CurrentStack { get; set; }
        string DeviceId { get; set; }
        OCCCloudUrl DeviceManagementUrl { get; }
        string DeviceName { get; set; }
        string DynamicContentPath { get; }
        StringCollection EnableFeatures { get; }
        string FirstName { get; set; }
        string FirstNameCachingEnabled { get; set; }
        bool FirstRun { get; set; }
        OCCCloudUrl GalleryContentUrl { get; }
        string GamerHandle { get; set; }
        string GamerHandleCachingEnabled { get; set; }
        int GamesTableSchemaVersion { get; set; }
        bool HasUnseenNotifications { get; set; }
        OCCCloudUrl HomepageUrl { get; }
        OCCCloudUrl HomeServicesUrl { get; }
        OCCCloudUrl DealsServicesUrl { get; }
        string HorizonUserId { get; }
        string HostUrl { get; set; }
        string HPBPBaseUrl { get; }
        string IdentityProvider { get; set; }
        string IdentityProviderCachingEnabled { get; set; }
        bool IsDisplayAsTile { get; set; }
        bool IsFirstTimeUser { get; set; }
        bool IsInitialSignOut { get; set; }
        /// <summary>
        /// IsLoggedIn and IsUnifiedLoggedIn have no setters, so login state cannot be assigned
        /// through this interface and is only read back.
        /// </summary>
        bool IsLoggedIn { get; }
        bool IsPrime { get; set; }
        bool IsSignUp { get; set; }
        bool IsUnifiedLoggedIn { get; }
        long LastHomeContentTimestamp { get; set; }
        string LastNameCachingEnabled { get; set; }
        long LastNotificationSeenTimestamp { get; set; }
        long LastToastNotificationSeenTimestamp { get; set; }
        bool LaunchAccount { get; set; }
        bool LaunchFriends { get; set; }
        bool LogDiagnostics { get; }
        string LoginHostUrl { get; set; }
        string MetadataAssetBaseUrl { get; set; }
        string MetadataBaseUrl { get; set; }
        string MyGamesSort { get; set; }
        OCCCloudUrl NotificationsUrl { get; }
        string PathToCertificate { get; }
        string PathToPrivateKey { get; }
        bool PrimeSeen { get; set; }
        string ProfileImagePath { get; }
        int ProfilesTableSchemaVersion { get; set; }
        bool ProfileTutorialSeen { get; set; }
        string RefreshToken { get; set; }
        string RefreshTokenCachingEnabled { get; set; }
        string RegisterType { get; set; }
        OCCCloudUrl SessionManagementGamerHandleValidationUrl { get; }
        OCCCloudUrl SessionManagementTokenExchangeUrl { get; }
        OCCCloudUrl SessionManagementTokenUrl { get; }
        OCCCloudUrl SessionManagementUpdateUserInfoUrl { get; }
        OCCCloudUrl SessionManagementUserInfoUrl { get; }
        OCCCloudUrl GamerHandleAvatarInfoUrl { get; }
        bool ShouldMigrateCredentials { get; set; }
        bool SkipCountryCodeCheck { get; }
        string ThingName { get; set; }
        string TokenCachingEnabled { get; set; }
        string UserId { get; set; }
        string UserIdCachingEnabled { get; set; }
        string UserName { get; set; }
        string UserNameCachingEnabled { get; set; }
        string WindowsStoreUrl { get; }

        void CleanForLogout();
        void MoveLoginInfoToReg();
        /// <summary>
        /// Takes a ServerStack argument, so the caller chooses the stack instead of relying on
        /// CurrentStack.
        /// </summary>
        string MyAccountUrl(ServerStack stack);
        bool RemoveCertficates();
        /// <summary>
        /// SaveMqttCertificate, SaveMqttPrivateKey and SetClientId each take raw string data and
        /// return a bool result for callers to check.
        /// </summary>
        bool SaveMqttCertificate(string data);
        bool SaveMqttPrivateKey(string data);
        bool SetClientId(string clientID);

        string OldIconCachePath { get; }
        string SelectedHost { get; set; }
        bool ShowStackSwitch { get; set; }

        string LocalIconCachePath { get; }

        string RemoteIconCachePath { get; }

        bool IsLaunchByGeForceNowNotification { get; set; }
        string GeForceNowPromoOTP { get; set; }
        bool ShowGfnRedirectionAlert { get; set; }

        bool IsGameStoreModuleLoaded { get; set; }
    }

}

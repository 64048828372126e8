/*
 * Holds session state, feature flags and server selection for the login component as properties
 * over backing fields. Most of those fields are static, so every CommonStore instance reads and
 * writes the same values; only a few instance fields hold state per object. BaseUrl,
 * DeviceManagementUrl and ClientID are worked out from CurrentServerStack on each read. UserAgent
 * and TokenRenewalThreshold are built from Descriptor and CurrentServerStack on first read and
 * then cached, so those two values, and IsProd, which rewrites the stack, should be set before the
 * first read. SaveAndReload writes the application settings under a shared lock, and any exception
 * is discarded through SetValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixvevo.Omen.AnalyticsLibrary.APIs;

namespace IXVEVO.UnifiedLogin.Utilities
{
	public class CommonStore
	{
		/// <summary>
		/// Static, so one lock is shared by every instance and subclass; SaveAndReload takes it
		/// around its Save and Reload pair.
		/// </summary>
		protected static object _lock = new object();

		/// <summary>
		/// Instance field: unlike the static fields below, this value and the next few are separate
		/// for each CommonStore object.
		/// </summary>
		private FriendsTabEnums _friendsWidgetCurrentTab;

		private bool _isUserLoggingIn;

		private static IAnalyticsLibraryTrackEvent _analyticsTrackEvent;

		private string _vsAppCenterConfigValue;

		private bool _isPrivacyConsentGiven;

		private bool _useAppService;

		private bool _isSocialShareFeatureToggleEnabled;

		private bool _isSocialPlatformFeatureEnabled;

		/// <summary>
		/// From here the fields are static, so setting a property backed by one of them on any
		/// instance changes it for all instances.
		/// </summary>
		private static bool _isFirstTimeUser = false;

		private static bool _isSignUp = false;

		private static bool _isLoggedIn = false;

		private static bool _isOCC = false;

		private static bool _isDebug = false;

		private static bool _isProd = false;

		private static bool _isInChina = false;

		private static bool _isHostDeviceType = false;

		private static bool _IsChinaUser = false;

		private static bool _IsDeleteUserLogOut = false;

		private static string _analyticsSignOutType = "";

		private static string _cloudFrontUrl = "";

		private static string _countryCode = "us";

		/// <summary>
		/// Public as well as static, so code can change it directly without going through
		/// SignInAttemptEventValue.
		/// </summary>
		public static int _signInAttemptEventValue = 0;

		private static ServerStack _serverStack = ServerStack.Production;

		public static int signInEventLabel = 0;

		private static bool _isWeChatEnabled = true;

		private static bool _isWELVAVELWeChatWebEnabled = false;

		private static bool _isWELVAVELWeChatWebView2Enabled = false;

		private static bool _isFriendsToggleEnabled = false;

		private static bool _isRewardsEnabled = true;

		private static bool _isAutoRenewEnabled = false;

		private static bool _autoLoggedOut = false;

		private static bool _isNotificationSettingsEnabled = false;

		private static bool _isOneCloudMigrationEnabled = false;

		private static string _blockedNotificationCategory = string.Empty;

		private static string _userAgent = "";

		/// <summary>
		/// Starts as BACKGROUND, which reaches the default branch in UserAgent and the non-OMEN
		/// branch in TokenRenewalThreshold.
		/// </summary>
		private static ConstantsUnifiedLogin.AppDescriptor _descriptor = ConstantsUnifiedLogin.AppDescriptor.BACKGROUND;

		/// <summary>
		/// A WPF pack URI into this assembly's Images/Avatar folder; the trailing slash lets a file
		/// name be appended directly.
		/// </summary>
		private static readonly string _avatarBasePath = "pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/Avatar/";

		private static string _showFriendWidgetToolTip = string.Empty;

		private static string _showFirstFriendAnimation = string.Empty;

		private static string _cachedRevokedToken = string.Empty;

		private static string _currentIdpName = string.Empty;

		private static string _currentRequestId = string.Empty;

		/// <summary>
		/// Zero means the threshold has not been computed; TokenRenewalThreshold fills it on first
		/// read.
		/// </summary>
		private static double _tokenRenewalThreshold = 0;

		private static bool _isSignoutInProgress = false;

		private readonly global::IXVEVO.UnifiedLogin.Properties.Settings _setting = global::IXVEVO.UnifiedLogin.Properties.Settings.Default;

		/// <summary>
		/// The getter casts the stack to int: 1, 2 and 3 pick the sandbox, staging and www hosts,
		/// and any other value falls back to staging. It never reads the value stored by the
		/// setter.
		/// </summary>
		public string BaseUrl
		{
			get
			{
				switch ((int)CurrentServerStack)
				{
					case 1:
						{
							return "https://sandbox.streamhub.example";
						}
					case 2:
						{
							return "https://staging.streamhub.example";
						}
					case 3:
						{
							return "https://www.streamhub.example";
						}
					default:
						{
							return "https://staging.streamhub.example";
						}
				}
			}
			set
			{
				// On any stack other than Production, a value ending in "/" throws before it is
				// stored; on Production it is stored unchecked.
				if (CurrentServerStack != ServerStack.Production)
				{
					VerifyUrlDoesNotEndWithSlash(value);
				}

				_baseUrl = value;
			}
		}

		private void VerifyUrlDoesNotEndWithSlash(string url)
		{
			if (url.EndsWith("/"))
			{
				throw new InvalidOperationException("Url cannot end with slash");
			}
		}

		private string _baseUrl;

		public OCCCloudUrl DeviceManagementUrl
		{
			get
			{
				OCCCloudUrl oCCCloudUrl = new OCCCloudUrl();
				oCCCloudUrl.URL = BaseUrl + "/api/device";
				oCCCloudUrl.Version = "2";
				return oCCCloudUrl;
			}
		}

		public virtual bool UseAppService
		{
			get
			{
				return _useAppService;
			}
			set
			{
				_useAppService = value;
			}
		}

		public virtual bool IsSocialShareFeatureToggleEnabled
		{
			get
			{
				return _isSocialShareFeatureToggleEnabled;
			}
			set
			{
				_isSocialShareFeatureToggleEnabled = value;
			}
		}

		public virtual bool IsSocialPlatformEnabled
		{
			get
			{
				return _isSocialPlatformFeatureEnabled;
			}
			set
			{
				_isSocialPlatformFeatureEnabled = value;
			}
		}

		public virtual string ShowFriendWidgetToolTip
		{
			get
			{
				return _showFriendWidgetToolTip;
			}
			set
			{
				_showFriendWidgetToolTip = value;
			}
		}

		public virtual string ShowFirstFriendAnimation
		{
			get
			{
				return _showFirstFriendAnimation;
			}
			set
			{
				_showFirstFriendAnimation = value;
			}
		}

		public virtual FriendsTabEnums FriendsWidgetCurrentTab
		{
			get
			{
				return _friendsWidgetCurrentTab;
			}
			set
			{
				_friendsWidgetCurrentTab = value;
			}
		}

		public virtual string AvatarBasePath => _avatarBasePath;

		public virtual IAnalyticsLibraryTrackEvent AnalyticsTrackEvent
		{
			get
			{
				return _analyticsTrackEvent;
			}
			set
			{
				_analyticsTrackEvent = value;
			}
		}

		public virtual string VSAppCenterConfigValue
		{
			get
			{
				return _vsAppCenterConfigValue;
			}
			set
			{
				_vsAppCenterConfigValue = value;
			}
		}

		public virtual bool IsPrivacyConsentGiven
		{
			get
			{
				return _isPrivacyConsentGiven;
			}
			set
			{
				_isPrivacyConsentGiven = value;
			}
		}

		public virtual string CloudfrontUrl
		{
			get
			{
				return _cloudFrontUrl;
			}
			set
			{
				_cloudFrontUrl = value;
			}
		}

		public virtual string AnalyticsSignOutType
		{
			get
			{
				return _analyticsSignOutType;
			}
			set
			{
				_analyticsSignOutType = value;
			}
		}

		public virtual string CurrentRequestId
		{
			get
			{
				return _currentRequestId;
			}
			set
			{
				_currentRequestId = value;
			}
		}

		public virtual bool IsChinaUser
		{
			get
			{
				return _IsChinaUser;
			}
			set
			{
				_IsChinaUser = value;
			}
		}

		public virtual bool IsDeleteUserLogOut
		{
			get
			{
				return _IsDeleteUserLogOut;
			}
			set
			{
				_IsDeleteUserLogOut = value;
			}
		}

		public virtual bool IsInChina
		{
			get
			{
				return _isInChina;
			}
			set
			{
				_isInChina = value;
			}
		}

		public virtual bool IsHostDeviceType
		{
			get
			{
				return _isHostDeviceType;
			}
			set
			{
				_isHostDeviceType = value;
			}
		}

		public virtual bool IsOCC
		{
			get
			{
				return _isOCC;
			}
			set
			{
				_isOCC = value;
			}
		}

		public virtual bool IsDebug
		{
			get
			{
				return _isDebug;
			}
			set
			{
				_isDebug = value;
			}
		}

		public virtual bool IsProd
		{
			get
			{
				return _isProd;
			}
			set
			{
				_isProd = value;
				// Setting IsProd also replaces the stack: true gives Production and false gives
				// Staging, overwriting any stack chosen before, sandbox included.
				CurrentServerStack = ((!_isProd) ? ServerStack.Staging : ServerStack.Production);
			}
		}

		public bool IsProdStack => CurrentServerStack == ServerStack.Production;

		public virtual bool IsSignUp
		{
			get
			{
				return _isSignUp;
			}
			set
			{
				_isSignUp = value;
			}
		}

		public virtual bool IsAutoLoggedOut
		{
			get
			{
				return _autoLoggedOut;
			}
			set
			{
				_autoLoggedOut = value;
			}
		}

		public virtual bool IsFirstTimeUser
		{
			get
			{
				return _isFirstTimeUser;
			}
			set
			{
				_isFirstTimeUser = value;
			}
		}

		public virtual int SignInAttemptEventValue
		{
			get
			{
				return _signInAttemptEventValue;
			}
			set
			{
				_signInAttemptEventValue = value;
			}
		}

		/// <summary>
		/// Maps the stored sign-in value to a resource string: 2 gives Facebook, 3 Google, 4
		/// Microsoft, and any other value, 0 included, gives null.
		/// </summary>
		public virtual string GetSignedInSocialMedia()
		{
			return (SignInAttemptEventValue) switch
			{
				2 => Properties.Resources.Facebook, 
				3 => Properties.Resources.Google, 
				4 => Properties.Resources.Microsoft, 
				_ => null, 
			};
		}

		public virtual bool IsLoggedIn
		{
			get
			{
				return _isLoggedIn;
			}
			set
			{
				_isLoggedIn = value;
			}
		}

		public virtual bool IsUserLoggingIn
		{
			get
			{
				return _isUserLoggingIn;
			}
			set
			{
				_isUserLoggingIn = value;
			}
		}

		/// <summary>
		/// Runs inside SetValue, so a failed Save or Reload raises nothing to the caller.
		/// </summary>
		protected void SaveAndReload()
		{
			SetValue(delegate
				{
					lock (_lock)
					{
						// Save comes before Reload so that the reload reads back the values just
						// written.
						_setting?.Save();
						_setting?.Reload();
					}
				});
		}

		/// <summary>
		/// Runs the action and discards any exception it throws, so the caller cannot tell whether
		/// it succeeded.
		/// </summary>
		public static void SetValue(Action valueToSet)
		{
			try
			{
				valueToSet();
			}
			catch
			{
			}
		}

		public virtual bool IsWeChatEnabled
		{
			get
			{
				return _isWeChatEnabled;
			}
			set
			{
				_isWeChatEnabled = value;
			}
		}

		public virtual bool IsWELVAVELWeChatWebEnabled
		{
			get
			{
				return _isWELVAVELWeChatWebEnabled;
			}
			set
			{
				_isWELVAVELWeChatWebEnabled = value;
			}
		}

		public virtual bool IsWELVAVELWeChatWebView2Enabled
		{
			get
			{
				return _isWELVAVELWeChatWebView2Enabled;
			}
			set
			{
				_isWELVAVELWeChatWebView2Enabled = value;
			}
		}

		public virtual bool IsFriendsToggleEnabled
		{
			get
			{
				return _isFriendsToggleEnabled;
			}
			set
			{
				_isFriendsToggleEnabled = value;
			}
		}

		public virtual bool IsNotificationSettingsEnabled
		{
			get
			{
				return _isNotificationSettingsEnabled;
			}
			set
			{
				_isNotificationSettingsEnabled = value;
			}
		}

		public virtual bool OneCloudMigrationEnabled
		{
			get
			{
				return _isOneCloudMigrationEnabled;
			}
			set
			{
				_isOneCloudMigrationEnabled = value;
			}
		}

		public virtual string BlockedNotificationCategory
		{
			get
			{
				return _blockedNotificationCategory;
			}
			set
			{
				_blockedNotificationCategory = value;
			}
		}

		/// <summary>
		/// Splits on commas on every read, e.g. "a,b" gives ["a","b"], while the empty default
		/// gives a list with one empty string, not an empty list.
		/// </summary>
		public virtual List<string> BlockedNotificationCategoryList
		{
			get
			{
				return BlockedNotificationCategory.Split(',').ToList();
			}
		}

		public virtual ServerStack CurrentServerStack
		{
			get
			{
				return _serverStack;
			}
			set
			{
				_serverStack = value;
			}
		}

		public virtual string CountryCode
		{
			get
			{
				return _countryCode;
			}
			set
			{
				_countryCode = value;
			}
		}

		public virtual bool IsRewardsEnabled
		{
			get
			{
				return _isRewardsEnabled;
			}
			set
			{
				_isRewardsEnabled = value;
			}
		}

		public virtual ConstantsUnifiedLogin.AppDescriptor Descriptor
		{
			get
			{
				return _descriptor;
			}
			set
			{
				_descriptor = value;
			}
		}

		public virtual bool IsAutoRenewEnabled
		{
			get
			{
				return _isAutoRenewEnabled;
			}
			set
			{
				_isAutoRenewEnabled = value;
			}
		}

		public virtual string CacheTokenForRevoke
		{
			get
			{
				return _cachedRevokedToken;
			}
			set
			{
				_cachedRevokedToken = value;
			}
		}

		public virtual string CurrentIDPName
		{
			get
			{
				return _currentIdpName;
			}
			set
			{
				_currentIdpName = value;
			}
		}

		public virtual string UserAgent
		{
			get
			{
				// Every read logs the name of the calling method, taken from the stack frame one
				// level up, along with the cached value.
				Log.Info("UserAgent stack: " + new System.Diagnostics.StackFrame(1, needFileInfo: true).GetMethod().Name + ", currAgent:" + _userAgent);

				// Built only while the cache is empty; after that, a change to Descriptor does not
				// alter the agent unless the setter clears it first.
				if (string.IsNullOrEmpty(_userAgent))
				{
					string arg = Assembly.GetExecutingAssembly().GetName().Version.ToString();

					switch (Descriptor)
					{
						case ConstantsUnifiedLogin.AppDescriptor.OASIS:
							// Side effect: the first read with OASIS or LIGHTSTUDIO also turns on
							// IsAutoRenewEnabled.
							IsAutoRenewEnabled = true;
							_userAgent = "Oasis-UL-" + arg;
							break;
						case ConstantsUnifiedLogin.AppDescriptor.LIGHTSTUDIO:
							IsAutoRenewEnabled = true;
							_userAgent = "LightStudio-UL-" + arg;
							break;
						default:
							_userAgent = "OGH-UL-" + arg;
							break;
					}
				}
				return _userAgent;
			}
			set
			{
				// Logs the caller, the old value and the new value before replacing it; setting an
				// empty string makes the next read rebuild the agent.
				Log.Info("UserAgent stack: " + new System.Diagnostics.StackFrame(1, needFileInfo: true).GetMethod().Name + ", currAgent:" + _userAgent + ", uaAgent:" + value);
				_userAgent = value;
			}
		}

		/// <summary>
		/// Static and nullable: null means the toggle has not been set yet, as distinct from an
		/// explicit off.
		/// </summary>
		public static bool? IsSocialSearchPrivacyToggleOn
		{
			get;
			set;
		}

		public static bool? IsSocialGameInformationToggleOn
		{
			get;
			set;
		}

		public static bool? IsIncomingCallsToggleOn
		{
			get;
			set;
		}

		public static bool? IsIncomingRingToggleOn
		{
			get;
			set;
		}

		public static double? VolumeSliderValue
		{
			get;
			set;
		}

		/// <summary>
		/// Same mapping on the int stack value as BaseUrl, but here the fallback for unmatched
		/// values is the production ID, not staging.
		/// </summary>
		public string ClientID
		{
			get
			{
				switch ((int)CurrentServerStack)
				{
					case 1:
						{
							return ConstantsUnifiedLogin.ServerTimeDevClientID;
						}
					case 2:
						{
							return ConstantsUnifiedLogin.ServerTimeStagingClientID;
						}
					case 3:
						{
							return ConstantsUnifiedLogin.ServerTimeProdClientID;
						}
					default:
						{
							return ConstantsUnifiedLogin.ServerTimeProdClientID;
						}
				}
			}
		}

		/// <summary>
		/// Computed once and cached; later changes to CurrentServerStack or Descriptor do not
		/// change the returned value.
		/// </summary>
		public double TokenRenewalThreshold
		{
			get
			{
				// E.g. on Production with Descriptor OMEN the first read stores 360000, while any
				// other descriptor gets 300000; off Production the values are 120000 and 90000.
				if (_tokenRenewalThreshold == 0)
				{
					if (CurrentServerStack == ServerStack.Production)
					{
						Log.Info("CommonStore: use prod interval");

						if (Descriptor == ConstantsUnifiedLogin.AppDescriptor.OMEN)
						{
							_tokenRenewalThreshold = 360000;
						}
						else
						{
							_tokenRenewalThreshold = 300000;
						}
					}
					else
					{
						Log.Info("CommonStore: use staging interval");

						if (Descriptor == ConstantsUnifiedLogin.AppDescriptor.OMEN)
						{
							_tokenRenewalThreshold = 120000;
						}
						else
						{
							_tokenRenewalThreshold = 90000;
						}
					}

					return _tokenRenewalThreshold;
				}
				else
				{
					return _tokenRenewalThreshold;
				}
			}
		}

		public virtual bool IsSignoutInProgress
		{
			get
			{
				return _isSignoutInProgress;
			}
			set
			{
				_isSignoutInProgress = value;
			}
		}
	}
}

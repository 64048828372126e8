/*
 * Turns a promotional card's button clicks into navigation, external links or sign-in prompts. The
 * view binds the display properties and the three commands. LaunchCommand splits an
 * underscore-separated control string and rewrites or consumes its first token per case. It then
 * publishes either a hero-card event or a second-level menu event, and optionally a
 * module-navigation event. UrlCommand opens web links in the shell, and HeroRadioCommand announces
 * this card as selected. Both click commands first send analytics chosen by TilePosition, using
 * the login flag from the shared store.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using IXVEVO.Omen.Features.Services.Launch.Module.Events;
using IXVEVO.Omen.Features.Services.Launch.Module.LaunchAnalytics;
using IXVEVO.UnifiedLogin.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Launch.Module.ViewModels
{
	public class CardViewModel : BindableBase
	{
		private readonly CryptUtil cryptUtil;
		private readonly IConfigAccess _configAccess;

		private readonly IEventAggregator _eventAggregator;
		/// <summary>
		/// Supplies both the encrypted access token read by CheckLoggedInState and the IsLoggedIn
		/// flag sent with click analytics.
		/// </summary>
		private readonly OCCCommonStore omenStore = new OCCCommonStore();

		private bool _isAnalyticsSent;
		/// <summary>
		/// Sent with the login-selected event when a card that needs sign-in is clicked while no
		/// access token decrypts to a value.
		/// </summary>
		private const string STEP_LABEL = "NA";
		private bool _isVideo;
		private string _title;
		private string _description;
		private string _imageUrl;
		private string _blurImageUrl;
		private string _buttonText;
		private string _commandParameters;
		private double _timeToShow;
		private bool _isChecked;
		public string _moduleName = string.Empty;
		/// <summary>
		/// Chooses the analytics call in SendClickAnalytics; positions matching neither listed
		/// LaunchModuleAnalytics.TilePosition value send nothing.
		/// </summary>
		public int TilePosition = -1;
		public DelegateCommand<string> LaunchCommand { get; set; }
		public DelegateCommand<string> UrlCommand { get; set; }
		public DelegateCommand HeroRadioCommand { get; set; }

		public bool IsAnalyticsSent
		{
			get
			{
				return _isAnalyticsSent;
			}

			set
			{
				SetProperty<bool>(ref _isAnalyticsSent, value, "IsAnalyticsSent");
			}
		}

		public bool IsVideo
		{
			get
			{
				return _isVideo;
			}

			set
			{
				SetProperty<bool>(ref _isVideo, value, "IsVideo");
			}
		}

		public string ModuleName
		{
			get
			{
				return _moduleName;
			}

			set
			{
				SetProperty<string>(ref _moduleName, value, "ModuleName");
			}
		}

		public string Title
		{
			get
			{
				return _title;
			}

			set
			{
				SetProperty<string>(ref _title, value, "Title");
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}

			set
			{
				SetProperty<string>(ref _description, value, "Description");
			}
		}

		public string ImageUrl
		{
			get
			{
				return _imageUrl;
			}

			set
			{
				SetProperty<string>(ref _imageUrl, value, "ImageUrl");
			}
		}

		public string BlurImageUrl
		{
			get
			{
				return _blurImageUrl;
			}

			set
			{
				SetProperty<string>(ref _blurImageUrl, value, "BlurImageUrl");
			}
		}

		public string ButtonText
		{
			get
			{
				return _buttonText;
			}

			set
			{
				SetProperty<string>(ref _buttonText, value, "ButtonText");
			}
		}

		public string CommandParameter
		{
			get
			{
				return _commandParameters;
			}

			set
			{
				SetProperty<string>(ref _commandParameters, value, "CommandParameter");
			}
		}

		public double TimeToShow
		{
			get
			{
				return _timeToShow;
			}

			set
			{
				SetProperty<double>(ref _timeToShow, value, "TimeToShow");
			}
		}

		public bool IsChecked
		{
			get
			{
				return _isChecked;
			}

			set
			{
				SetProperty<bool>(ref _isChecked, value, "IsChecked");
			}
		}

		private bool _runExitAnimation;
		private IGamesBGAdapter GamesBGAdapter { get; }

		public bool RunExitAnimation
		{
			get
			{
				return _runExitAnimation;
			}

			set
			{
				SetProperty<bool>(ref _runExitAnimation, value, "RunExitAnimation");
			}
		}

		private bool _isCallToActionButtonVisible = true;

		public bool IsCallToActionButtonVisible
		{
			get { return _isCallToActionButtonVisible; }
			set
			{
				SetProperty(ref _isCallToActionButtonVisible, value);
			}
		}

		public CardViewModel(IEventAggregator eventAggregator, IConfigAccess configAccess, IGamesBGAdapter gamesBGAdapter)
		{
			_eventAggregator = eventAggregator;
			// The handler is async so LaunchExecute can await the promo URL lookup in its default
			// branch.
			LaunchCommand = new DelegateCommand<string>(async delegate (string x)
			{
				await LaunchExecute(x);
			});
			UrlCommand = new DelegateCommand<string>(UrlExecute);
			HeroRadioCommand = new DelegateCommand(HeroRadioExecute);
			cryptUtil = new CryptUtil();
			_configAccess = configAccess;
			GamesBGAdapter = gamesBGAdapter;
		}

		private void HeroRadioExecute()
		{
			// Publishes the card instance itself, so subscribers know which card the radio
			// selection belongs to.
			_eventAggregator.GetEvent<CardViewModelChangedEvent>().Publish(this);
		}

		private void UrlExecute(string url)
		{
			// Analytics goes out before the URL check, so a click is counted even when the link is
			// then rejected.
			SendClickAnalytics(ModuleName);
			if (!IsWebUrl(url))
			{
				this.LogError("UrlExecute: URL is not an http or https link");
				return;
			}
			Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
		}

		/// <summary>
		/// Only absolute URIs with an http or https scheme pass, so relative paths, file URIs and
		/// other schemes never reach Process.Start with shell execute.
		/// </summary>
		private static bool IsWebUrl(string url)
		{
			return Uri.TryCreate(url, UriKind.Absolute, out Uri uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
		}

		/// <summary>
		/// Decrypts the stored token with the key from CryptUtil and treats any non-empty result as
		/// signed in; no expiry or server check happens here.
		/// </summary>
		public bool CheckLoggedInState()
		{
			byte[] decrypt16bitKey = cryptUtil.GetDecrypt16bitKey();
			string accessToken = omenStore.AccessToken;
			accessToken = cryptUtil.DecryptData(decrypt16bitKey, accessToken);
			if (!string.IsNullOrEmpty(accessToken))
			{
				CoreUtilitiesLogger.LogInfo("CardViewModal: CheckLoggedInState(), In-Service");
				return true;
			}
			return false;
		}

		private async Task LaunchExecute(string control)
		{
			SendClickAnalytics(ModuleName);
			// For example "WeGame_?a=1_b" gives three tokens. Empty segments from doubled or edge
			// underscores are dropped, so such a control string yields no tokens and the method
			// returns after analytics only.
			string[] launchControlArguments = control.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
			if (launchControlArguments.Length == 0)
			{
				return;
			}

			NavigationParameters navigationParameters = null;
			string viewName = string.Empty;
			string subModuleName = string.Empty;
			switch (launchControlArguments[0])
			{
				case "OmenAiPromotion":
					{
						// The in-app launcher is used only when some local game is at the enabled
						// iteration and the feature toggle is on. Otherwise the learn-more link
						// opens, but the hero-card event below is still published with the
						// original first token.
						if (GamesBGAdapter.GetLocalGamesList().Any(game => game.GameNode.OmenAIIteration == IXVEVO.Omen.Features.Services.Games.Common.GameList.Models.OmenAIConstants.ENABLED_ITERATION)
							&& FeatureToggle.Instance.ShouldEnableOmenAIMvp())
						{
							launchControlArguments[0] = "GameLauncherControl";
							viewName = "GameLauncherControl";
							navigationParameters = new NavigationParameters
							{
								{
									CommonUIConsts.SelectChipAction,
									GameFilteringChipType.OMENAI
								}
							};
						}
						else
						{
							string uri = _configAccess.OmenAiLearnMoreLink;
							if (!string.IsNullOrEmpty(uri) && IsWebUrl(uri))
							{
								Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
							}
							else
							{
								this.LogError("OmenAiPromotion: Learn more URL is empty");
							}
						}
						break;
					}
				case "HomeControlV2":
					launchControlArguments[0] = "HomeControl";
					break;
				case "ImageGalleryControl":
					// This call blocks on the async lookup. The country code picks which toggle
					// gates the V2 gallery: "us" in any case uses the US toggle, any other value
					// the worldwide one.
					var countryCode = FeatureToggle.Instance.GetCountryCodeAsync().GetAwaiter().GetResult();
					bool isGalleryEnabled = true;
					if (string.Equals(countryCode, "us", StringComparison.InvariantCultureIgnoreCase))
					{
						isGalleryEnabled = FeatureToggle.Instance.ShouldEnableGalleryUserUploads();
					}
					else
					{
						isGalleryEnabled = FeatureToggle.Instance.ShouldEnableGalleryWorldWideUserUploads();
					}
					launchControlArguments[0] = isGalleryEnabled ? "ImageGalleryControlV2" : "ImageGalleryControl";
					break;
				// This case and the next return early, so neither publishes the hero-card or
				// navigation events below.
				case "ManageAccount":
					CoreUtilitiesLogger.LogInfo("LaunchExecute: Check Login state");
					if (CheckLoggedInState())
					{
						OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance.Publish(new FeatureInitiatedNavigationEventArgs("LoginManagementControl", ""));
					}
					else
					{
						OmenPubSubEventBase<OCCLoginSelectedEvent, string>.Instance.Publish(STEP_LABEL);
					}
					return;
				case "SocialShareControl":
					CoreUtilitiesLogger.LogInfo("LaunchExecute: SocialShare Modal");
					if (CheckLoggedInState())
					{
						_eventAggregator.GetEvent<OpenFriendSocialInviteModal>().Publish();
					}
					else
					{
						OmenPubSubEventBase<OCCLoginSelectedEvent, string>.Instance.Publish(STEP_LABEL);
					}
					return;
				case "GameBoosterControl":
					launchControlArguments[0] = "OptimizerLauncherControl";
					break;
				case "WeGame":
					launchControlArguments[0] = "WeGameView";
					// A non-empty subModuleName routes the click to the second-level menu events
					// instead of the hero-card event.
					if (FeatureToggle.Instance.ShouldEnableGameStoreFeature())
					{
						subModuleName = "WeGameView";
					}

					// Strips any "?" parameter tokens off the array, so only the view token is
					// published while the parameters drive the navigation event.
					if (TryGetParameters(ref launchControlArguments, out navigationParameters))
					{
						viewName = "WeGameView";
					}
					break;
				case "Deals":
					launchControlArguments[0] = "DealsView";
					break;
				case "GameStore":
					launchControlArguments[0] = "GameStoreControl";
					break;
				case "MarketPlace":
					string marketPriceName = new MarketPlaceNavigationHelper().GetMarketPlaceNameFromButtonParameter(ModuleName);
					// The marketplace name is derived from ModuleName, not from the control
					// string, and is appended to the view token after the separator.
					launchControlArguments[0] = "MarketPlaceView" + CommonUIConsts.MarketplaceSeparator + marketPriceName;
					if (TryGetParameters(ref launchControlArguments, out navigationParameters))
					{
						viewName = "MarketPlaceView";
					}
					break;
				default:
					// handle lanch control parameters for external websites 
					if (ModuleName.StartsWith(CommonUIConsts.GeForceNowPromo))
					{
						try
						{
							GeForceNowDeviceToken geForceNowDeviceToken = new GeForceNowDeviceToken(_configAccess);
							launchControlArguments[0] = await geForceNowDeviceToken.GetPromoUrl();
							// Replaces the whole array so only the promo URL is published. If
							// fetching it throws, the original tokens are kept and still
							// published.
							launchControlArguments = new string[] { launchControlArguments[0] };
							CoreUtilitiesLogger.LogInfo("Navigating to external website for promo redemption: " + launchControlArguments[0]);

						}
						catch (Exception ex)
						{
							CoreUtilitiesLogger.LogInfo("Something went wrong while preparing url for promo : " + ex.Message);
						}

					}
					break;
			}

			// Exactly one of the two event paths runs per click that reaches this point.
			if (string.IsNullOrEmpty(subModuleName))
			{
				_eventAggregator.GetEvent<HeroCardClickedEvent>().Publish(new string[]
				{
					string.Join("_", launchControlArguments),
					"hero"
				});
			}
			else
			{
				_eventAggregator.GetEvent<SecondLevelFeatureNavigatedEvent>().Publish(subModuleName);
				_eventAggregator.GetEvent<ExpandTopLevelMenuEvent>().Publish(subModuleName);
			}

			if (!string.IsNullOrEmpty(viewName))
			{
				// Navigation happens only with both a view name and at least one parameter. A
				// marketplace click without a "?" token leaves viewName empty and relies on the
				// hero-card event alone.
				if (navigationParameters?.Count > 0)
				{
					_eventAggregator.GetEvent<InitializeModuleAndNavigateEvent>().Publish(new InitializeModuleAndNavigateEventData()
					{
						View = viewName,
						Region = CommonRegionConsts.FeatureRegion,
						NavigationParams = navigationParameters
					});
				}
			}
		}

		/// <summary>
		/// Virtual, like the two senders below, so a subclass can replace the analytics calls.
		/// </summary>
		internal virtual void SendClickAnalytics(string contentName)
		{
			switch (this.TilePosition)
			{
				case (int)LaunchModuleAnalytics.TilePosition.HeroCard:
					SendHeroCardClickedAnalytics(contentName);
					break;
				case (int)LaunchModuleAnalytics.TilePosition.DynamicCards:
					SendDynamicCardClickedAnalytics(contentName);
					break;
			}
		}

		internal virtual void SendHeroCardClickedAnalytics(string contentName)
		{
			LaunchModuleAnalytics.TrackHeroCardClicked(contentName, this.omenStore.IsLoggedIn);
		}

		internal virtual void SendDynamicCardClickedAnalytics(string contentName)
		{
			LaunchModuleAnalytics.TrackDynamicCardClicked(contentName, this.omenStore.IsLoggedIn);
		}

		/// <summary>
		/// Splits off the tokens from the first one starting with "?" to the end and turns them
		/// into navigation parameters. For {"WeGameView","?a=1","b"} the index is 1 and the length
		/// is 2, so the parameters become "?a=1_b" and the array is cut down to {"WeGameView"}.
		/// </summary>
		private bool TryGetParameters(ref string[] launchControlArguments, out NavigationParameters navigationParameters)
		{
			string parameters = string.Empty;
			navigationParameters = null;
			try
			{
				string parameterSpliter = "?";
				var launchControlArgumentsList = launchControlArguments.ToList();
				var index = launchControlArgumentsList.FindIndex(x => x.StartsWith(parameterSpliter));

				// The index must be above zero, so a "?" in the first token is never taken as
				// parameters, and FindIndex's -1 for no match also fails. The array is left
				// untouched in both cases.
				if (index > 0)
				{
					var length = launchControlArguments.Length - index;
					var nav = launchControlArgumentsList.ToList().GetRange(index, length);
					launchControlArgumentsList.RemoveRange(index, length);
					// Rejoining with "_" restores underscores inside parameter values, except
					// doubled ones, which the earlier split already collapsed.
					parameters = string.Join("_", nav);
					navigationParameters = new NavigationParameters(parameters);
					launchControlArguments = launchControlArgumentsList.ToArray();
					return true;
				}
			}
			catch (Exception ex)
			{
				CoreUtilitiesLogger.LogInfo("CardViewModal: ConvertToParameters(), parametersString:" + parameters + ", Message:" + ex.Message);
			}

			return false;

		}
	}
}

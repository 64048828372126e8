/*
 * Drives a WPF platform-linking page through Prism. It keeps a list of PlatformItem rows, a set of
 * Visibility properties that switch between the sign-in, fetching, list, no-network and browser
 * views, and commands bound from the view and from each row. Loading the view subscribes to the
 * login, payload, resync and network events and then asks for a login check. A completed login
 * publishes a fetch request, and the returned dictionary fills or updates the rows. Link and
 * unlink clicks record the chosen row in CurrentItem and show a confirmation dialog; on OK the
 * result is either simulated after a delay or handed off through start/finish events, and a
 * one-shot timer can mark a link as failed if no finish event cancels it first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.SharedSettings.Enums;
using IXVEVO.Omen.SharedSettings.Events;
using IXVEVO.Omen.SharedSettings.Models;
using IXVEVO.Omen.SharedSettings.Prism;
using IXVEVO.Omen.SharedSettings.Properties;
using IXVEVO.Omen.SharedSettings.Utilities;
using Prism.Events;
using Prism.Services.Dialogs;
using Prism.Commands;

namespace IXVEVO.Omen.SharedSettings.ViewModels
{
	public class PlatformLinkingViewModel : BindableBase
	{
		/// <summary>
		/// Delay in milliseconds (2000, so 2 seconds) before a simulated link or unlink result is
		/// applied in AlertCallbackHander.
		/// </summary>
		private const int DELAY_TIME = 2000;
		/// <summary>
		/// Format string whose single placeholder takes the country code from resources;
		/// ProfilePrivacyCommandClick opens the formatted result.
		/// </summary>
		private const string PROFILE_PRIVACY_URL_FORMAT = "https://help.steampowered.com/{0}/faqs/view/588C-C67D-0251-C276";

		/// <summary>
		/// Value assigned to Webview2LoginUrl to clear the embedded browser, both as the initial
		/// value and again in InitData.
		/// </summary>
		private const string EMPTY_BROWSER_URL = "about:blank";
		private Visibility _browserVisibility;

		/// <summary>
		/// Static, so the last URL passed to LaunchInternalBrowser is shared by every instance of
		/// this view model.
		/// </summary>
		private static string _firstUrl;
		public string FirstUrl
		{
			get
			{
				return _firstUrl;
			}
			set
			{
				_firstUrl = value;
			}
		}
		public Visibility BrowserVisibility
		{
			get
			{
				return _browserVisibility;
			}
			set
			{
				SetProperty<Visibility>(ref _browserVisibility, value, nameof(BrowserVisibility));
			}
		}

		/// <summary>
		/// One-shot timeout timer created by CheckUriAndSetWebviewTimeoutTimer and released by
		/// CancelwebViewTimeoutCallback; it is null when no timeout is pending.
		/// </summary>
		private Timer _curTimer;

		/// <summary>
		/// Row chosen by the last link or unlink click. The dialog callback, the finish handlers,
		/// the delayed tasks and the timeout all read this property when they run, so a newer click
		/// redirects any of them that has not yet run.
		/// </summary>
		public PlatformItem CurrentItem
		{
			get; set;
		}

		public readonly IEventAggregator _eventAggregator;
		public readonly IDialogService _dialogService;

		/// <summary>
		/// Rows are created the first time a platform key appears in InitPlatformData and are then
		/// updated in place; this class never removes rows.
		/// </summary>
		private ObservableCollection<PlatformItem> _platforms = new ObservableCollection<PlatformItem>();
		public ObservableCollection<PlatformItem> Platforms
		{
			get
			{
				return _platforms;
			}
			set
			{
				SetProperty<ObservableCollection<PlatformItem>>(ref _platforms, value, nameof(Platforms));
			}
		}

		/// <summary>
		/// webview2 login url
		/// </summary>
		private string _webview2LoginUrl = EMPTY_BROWSER_URL;

		public string Webview2LoginUrl
		{
			get
			{
				return _webview2LoginUrl;
			}

			set
			{
				SetProperty<string>(ref _webview2LoginUrl, value, nameof(Webview2LoginUrl));
			}
		}

		/// <summary>
		/// Set to the construction time and not changed by this class.
		/// </summary>
		private DateTime _time = DateTime.Now;

		public DateTime Time
		{
			get
			{
				return _time;
			}

			set
			{
				SetProperty<DateTime>(ref _time, value, nameof(Time));
			}
		}

		/// <summary>
		/// webview2 loading&exception spinner visablity
		/// </summary>
		private Visibility _webviewLoadingSpinnerVisablity;

		public Visibility WebviewLoadingSpinnerVisablity
		{
			get
			{
				return _webviewLoadingSpinnerVisablity;
			}
			set
			{
				SetProperty(ref _webviewLoadingSpinnerVisablity, value, nameof(WebviewLoadingSpinnerVisablity));
			}
		}

		/// <summary>
		/// This field, _platformPageVisibility, _browserNavigationVisibility and
		/// _webviewLoadingSpinnerVisablity start as Visible, the default value of the Visibility
		/// enum; the other panels are explicitly initialised to Collapsed.
		/// </summary>
		private Visibility _signVisibility;

		public Visibility SignVisibility
		{
			get
			{
				return _signVisibility;
			}
			set
			{
				SetProperty(ref _signVisibility, value, nameof(SignVisibility));
			}
		}

		private Visibility _fetchingVisibility = Visibility.Collapsed;

		public Visibility FetchingVisibility
		{
			get
			{
				return _fetchingVisibility;
			}
			set
			{
				SetProperty(ref _fetchingVisibility, value, nameof(FetchingVisibility));
			}
		}

		private Visibility _platformlistVisibility = Visibility.Collapsed;

		public Visibility PlatformlistVisibility
		{
			get
			{
				return _platformlistVisibility;
			}
			set
			{
				SetProperty(ref _platformlistVisibility, value, nameof(PlatformlistVisibility));
			}
		}

		private Visibility _noNetworkVisibility = Visibility.Collapsed;

		public Visibility NoNetworkVisibility
		{
			get
			{
				return _noNetworkVisibility;
			}
			set
			{
				SetProperty(ref _noNetworkVisibility, value, nameof(NoNetworkVisibility));
			}
		}

		private Visibility _platformPageVisibility;

		public Visibility PlatformPageVisibility
		{
			get
			{
				return _platformPageVisibility;
			}
			set
			{
				SetProperty(ref _platformPageVisibility, value, nameof(PlatformPageVisibility));
			}
		}

		private Visibility _profilePrivacyVisibility = Visibility.Collapsed;

		public Visibility ProfilePrivacyVisibility
		{
			get
			{
				return _profilePrivacyVisibility;
			}
			set
			{
				SetProperty(ref _profilePrivacyVisibility, value, nameof(ProfilePrivacyVisibility));
			}
		}

		private Visibility _browserNavigationVisibility;

		public Visibility BrowserNavigationVisibility
		{
			get
			{
				return _browserNavigationVisibility;
			}
			set
			{
				SetProperty(ref _browserNavigationVisibility, value, nameof(BrowserNavigationVisibility));
			}
		}


		/// <summary>
		/// LinkCommand, RefreshCommand and ProfilePrivacyCommand are also handed to every row in
		/// InitPlatformData. The string parameter of the first two is matched against row titles,
		/// ignoring case.
		/// </summary>
		public DelegateCommand LoadedCommand { get; private set; }
		public DelegateCommand UnLoadedCommand { get; private set; }
		public DelegateCommand<string> LinkCommand { get; private set; }
		public DelegateCommand<string> RefreshCommand { get; private set; }
		public DelegateCommand SignInCommand { get; private set; }

		public DelegateCommand ProfilePrivacyCommand { get; private set; }


		/// <summary>
		/// Only wires the commands and collapses the browser. Event subscriptions wait for
		/// LoadedCommand, so they exist only while the view is loaded.
		/// </summary>
		public PlatformLinkingViewModel(IEventAggregator eventAggregator,
			IDialogService dialogService)
		{
			Utilities.Log.Info("PlatformLinkingViewModel Started");
			_eventAggregator = eventAggregator;
			_dialogService = dialogService;
			LoadedCommand = new DelegateCommand(LoadedCommandExecute);
			UnLoadedCommand = new DelegateCommand(UnLoadedCommandExecute);
			LinkCommand = new DelegateCommand<string>(LinkCommandClick);
			RefreshCommand = new DelegateCommand<string>(RefreshCommandClick);
			SignInCommand = new DelegateCommand(SignInCommandCLick);
			ProfilePrivacyCommand = new DelegateCommand(ProfilePrivacyCommandClick);
			BrowserVisibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Subscribes first and publishes CheckLoginEvent last, so a reply published in response
		/// can reach the handlers. All four handlers are delivered on the UI thread because they
		/// set bound properties.
		/// </summary>
		private void LoadedCommandExecute()
		{
			_eventAggregator.GetEvent<UnifiedLoginCompletedEvent>().Subscribe(InitData, ThreadOption.UIThread);
			_eventAggregator.GetEvent<FetchPlatformPayloadEvent>().Subscribe(InitPlatformData, ThreadOption.UIThread);
			_eventAggregator.GetEvent<PlatformLinkingResyncCompleteEvent>().Subscribe(ResyncComplete, ThreadOption.UIThread);
			_eventAggregator.GetEvent<NetworkStatusChangedEvent>().Subscribe(NetworkStatusChanged, ThreadOption.UIThread);

			_eventAggregator.GetEvent<CheckLoginEvent>().Publish();
		}

		/// <summary>
		/// Announces the unload before removing the four subscriptions made in
		/// LoadedCommandExecute. The finish-process and browser-login subscriptions made in
		/// AlertCallbackHander are not touched here.
		/// </summary>
		private void UnLoadedCommandExecute()
		{
			_eventAggregator.GetEvent<PlatformLinkingUnloadedEvent>().Publish();
			_eventAggregator.GetEvent<UnifiedLoginCompletedEvent>().Unsubscribe(InitData);
			_eventAggregator.GetEvent<FetchPlatformPayloadEvent>().Unsubscribe(InitPlatformData);
			_eventAggregator.GetEvent<PlatformLinkingResyncCompleteEvent>().Unsubscribe(ResyncComplete);
			_eventAggregator.GetEvent<NetworkStatusChangedEvent>().Unsubscribe(NetworkStatusChanged);


		}

		private void SignInCommandCLick()
		{
			_eventAggregator.GetEvent<SignInEvent>().Publish();
		}

		private void ProfilePrivacyCommandClick()
		{
			// The country code comes from resources, so the help page opened below follows the
			// resource culture.
			string profilePrivacyCountrycode = Resources.Profile_Privacy_CountryCode_Steam;
			// UseShellExecute hands the URL to the system's default handler rather than to the
			// embedded webview.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(string.Format(PROFILE_PRIVACY_URL_FORMAT, profilePrivacyCountrycode)) { UseShellExecute = true });
		}

		/// <summary>
		/// Link click evnet handler in platform list
		/// </summary>
		/// <param name="obj"></param>
		private void LinkCommandClick(string obj)
		{
			Utilities.Log.Info("PlatformLinkingViewModel Link command clicked");
			// Walks every row and recomputes the message from each row's own status. The dialog
			// opens only for the row whose title matches obj ignoring case, so only that row's
			// message is ever shown.
			foreach (var item in Platforms)
			{
				var caption = Resources.MessageBox_Title;
				var message = "";
				// Not-linked statuses get a link prompt and linked-like statuses get an unlink
				// prompt. A matched row in any other status, such as Updating or LinkRefreshing,
				// leaves message empty, and the dialog still opens.
				if (item.Status.Equals(LinkStatus.Unlink) || item.Status.Equals(LinkStatus.LinkError))
				{
					// Lowercasing does not change the outcome, since every comparison below
					// ignores case.
					obj = obj.ToLower();
					if (string.Compare(obj, "STEAM", StringComparison.OrdinalIgnoreCase) == 0)
					{
						message = Resources.Text_Link_Alert_Steam;
					}
					else if (string.Compare(obj, "EPIC", StringComparison.OrdinalIgnoreCase) == 0)
					{
						message = Resources.Text_Link_Alert_Epic;
					}
					else
					{
						message = Resources.Text_Link_Alert;
					}
				}
				else if (item.Status.Equals(LinkStatus.Linked) || item.Status.Equals(LinkStatus.LinkRefreshError) || item.Status.Equals(LinkStatus.UnlinkError))
				{
					if (string.Compare(obj, "STEAM", StringComparison.OrdinalIgnoreCase) == 0)
					{
						message = Resources.Text_Unlink_Alert_Steam;
					}
					else if (string.Compare(obj, "EPIC", StringComparison.OrdinalIgnoreCase) == 0)
					{
						message = Resources.Text_Unlink_Alert_Epic;
					}
					else
					{
						message = Resources.Text_Unlink_Alert;
					}
				}

				// Display alert confirm
				if (string.Compare(obj, item.Title, StringComparison.OrdinalIgnoreCase) == 0)
				{
					// CurrentItem must be set before ShowDialog because AlertCallbackHander reads
					// it rather than the obj argument.
					CurrentItem = item;
					DialogParameters parameters = new DialogParameters
					{
						{ "Caption", caption},
						{"Message", message }
					};
					_dialogService.ShowDialog("MessageBox", parameters, AlertCallbackHander);
				}
			}
		}

		/// <summary>
		/// Lauch internal browser
		/// </summary>
		/// <param name="https"></param>
		private void LaunchInternalBrowser(string https)
		{
			// Receives the login URL through CommonUILibWebView2LoginEvent after a link process
			// starts. It shows the spinner, points the webview at the URL, and swaps the platform
			// page for the profile-privacy view.
			WebviewLoadingSpinnerVisablity = Visibility.Visible;
			FirstUrl = https;
			// FirstUrl was just set to https, so this assigns Webview2LoginUrl only when the URL
			// is empty or differs from the current one.
			if (string.IsNullOrEmpty(FirstUrl) || !FirstUrl.Equals(Webview2LoginUrl))
			{
				Webview2LoginUrl = https;
			}
			PlatformPageVisibility = Visibility.Collapsed;
			ProfilePrivacyVisibility = Visibility.Visible;
		}

		/// <summary>
		/// Refresh click event handler in platform list
		/// </summary>
		/// <param name="obj"></param>
		private void RefreshCommandClick(string obj)
		{
			Utilities.Log.Info("PlatformLinkingViewModel refresh command clicked");
			foreach (var item in Platforms)
			{
				// Each matching row goes to LinkRefreshing, which shows only the refreshing
				// indicator, and its title is published. The outcome arrives later through
				// ResyncComplete.
				if (string.Compare(obj, item.Title, StringComparison.OrdinalIgnoreCase) == 0)
				{
					item.Status = LinkStatus.LinkRefreshing;
					PlatformIconButtonVisibility(item);
					_eventAggregator.GetEvent<PlatformLinkingResyncEvent>().Publish(item.Title);
				}
			}
		}

		/// <summary>
		/// unlink Callback function
		/// </summary>
		/// <param name="success"></param>
		private void FinishUnlinkPlatformProcessHandler(bool success)
		{
			Utilities.Log.Info("PlatformLinkingViewModel FinishUnlinkPlatformProcessHandler");
			// Unsubscribing itself makes the handler fire once; AlertCallbackHander subscribes it
			// again before the next unlink.
			_eventAggregator.GetEvent<FinishUnlinkPlatformProcessEvent>().Unsubscribe(FinishUnlinkPlatformProcessHandler);
			// The row is found by CurrentItem's title at the moment the event arrives. If no row
			// matches, only the Platforms change notification is raised.
			var item = Platforms.FirstOrDefault(x => x.Title.Equals(CurrentItem.Title, StringComparison.OrdinalIgnoreCase));
			if (item != null)
			{
				item.Status = success ? LinkStatus.Unlink : LinkStatus.UnlinkError;
				PlatformIconButtonVisibility(item);
			}
			RaisePropertyChanged("Platforms");
		}

		/// <summary>
		/// Link Callback function
		/// </summary>
		/// <param name="success"></param>
		private void FinishLinkPlatformProcessHandler(bool success)
		{
			Utilities.Log.Info($"PlatformLinkingViewModel FinishLinkPlatformProcessHandler {success}");
			// The timeout is stopped first so a pending timer does not later overwrite this result
			// with LinkError and show a failure dialog.
			CancelwebViewTimeoutCallback();
			// Unsubscribes itself for the same reason as the unlink handler; each confirmed link
			// subscribes it again.
			_eventAggregator.GetEvent<FinishLinkPlatformProcessEvent>().Unsubscribe(FinishLinkPlatformProcessHandler);
			var item = Platforms.FirstOrDefault(x => x.Title.Equals(CurrentItem.Title, StringComparison.OrdinalIgnoreCase));
			if (item != null)
			{
				item.Status = success ? LinkStatus.Linked : LinkStatus.LinkError;
				// On failure the sync text and date are cleared, so the row shows no stale values.
				item.SyncStatus = success ? Resources.Platform_Linking_Linked_Text : "";
				item.LastSyncedDate = success ? DateTime.Now.ToString(Resources.Platform_Linking_LastSyncedDate_Format) : "";
				PlatformIconButtonVisibility(item);
			}
			// Returns from the browser view to the platform page whether or not the link
			// succeeded.
			BrowserVisibility = Visibility.Collapsed;
			ProfilePrivacyVisibility = Visibility.Collapsed;
			PlatformPageVisibility = Visibility.Visible;
			RaisePropertyChanged("Platforms");
		}

		/// <summary>
		/// Init platform list data
		/// </summary>
		private void InitData()
		{
			Utilities.Log.Info("PlatformLinkingViewModel InitData");
			// Puts the page into its fetching state and blanks the browser before requesting the
			// platform list. The list becomes visible again only when InitPlatformData runs.
			SignVisibility = Visibility.Collapsed;
			PlatformPageVisibility = Visibility.Visible;
			ProfilePrivacyVisibility = Visibility.Collapsed;
			FetchingVisibility = Visibility.Visible;
			PlatformlistVisibility = Visibility.Collapsed;
			Webview2LoginUrl = EMPTY_BROWSER_URL;
			_eventAggregator.GetEvent<FetchPlatformEvent>().Publish();
		}

		/// <summary>
		/// init link data
		/// </summary>
		/// <param name="data"></param>
		private void InitPlatformData(Dictionary<string, string> data)
		{
			// For example, key "abc" with a value for which PlatformSyncData.TryParse returns null
			// matches or creates a row titled "ABC" with status Unlink and an empty description,
			// date and sync text. A parsed entry supplies the username, status, last-sync date and
			// a sync text chosen by FirstSync.
			foreach (var key in data.Keys)
			{
				// Matching ignores case because titles are stored upper-cased below, while keys
				// may arrive in any case.
				var platform = Platforms.Where(x => x.Title.Equals(key, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
				PlatformSyncData syncData = null;
				// TryGetValue succeeds for every key taken from data.Keys, so syncData stays null
				// only when TryParse returns null.
				if (data.TryGetValue(key, out var jsonString))
				{
					syncData = PlatformSyncData.TryParse(jsonString);
				}

				if (platform == null)
				{
					// New rows receive this view model's commands, so their buttons route back to
					// the handlers here.
					platform = new PlatformItem
					{
						LinkCommand = LinkCommand,
						RefreshCommand = RefreshCommand,
						ProfilePrivacyCommand = ProfilePrivacyCommand
					};
					Platforms.Add(platform);
				}
				platform.Title = key.ToUpper();
				// A blank or whitespace-only username becomes an empty description.
				platform.Description = syncData == null ? "" : string.IsNullOrWhiteSpace(syncData.Username) ? "" : syncData.Username;
				platform.Status = syncData == null ? LinkStatus.Unlink : syncData.Status;
				platform.LastSyncedDate = syncData == null ? "" : syncData.LastSyncedDate.ToString(Resources.Platform_Linking_LastSyncedDate_Format);
				platform.SyncStatus = syncData == null ? "" : syncData.FirstSync ? Resources.Platform_Linking_Linked_Text : Resources.Platform_Linking_Last_Synced_Text;
				PlatformIconButtonVisibility(platform);
			}
			// Runs even for an empty dictionary, so the list view is then shown with whatever rows
			// already exist.
			SignVisibility = Visibility.Collapsed;
			FetchingVisibility = Visibility.Collapsed;
			PlatformlistVisibility = Visibility.Visible;
		}

		/// <summary>
		/// Resync Callback function
		/// </summary>
		/// <param name="payload"></param>
		private void ResyncComplete(PlatformSuccessEventPayload payload)
		{
			Utilities.Log.Info("PlatformLinkingViewModel ResyncComplete");
			foreach (var item in Platforms)
			{
				// The platform name is matched ignoring case. The loop breaks at the first match,
				// so each payload updates at most one row and publishes at most one GA event.
				if (string.Compare(payload.Platform, item.Title, true) == 0)
				{
					// Send GA for resync
					_eventAggregator.GetEvent<PlatformLinkingResyncCompleteGAEvent>().Publish(payload);

					// A failed resync keeps the previous last-sync date and text and only switches
					// the row to its error indicator.
					if (payload.IsSuccesful)
					{
						item.LastSyncedDate = DateTime.Now.ToString(Resources.Platform_Linking_LastSyncedDate_Format);
						item.Status = LinkStatus.Linked;
						item.SyncStatus = Resources.Platform_Linking_Last_Synced_Text;
					}
					else
					{
						item.Status = LinkStatus.LinkRefreshError;
					}
					PlatformIconButtonVisibility(item);
					break;
				}
			}
		}

		/// <summary>
		/// Notify when network status change
		/// </summary>
		/// <param name="isInternetAvailable"></param>
		private void NetworkStatusChanged(bool isInternetAvailable)
		{
			// Coming back online shows the sign-in panel rather than the list; the list returns
			// only after InitData and InitPlatformData run again.
			if (isInternetAvailable)
			{
				NoNetworkVisibility = Visibility.Collapsed;
				SignVisibility = Visibility.Visible;
				FetchingVisibility = Visibility.Collapsed;
				PlatformlistVisibility = Visibility.Collapsed;
			}
			else
			{
				// Offline also hides the browser and its navigation. The platform page and privacy
				// visibilities are left as they were.
				NoNetworkVisibility = Visibility.Visible;
				SignVisibility = Visibility.Collapsed;
				FetchingVisibility = Visibility.Collapsed;
				PlatformlistVisibility = Visibility.Collapsed;
				BrowserVisibility = Visibility.Collapsed;
				BrowserNavigationVisibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Alert callback event for link/unlink confirmation question
		/// </summary>
		/// <param name="dialogResult"></param>
		private void AlertCallbackHander(IDialogResult dialogResult = null)
		{
			// A null result, or any button other than OK, leaves every row unchanged.
			if (dialogResult != null)
			{
				if (dialogResult.Result == ButtonResult.OK)
				{
					// All indicators of the row are hidden first. The branches below set Updating,
					// which shows only the loading indicator; if the row's status matches none of
					// them, the indicators stay hidden.
					PlatformIconButtonVisibility(CurrentItem, true);
					// Links
					if (string.Compare(CurrentItem.Title, "ORIGIN", StringComparison.OrdinalIgnoreCase) == 0)
					{
						// ORIGIN link directly goes to error status
						CurrentItem.Status = LinkStatus.Updating;
						PlatformIconButtonVisibility(CurrentItem);
						// This title ends in LinkError after 2000 ms whatever its status was. The
						// task reads CurrentItem when the delay ends, not when it starts.
						Task.Run(async () =>
						{
							await Task.Delay(DELAY_TIME);
							CurrentItem.Status = LinkStatus.LinkError;
							PlatformIconButtonVisibility(CurrentItem);
						});
					}
					else if (CurrentItem.Status.Equals(LinkStatus.Unlink) || CurrentItem.Status.Equals(LinkStatus.LinkError))
					{
						// Link path for rows that are unlinked or whose last link failed.
						CurrentItem.Status = LinkStatus.Updating;
						PlatformIconButtonVisibility(CurrentItem);
						if (string.Compare(CurrentItem.Title, "UBISOFT CONNECT", StringComparison.OrdinalIgnoreCase) == 0)
						{
							// For this title the link is simulated: after 2000 ms the row becomes
							// Linked with the current time as its last-sync date.
							Task.Run(async () =>
							{
								await Task.Delay(DELAY_TIME);
								CurrentItem.Status = LinkStatus.Linked;
								CurrentItem.SyncStatus = Resources.Platform_Linking_Linked_Text;
								CurrentItem.LastSyncedDate = DateTime.Now.ToString(Resources.Platform_Linking_LastSyncedDate_Format);
								PlatformIconButtonVisibility(CurrentItem);
							});
						}
						else if (string.Compare(CurrentItem.Title, "EPIC", StringComparison.OrdinalIgnoreCase) == 0)
						{
							// For this title the link is simulated to fail after 2000 ms.
							Task.Run(async () =>
							{
								await Task.Delay(DELAY_TIME);
								CurrentItem.Status = LinkStatus.LinkError;
								PlatformIconButtonVisibility(CurrentItem);
							});
						}
						else
						{
							// For other platform - start link process in CommonUILib
							_eventAggregator.GetEvent<FinishLinkPlatformProcessEvent>().Unsubscribe(FinishLinkPlatformProcessHandler);
							// Unsubscribing before subscribing keeps a single subscription per
							// handler even if the user confirms several links in a row.
							_eventAggregator.GetEvent<FinishLinkPlatformProcessEvent>().Subscribe(FinishLinkPlatformProcessHandler);
							_eventAggregator.GetEvent<CommonUILibWebView2LoginEvent>().Unsubscribe(LaunchInternalBrowser);
							_eventAggregator.GetEvent<CommonUILibWebView2LoginEvent>().Subscribe(LaunchInternalBrowser);
							// Publishing last, after both subscriptions, lets the browser-login
							// and finish events raised by the link process reach this view model.
							_eventAggregator.GetEvent<StartLinkPlatformProcessEvent>().Publish(CurrentItem.Title);
						}
					}
					// Unlinks
					else if (CurrentItem.Status.Equals(LinkStatus.Linked) || CurrentItem.Status.Equals(LinkStatus.LinkRefreshError) || CurrentItem.Status.Equals(LinkStatus.UnlinkError))
					{
						// Unlink path for rows that are linked or whose refresh or unlink failed.
						CurrentItem.Status = LinkStatus.Updating;
						PlatformIconButtonVisibility(CurrentItem);
						if (string.Compare(CurrentItem.Title, "UBISOFT CONNECT", StringComparison.OrdinalIgnoreCase) == 0)
						{
							// For this title the unlink is simulated to fail after 2000 ms.
							Task.Run(async () =>
							{
								await Task.Delay(DELAY_TIME);
								CurrentItem.Status = LinkStatus.UnlinkError;
								PlatformIconButtonVisibility(CurrentItem);
							});
						}
						else
						{
							// For other platform - start unlink process in CommonUILib
							_eventAggregator.GetEvent<FinishUnlinkPlatformProcessEvent>().Unsubscribe(FinishUnlinkPlatformProcessHandler);
							// Same single-subscription pattern as the link path, after which the
							// unlink process is started by title.
							_eventAggregator.GetEvent<FinishUnlinkPlatformProcessEvent>().Subscribe(FinishUnlinkPlatformProcessHandler);
							_eventAggregator.GetEvent<StartUnlinkPlatformProcessEvent>().Publish(CurrentItem.Title);
						}
					}
				}
			}
		}

		/// <summary>
		/// Status visability for platform
		/// </summary>
		/// <param name="platform"></param>
		/// <param name="collapsedAll"></param>
		private void PlatformIconButtonVisibility(PlatformItem platform, bool collapsedAll = false)
		{
			// collapsedAll hides all five indicators regardless of status.
			if (collapsedAll)
			{
				platform.RefreshVisibility = Visibility.Collapsed;
				platform.LinkRefreshingVisibility = Visibility.Collapsed;
				platform.LoadingVisibility = Visibility.Collapsed;
				platform.LinkErrorVisibility = Visibility.Collapsed;
				platform.UnlinkErrorVisibility = Visibility.Collapsed;
				return;
			}

			// Each status shows at most one indicator: Linked shows refresh, Updating shows
			// loading, LinkRefreshing the refreshing indicator, LinkRefreshError the link-error
			// indicator and UnlinkError the unlink-error indicator. Unlink and LinkError show
			// none, and Unlinked leaves the current values untouched.
			switch (platform.Status)
			{
				case LinkStatus.Unlink:
					platform.RefreshVisibility = Visibility.Collapsed;
					platform.LinkRefreshingVisibility = Visibility.Collapsed;
					platform.LoadingVisibility = Visibility.Collapsed;
					platform.LinkErrorVisibility = Visibility.Collapsed;
					platform.UnlinkErrorVisibility = Visibility.Collapsed;
					break;
				case LinkStatus.UnlinkError:
					platform.RefreshVisibility = Visibility.Collapsed;
					platform.LinkRefreshingVisibility = Visibility.Collapsed;
					platform.LoadingVisibility = Visibility.Collapsed;
					platform.LinkErrorVisibility = Visibility.Collapsed;
					platform.UnlinkErrorVisibility = Visibility.Visible;
					break;
				case LinkStatus.Updating:
					platform.RefreshVisibility = Visibility.Collapsed;
					platform.LinkRefreshingVisibility = Visibility.Collapsed;
					platform.LoadingVisibility = Visibility.Visible;
					platform.LinkErrorVisibility = Visibility.Collapsed;
					platform.UnlinkErrorVisibility = Visibility.Collapsed;
					break;
				case LinkStatus.LinkRefreshing:
					platform.RefreshVisibility = Visibility.Collapsed;
					platform.LinkRefreshingVisibility = Visibility.Visible;
					platform.LoadingVisibility = Visibility.Collapsed;
					platform.LinkErrorVisibility = Visibility.Collapsed;
					platform.UnlinkErrorVisibility = Visibility.Collapsed;
					break;
				case LinkStatus.LinkError:
					platform.RefreshVisibility = Visibility.Collapsed;
					platform.LinkRefreshingVisibility = Visibility.Collapsed;
					platform.LoadingVisibility = Visibility.Collapsed;
					platform.LinkErrorVisibility = Visibility.Collapsed;
					platform.UnlinkErrorVisibility = Visibility.Collapsed;
					break;
				case LinkStatus.LinkRefreshError:
					platform.RefreshVisibility = Visibility.Collapsed;
					platform.LinkRefreshingVisibility = Visibility.Collapsed;
					platform.LoadingVisibility = Visibility.Collapsed;
					platform.LinkErrorVisibility = Visibility.Visible;
					platform.UnlinkErrorVisibility = Visibility.Collapsed;
					break;
				case LinkStatus.Linked:
					platform.RefreshVisibility = Visibility.Visible;
					platform.LinkRefreshingVisibility = Visibility.Collapsed;
					platform.LoadingVisibility = Visibility.Collapsed;
					platform.LinkErrorVisibility = Visibility.Collapsed;
					platform.UnlinkErrorVisibility = Visibility.Collapsed;
					break;
				case LinkStatus.Unlinked:
					break;
			}
		}

		///<Summary>
		///webview2 site load error or not based on url
		///</Summary>
		public void CheckUriAndSetWebviewTimeoutTimer(string uri)
		{
			// Only a URI containing the callback URL constant starts a timeout; any other URI
			// leaves a pending timer as it is.
			if (uri.Contains(Constants.SteamCallBackURL))
			{
				// A due time of 80000 ms (80 seconds) with period 0 makes the timer fire once. The
				// callback runs on a thread-pool thread, so its work is marshalled to the UI
				// dispatcher.
				_curTimer = new Timer(
							timerRef =>
								{
									Application.Current.Dispatcher.Invoke(() =>
									{
										BrowserVisibility = Visibility.Collapsed;
										ProfilePrivacyVisibility = Visibility.Collapsed;
										PlatformPageVisibility = Visibility.Visible;
										// Marks CurrentItem's row as LinkError and clears its sync
										// text and date, matching the failure branch of
										// FinishLinkPlatformProcessHandler. It then shows a
										// failure message with the cancel button hidden.
										var item = Platforms.FirstOrDefault(x => x.Title.Equals(CurrentItem.Title, StringComparison.OrdinalIgnoreCase));
										if (item != null)
										{
											item.Status = LinkStatus.LinkError;
											item.SyncStatus = "";
											item.LastSyncedDate = "";
											PlatformIconButtonVisibility(item);
										}
										RaisePropertyChanged("Platforms");
										DialogParameters parameters = new DialogParameters
										{
											{ "Caption", Resources.Text_Link_Failed},
											{"Message", Resources.DefaultErrorDesc },
											{ Constants.MessageBoxHideCancelKeyName, "true"}
										};
										_dialogService.ShowDialog("MessageBox", parameters, null);
										// Releases the timer once it has fired, so _curTimer
										// returns to null.
										CancelwebViewTimeoutCallback();
									}
									);
								}, null, 80000, 0);
			}
		}

		public void CancelwebViewTimeoutCallback()
		{
			// Change with Infinite stops any pending firing before Dispose. Setting the field to
			// null makes a repeated call do nothing.
			if (_curTimer != null)
			{
				_curTimer.Change(Timeout.Infinite, Timeout.Infinite);
				_curTimer.Dispose();
				_curTimer = null;
			}
		}


	}
}

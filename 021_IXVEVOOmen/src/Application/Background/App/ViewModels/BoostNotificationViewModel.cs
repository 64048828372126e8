/*
 * Drives the prompt that offers to boost a game the background service has detected. The
 * constructor subscribes OnBoostNotificationEvent to the background boost event. For each event it
 * builds a MyGame, skips games refused this session or all games when don't-ask-again is set, and
 * otherwise watches the game's processes, fills the texts and shows the prompt through two
 * visibility events. Yes boosts this game, Boost All turns on the global setting and then boosts,
 * and No records a refusal. A timer event is routed to No, and the game exiting closes the prompt.
 */
using System;
using System.Collections.Generic; // List
using System.Diagnostics; // Process
using System.Linq;
using System.Windows;
using System.Windows.Input; // ICommand
using Prism.Commands; // DelegateCommand
using Prism.Events; // IEventAggregator
using Prism.Mvvm; // BindableBase
using IXVEVO.Omen.Application.Background;
using IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents;
using Microsoft.Win32; // RegistryHive
using IXVEVO.Omen.Core.Mqtt.Background;
using IXVEVO.Omen.Core.Mqtt.Background.Models; // ChangeBgVisibilityEventArgs
using IXVEVO.Omen.Core.Mqtt.Background.Enums; // BgVisibilityChangedControls
using Prism.Events; // IEventAggregator
using IXVEVO.Omen.Core.Utilities.RegistryProvider; // IRegistryService
using IXVEVO.Omen.Features.Services.Games.Background;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Interfaces;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;  // LocalGameCollector, GameListService
using IXVEVO.Omen.Features.Services.Games.Common.Api; // GamesApi
using IXVEVO.Omen.Features.Services.Games.Common.Repository; // GamesLiteRepository
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions; // GetBooleanValue, TruncateWithEllipsis
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Common.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.Common.Utilities; // OMENEventSource
using BackgroundBoostNotificationEvent = IXVEVO.Omen.Features.Services.Games.Common.Events.BackgroundBoostNotificationEvent;
using BoostNotificationTimerElapsedEvent = IXVEVO.Omen.Application.Background.App.Events.BoostNotificationTimerElapsedEvent;
using ChangeBoostNotificationBgVisibilityEvent = IXVEVO.Omen.Application.Background.App.Events.ChangeBoostNotificationBgVisibilityEvent;
using IXVEVO.Omen.Core.Mqtt.Background.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
namespace IXVEVO.Omen.Application.Background.App.ViewModels
{
	public class BoostNotificationViewModel : BindableBase
	{
		/// <summary>
		/// This list is static, so refusals are shared by all instances and last only while the
		/// process runs. Contains checks membership with MyGame's own equality.
		/// </summary>
		public static List<MyGame> GameBoostNotificationOptOutList { get; internal set; } = new List<MyGame>();
		GameListManager GameListManager { get; }
		IEventAggregator EventAggregator { get; }
		IMyGameFactory MyGameFactory { get; }
		IBoostService BoostService { get; }
		IRegistryService RegistryService { get; }
		IFeatureToggle FeatureToggle { get; }

		public ICommand NoCommand { get; }
		public ICommand YesCommand { get; }
		public ICommand BoostAllGamesCommand { get; }

		public MyGame MyNotifiedGame { get;  internal set; }
		public string NotificationHeaderText
		{
			get => _notificationHeaderText;
			set => SetProperty(ref _notificationHeaderText, value);
		}
		private string _notificationHeaderText;

		private string _gameName = string.Empty;
		public string GameName
		{
			get => _gameName;
			set => SetProperty(ref _gameName, value);
		}
		private string _fullNotificationText = string.Empty;
		public string FullNotificationText
		{
			get => _fullNotificationText;
			set => SetProperty(ref _fullNotificationText, value);
		}
		private bool _isDontAskAgainChecked;
		/// <summary>
		/// Each get or set reads or writes the current user's settings key. The backing field only
		/// caches the last value read or written, and SendAnalyticsAndClose reports that cached
		/// value.
		/// </summary>
		public bool IsDontAskAgainChecked
		{
			get
			{
				using (var registryKey =
					   RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser))
				{
					// A missing registry value reads as false.
					_isDontAskAgainChecked = registryKey.GetBooleanValue(GameLauncherStatics.DontAskAgainBoost, false);
					return _isDontAskAgainChecked;
				}
			}
			set
			{
				using (var registryKey =
					   RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey,
						   RegistryHive.CurrentUser, true))
				{
					// The value is saved to the registry before SetProperty raises the change
					// notification.
					registryKey.SetBooleanValue(GameLauncherStatics.DontAskAgainBoost, value);
					SetProperty(ref _isDontAskAgainChecked, value);
				}
			}
		}

		/// <summary>
		/// This setting is stored through the boost service, not in this view model.
		/// </summary>
		internal bool IsBoostAllEnabled
		{
			get => BoostService.GetOrCreateBoostAllRegistryKeyValue();
			set => BoostService.SetBoostAllRegistryKeyValue(value);
		}

		private Visibility _notificationVisibility;
		public Visibility NotificationVisibility
		{
			get => _notificationVisibility;
			private set => SetProperty(ref _notificationVisibility, value);
		}

		private ChangeBgVisibilityEvent ChangeBackgroundVisibilityEvent => EventAggregator.GetEvent<ChangeBgVisibilityEvent>();

		private ChangeBoostNotificationBgVisibilityEvent ChangeBoosterNotificationVisibilityEvent => EventAggregator.GetEvent<ChangeBoostNotificationBgVisibilityEvent>();

		public BoostNotificationViewModel(IRegistryService registryService, IEventAggregator eventAggregator, IFeatureToggle featureToggle, IMyGameFactory myGameFactory, IBoostService boostService)
		{
			EventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
			MyGameFactory = myGameFactory;
			FeatureToggle = featureToggle;
			RegistryService = registryService;
			BoostService = boostService;
			// This is built here from concrete types rather than injected, and only
			// BoostGameAndClose uses it.
			GameListManager = new GameListManager(new LocalGameCollector(new OmenCommandCenterSettingsProvider(new WindowsRegistryService()), new OCCCommonStore()),
				new GameListService(new GamesLiteRepository(GamesLiteRepository.DefaultDatabaseName), new GamesApi()), featureToggle, new AppsIndexer(new GameIndexerCollection()));
			// This subscription is the only path that fills and shows the prompt.
			EventAggregator.GetEvent<BackgroundBoostNotificationEvent>().Subscribe(OnBoostNotificationEvent);
			NotificationHeaderText = Resources.OGHBooster;

			NoCommand = new DelegateCommand(NoCommandExecute);
			YesCommand = new DelegateCommand(YesCommandExecute);
			BoostAllGamesCommand = new DelegateCommand(BoostAllGamesCommandExecute);
		}

		/// <summary>
		/// Holds the process name from the last shown notification. It is used to watch for the
		/// game's exit and to target the boost.
		/// </summary>
		string _processName;
		/// <summary>
		/// Game names longer than 60 characters are shortened with an ellipsis before they are
		/// shown.
		/// </summary>
		const int GAME_NAME_TRUNCATE_LENGTH = 60;

		/// <summary>
		/// Every running process with that name is hooked, so the prompt closes when any of them
		/// exits. If the lookup fails, the error is logged and the prompt stays open until
		/// answered.
		/// </summary>
		void TrackGameClosed(string processName)
		{
			try
			{
				var processes = Process.GetProcessesByName(processName);
				foreach (var process in processes)
				{
					// Exited is not raised unless this is set.
					process.EnableRaisingEvents = true;
					process.Exited += HandleGameClosed;
				}
			}
			catch (Exception ex)
			{
				OMENEventSource.Log.Error($"TrackGameClosed: Exception: {ex.Message}");
			}
		}

		internal void HandleGameClosed(object sender, EventArgs e)
		{
			var p = sender as Process;
			if (p != null)
			{
				// Other processes hooked under the same name keep their handlers; when they exit
				// they call Close again, which just publishes the hidden state again.
				p.Exited -= HandleGameClosed;
				Close();
			}
		}

		void OnBoostNotificationEvent(BackgroundBoostNotificationEventParameters eventParameters)
		{
			// This subscription is made before the opt-out check, so when the timer elapses it is
			// handled as a No answer.
			EventAggregator.Subscribe<BoostNotificationTimerElapsedEvent>(NoCommandExecute);
			MyNotifiedGame = MyGameFactory.CreateMyGame();
			MyNotifiedGame.GameNode = eventParameters.App;
			// Either condition ends the method here, before the process is tracked or the prompt
			// is shown.
			if (GameBoostNotificationOptOutList.Contains(MyNotifiedGame) || IsDontAskAgainChecked)
			{
				OMENEventSource.Log.Info($"Not notifying user of boosting for the game: {MyNotifiedGame.GameNode?.FriendlyName}");
				return;
			}

			_processName = eventParameters.ProcessName;
			TrackGameClosed(_processName);
			GamesAnalytics.BoostNotificationScreenViewHit();
			// A null friendly name leaves GameName null, and string.Format then inserts an empty
			// string for it.
			GameName = MyNotifiedGame.GameNode?.FriendlyName?.TruncateWithEllipsis(GAME_NAME_TRUNCATE_LENGTH);
			FullNotificationText = string.Format(Resources.BoostNotification, GameName);
			NotificationVisibility = Visibility.Visible;
			// The first publish drives BoostNotificationControl's own visibility; the second tells
			// the background window that the boost notification is the control needing it shown.
			ChangeBoosterNotificationVisibilityEvent.Publish(true);
			ChangeBackgroundVisibilityEvent.Publish(new ChangeBgVisibilityEventArgs(true, BgVisibilityChangedControls.BoostNotification));
		}

		void BoostAllGamesCommandExecute()
		{
			// Each answer detaches the timer handler first, so a later timer event cannot also
			// record a No.
			UnsubscribeBoostNotificationTimerElapsedEvent();
			GamesAnalytics.BoostNotificationBoostAllButtonClicked(MyNotifiedGame.GameNode?.GetMetaDataId());
			// Boosting is turned on for all games through the boost service, and this game is
			// still boosted right after.
			IsBoostAllEnabled = true;
			BoostGameAndClose();
		}

		void YesCommandExecute()
		{
			UnsubscribeBoostNotificationTimerElapsedEvent();
			GamesAnalytics.BoostNotificationYesButtonClicked(MyNotifiedGame.GameNode?.GetMetaDataId());
			// Only this game's flag is set; the global boost-all setting is left unchanged.
			MyNotifiedGame.IsGameBoosterEnabled = true;
			BoostGameAndClose();
		}

		void NoCommandExecute()
		{
			UnsubscribeBoostNotificationTimerElapsedEvent();
			GamesAnalytics.BoostNotificationNoButtonClicked(MyNotifiedGame.GameNode?.GetMetaDataId());
			// The game is added even if it is already in the list; later events for it return
			// early in OnBoostNotificationEvent.
			GameBoostNotificationOptOutList.Add(MyNotifiedGame);
			SendAnalyticsAndClose();
		}

		void UnsubscribeBoostNotificationTimerElapsedEvent()
		{
			EventAggregator.Unsubscribe<BoostNotificationTimerElapsedEvent>(NoCommandExecute);
		}

		void BoostGameAndClose()
		{
			// The game node is updated in the game list first, then the boost is applied by the
			// stored process name.
			GameListManager.UpdateApp(MyNotifiedGame.GameNode);
			BoostHelper.BoostGame(MyNotifiedGame.GameNode,_processName);
			SendAnalyticsAndClose();
		}

		void SendAnalyticsAndClose()
		{
			// This reports the cached checkbox value rather than reading the registry again.
			GamesAnalytics.BoostNotificationCheckBoxSelection(_isDontAskAgainChecked);
			Close();
		}

		void Close()
		{
			// Undoes what OnBoostNotificationEvent showed: it hides the prompt and publishes false
			// and None on both visibility events.
			NotificationVisibility = Visibility.Hidden;
			ChangeBoosterNotificationVisibilityEvent.Publish(false);
			ChangeBackgroundVisibilityEvent.Publish(new ChangeBgVisibilityEventArgs(false, BgVisibilityChangedControls.None));
		}
	}
}

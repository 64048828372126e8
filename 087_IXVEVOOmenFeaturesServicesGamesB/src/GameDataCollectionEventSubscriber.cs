/*
 * Tracks each game session from launch to close, gathers FPS samples that arrive over a named
 * pipe, and sends one analytics event per session with its duration and FPS statistics. The
 * constructor creates the static pipe client and server once, subscribes to the launch and close
 * events, and clears the AI data directory in the background. OnGameLaunched adds dictionary
 * entries keyed by the game's FriendlyName and, when feature toggle, privacy and config allow,
 * starts performance monitoring and an AiDataCollector. ReceiveMsg appends samples to every
 * tracked game, and OnGameClosed reports, stops the collector and removes the entries. All
 * dictionary access runs under _lock.
 */
using System;
using SystemAdvPerformanceHelper = IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using ITimer = IXVEVO.Omen.Features.Services.Games.Background.Utils.ITimer;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;

using Prism.Events;

using IXVEVO.Omen.Background.SystemOptimizerBg;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Games.Background.Models;
using IXVEVO.Omen.Features.Services.Games.Background.Utils;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
	public class GameDataCollectionEventSubscriber
	{
		/// <summary>
		/// Serialises the launch, close and pipe-receive handlers, which all read and change the
		/// three dictionaries below.
		/// </summary>
		private readonly object _lock;
		private readonly IFeatureToggle _featureToggle;
		private readonly IPrivacyConfiguration _privacyConfiguration;
		private readonly IGamesRepository _gamesRepository;
		private readonly ITimer _realtimeDatatimer;
		private readonly IAnalyticsService _analyticsService;
		private readonly IFileService _fileService;
		private readonly IFileSystem _fileSystem;
		private readonly IArchiveService _archiveService;
		private readonly IJsonSerializer _jsonSerializer;
		private readonly IFileUploader _fileUploader;
		private readonly BoostHelper _boostHelper;
		private readonly ISystemInfoProvider _systemInfoProvider;
		private readonly Func<AiConfig> _aiConfigFactory;
		private readonly IAppConfigsProvider _appConfigsProvider;
		private readonly SystemAdvPerformanceHelper.RAM.Status _ramStatus;
		private const string GA_CATEGORY = "GameExits";
		/// <summary>
		/// Start delay passed to AiDataCollector.StartAsync on each allowed launch.
		/// </summary>
		private static readonly TimeSpan PERF_DATA_COLLECTION_DELAY = TimeSpan.FromSeconds(3);
		/// <summary>
		/// FPS samples per tracked game. ReceiveMsg adds each incoming sample to every list here,
		/// and SendGA summarises a list when its game closes.
		/// </summary>
		private readonly Dictionary<string, List<int>> _runningGamesFps = new Dictionary<string, List<int>>();
		/// <summary>
		/// Local launch time per tracked game; SendGA subtracts it from DateTime.Now to get the
		/// session length.
		/// </summary>
		private readonly Dictionary<string, DateTime> _runningGamesTime = new Dictionary<string, DateTime>();
		/// <summary>
		/// Holds collectors only for games that passed the AI checks on launch; a game can be in
		/// the two dictionaries above without an entry here.
		/// </summary>
		private readonly Dictionary<string, AiDataCollector> _runningAppsAiDataCollectors = new Dictionary<string, AiDataCollector>();

		public GameDataCollectionEventSubscriber(IFeatureToggle featureToggle, IPrivacyConfiguration privacyConfiguration,
			IGamesRepository gamesRepository, ITimer realtimeDatatimer, IAnalyticsService analyticsService,
			IFileService fileService, IFileSystem fileSystem, IArchiveService archiveService, IJsonSerializer jsonSerializer,
			IFileUploader fileUploader, BoostHelper boostHelper, ISystemInfoProvider systemInfoProvider,
			Func<AiConfig> aiConfigFactory, IAppConfigsProvider appConfigsProvider, SystemAdvPerformanceHelper.RAM.Status ramStatus)
		{
			this.LogTrace();

			_lock = new object();
			_featureToggle = featureToggle;
			_privacyConfiguration = privacyConfiguration;
			_gamesRepository = gamesRepository;
			_realtimeDatatimer = realtimeDatatimer;
			_analyticsService = analyticsService;
			_fileService = fileService;
			_fileSystem = fileSystem;
			_archiveService = archiveService;
			_jsonSerializer = jsonSerializer;
			_fileUploader = fileUploader;
			_boostHelper = boostHelper;
			_systemInfoProvider = systemInfoProvider;
			_aiConfigFactory = aiConfigFactory;
			_appConfigsProvider = appConfigsProvider;
			_ramStatus = ramStatus;
			// The pipe fields are static, so they are created only when still null and any later
			// instance reuses them. The session id in each pipe name keeps Windows sessions apart.
			if (_pipeOverlayHelperClient == null)
				_pipeOverlayHelperClient = new PipeClientV3($"IXVEVO.Omen.OverlayHelper.DesktopApp{Process.GetCurrentProcess().SessionId}", null, false);
			_pipeServerName = $"{GamesBgConstants.GAME_PERF_STATICS_SERVER_NAME}.GamePerformanceStatics{Process.GetCurrentProcess().SessionId}";
			if (_pipeServer == null)
			{
				// Incoming messages on this server are handed to ReceiveMsg.
				_pipeServer = new PipeServerV3(_pipeServerName, ReceiveMsg, false, null, 3);
				_pipeServer.StartServer();
			}

			// Subscribing comes after pipe setup, so FPS forwarding exists before the first launch
			// is handled.
			OmenPubSubEventBase<GameLaunchedEvent, GameLaunchedEventParameters>.Instance.Subscribe(OnGameLaunched);
			OmenPubSubEventBase<GameClosedEvent, App>.Instance.Subscribe(OnGameClosed);

			// The returned Task is not awaited; cleanup runs on the thread pool and its errors are
			// only logged.
			CleanupDataDirectory();
		}

		/// <summary>
		/// All three must hold: the AI toggle is on, privacy setup is complete and analytics is
		/// enabled.
		/// </summary>
		internal bool CheckAiCollectionAllowed()
		{
			return _featureToggle.ShouldEnableAIDataCollection() &&
				_privacyConfiguration.IsComplete &&
				_privacyConfiguration.IsAnalyticsEnabled;
		}

		/// <summary>
		/// The game must appear in CollectDataForGames by FriendlyName or MetadataId, so an empty
		/// list rejects every game. An empty PlatformsAllowed accepts any platform. Otherwise
		/// platformModel must be non-blank and contained in it. An empty CountriesAllowed accepts
		/// any country; otherwise a case-insensitive match is needed. Example: game listed,
		/// PlatformsAllowed {"A"}, platformModel "B" gives false.
		/// </summary>
		internal static bool CheckGameAndDeviceAiAllowed(App app, string platformModel, string countryCode,
			AiConfig aiConfig)
		{
			if (app is null || aiConfig is null)
				return false;

			var foundInGameList = aiConfig.CollectDataForGames.Any(x => x == app.FriendlyName || x == app.MetadataId);
			var platformAllowed = aiConfig.PlatformsAllowed.Count > 0 &&
				!string.IsNullOrWhiteSpace(platformModel) && aiConfig.PlatformsAllowed.Contains(platformModel);
			var countryAllowed = aiConfig.CountriesAllowed.Count == 0 ||
				aiConfig.CountriesAllowed.Any(s => s.Equals(countryCode, StringComparison.OrdinalIgnoreCase));

			return foundInGameList && (aiConfig.PlatformsAllowed.Count == 0 || platformAllowed) && countryAllowed;
		}

		private Task CleanupDataDirectory()
		{
			return Task.Run
			(
				() =>
				{
					try
					{
						var applicationDataDir = Path.Combine
						(
							Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
							GamesBgConstants.AI_DATA_DIRECTORY
						);

						// Path.Combine returns the second part unchanged when it is rooted, so
						// this works whether entries come back as names or full paths.
						foreach (var path in _fileService.GetFileSystemEntries(applicationDataDir))
						{
							var fullPath = Path.Combine(applicationDataDir, path);
							if (_fileService.IsFile(fullPath))
								_fileService.Delete(fullPath);
							else if (_fileService.IsDirectory(fullPath))
								_fileService.DeleteDirectory(fullPath);
						}
					}
					catch (Exception e)
					{
						this.LogException(e);
					}
				}
			);
		}

		/// <summary>
		/// Reads a fresh config through the factory on every call, so list changes apply from the
		/// next check.
		/// </summary>
		internal bool CanReportDataCollectionErrorForGame(App app)
		{
			var appConfig = _aiConfigFactory();
			return appConfig.ReportDataCollectionErrorForGames
				.Any(x => x == app.FriendlyName || x == app.MetadataId);
		}

		/// <summary>
		/// True when any game is listed; enables the general launch traces before the specific game
		/// is known to qualify.
		/// </summary>
		internal bool CanReportDataCollectionErrorForAtleastOneGame()
		{
			var appConfig = _aiConfigFactory();
			return appConfig.ReportDataCollectionErrorForGames.Count > 0;

		}

		private void OnGameLaunched(GameLaunchedEventParameters eventParameters)
		{
			lock (_lock)
			{
				this.LogTrace();

				// A launch with an empty EventId sends no trace here.
				if (CanReportDataCollectionErrorForAtleastOneGame() && eventParameters.EventId.Length > 0)
				{
					_analyticsService.TrackException(GamesBgConstants.AI_DEBUG_TRACE_DATA_TAG + ": OnGameLaunched: GameLaunchedEvent received for App " +
						eventParameters.App?.FriendlyName + ", EventId " + eventParameters.EventId + ", process " + eventParameters.ProcessName);
				}

				// A null app returns before anything is tracked, so the matching close event finds
				// no entries.
				if (eventParameters.App is null)
				{
					this.LogInfo($"OnGameLaunched: App is null for EventId {eventParameters.EventId}");
					if (CanReportDataCollectionErrorForAtleastOneGame())
					{
						_analyticsService.TrackException(GamesBgConstants.AI_DEBUG_FAIL_DATA_TAG + ": App in game launch is null for EventId " +
							eventParameters.EventId + ", process " + eventParameters.ProcessName);
					}
					return;
				}
				this.LogInfo($"App: {eventParameters.App.FriendlyName}, EventId: {eventParameters.EventId}");

				try
				{
					// A repeat launch while both entries exist is ignored, keeping the first start
					// time and samples.
					if (_runningGamesFps.ContainsKey(eventParameters.App.FriendlyName) &&
						_runningGamesTime.ContainsKey(eventParameters.App.FriendlyName))
					{
						this.LogInfo($"App: {eventParameters.App.FriendlyName} already exists in {nameof(_runningGamesFps)} and {nameof(_runningGamesTime)}");

						if (CanReportDataCollectionErrorForGame(eventParameters.App) && eventParameters.EventId.Length > 0)
						{
							_analyticsService.TrackException(GamesBgConstants.AI_DEBUG_FAIL_DATA_TAG + ": Duplicate game launch event for App " +
								eventParameters.App.FriendlyName + ", EventId " + eventParameters.EventId + ", process " + eventParameters.ProcessName);
						}
						return;
					}

					// Removing first clears a key left in only one dictionary, so the Add calls
					// below cannot throw on a duplicate key.
					_runningGamesFps.Remove(eventParameters.App.FriendlyName);
					_runningGamesTime.Remove(eventParameters.App.FriendlyName);

					_runningGamesFps.Add(eventParameters.App.FriendlyName, new List<int>());
					_runningGamesTime.Add(eventParameters.App.FriendlyName, DateTime.Now);

					// Fetched once, so the allow check and MinAppSessionDuration come from the
					// same config.
					var aiConfig = _aiConfigFactory();
					if (CheckAiCollectionAllowed() && CheckGameAndDeviceAiAllowed(eventParameters.App,
						_systemInfoProvider.GetPlatformModel(), FeatureToggle.Instance.GetCountryCodeSync(), aiConfig))
					{
						// Monitoring is registered on each allowed launch, even when another
						// tracked game has already registered it.
						this.LogInfo($"App: {eventParameters.App.FriendlyName}, feature toggle and privacy: ok");
						//Start Health Monitoring
						RegisterPerformanceMonitoring(true);

						// Reuses a collector still stored under this name; otherwise a new one is
						// built with this launch's EventId and error-report flag.
						if (!_runningAppsAiDataCollectors.TryGetValue(eventParameters.App.FriendlyName,
								out AiDataCollector aiDataCollector))
						{
							aiDataCollector = new AiDataCollector(eventParameters.App, eventParameters.EventId,
								_featureToggle, _realtimeDatatimer, _analyticsService, _fileService, _fileSystem,
								_archiveService, _jsonSerializer, _fileUploader, _systemInfoProvider,
								_appConfigsProvider, _boostHelper, _ramStatus,
								aiConfig.MinAppSessionDuration,
								_gamesRepository,
								CanReportDataCollectionErrorForGame(eventParameters.App));

							_runningAppsAiDataCollectors.Add(eventParameters.App.FriendlyName, aiDataCollector);
						}
						// Not awaited; the call starts while the lock is held.
						aiDataCollector.StartAsync(DateTime.UtcNow, PERF_DATA_COLLECTION_DELAY);
						//Start Data collection once default end to end delay finishes.

						if (CanReportDataCollectionErrorForGame(eventParameters.App) && eventParameters.EventId.Length == 0)
						{
							_analyticsService.TrackException(GamesBgConstants.AI_DEBUG_FAIL_DATA_TAG + ": Telemetry data will be generated without sending game launch GA event for App " +
								eventParameters.App.FriendlyName + ", process " + eventParameters.ProcessName);
						}
					}
					else
					{
						// The game stays tracked for FPS and the close event even when AI
						// collection is refused.
						if (CanReportDataCollectionErrorForGame(eventParameters.App))
						{
							_analyticsService.TrackException(GamesBgConstants.AI_DEBUG_FAIL_DATA_TAG + ": AI data collection not allowed for App " +
								eventParameters.App.FriendlyName + ", EventId " + eventParameters.EventId + ", process " + eventParameters.ProcessName);
						}
					}
				}
				catch (Exception ex)
				{
					// Entries added before the exception stay in place, so the close event still
					// finds them.
					if (CanReportDataCollectionErrorForGame(eventParameters.App))
					{
						_analyticsService.TrackException(GamesBgConstants.AI_DEBUG_FAIL_DATA_TAG + ": Failed to process game launch event for App " +
							eventParameters.App.FriendlyName + ", EventId " + eventParameters.EventId + ", process " + eventParameters.ProcessName);
					}

					this.LogException(ex);
				}
			}
		}

		//Get GPU/RAM/CPU + FPS data and Send to AnalyticLibrary for further processing.
		private void OnGameClosed(App app)
		{
			//Check if boost mode is enabled
			var boostEnabled = IXVEVO.Omen.Background.SystemOptimizerBg.Entry.STATUS == IXVEVO.Omen.SystemOptimizer.ServiceOperator.Boost ? 1 : 0;
			// boostEnabled is read before taking the lock: 1 when the optimizer status is Boost,
			// else 0. It becomes the event value in SendGA.
			lock (_lock)
			{
				this.LogTrace();

				if (app is null)
				{
					this.LogInfo("App is null");
					return;
				}
				this.LogInfo($"App : {app.FriendlyName}");

				try
				{
					bool foundFps =
						_runningGamesFps.TryGetValue(app.FriendlyName, out List<int> fpsData);
					bool foundTime =
						_runningGamesTime.TryGetValue(app.FriendlyName, out DateTime time);

					// The event is sent only when the launch was tracked in both dictionaries.
					if (foundFps && foundTime)
					{
						SendGA(app.GetMetaDataId(), boostEnabled, time, fpsData);
					}

					if (_runningAppsAiDataCollectors.TryGetValue(app.FriendlyName, out AiDataCollector aiDataCollector))
					{
						// The collector is stopped with whether the overlay helper server exists
						// right now. It is then removed, so the next launch builds a new one.
						bool isServerExist = (bool)_pipeOverlayHelperClient?.IsServerExist();
						aiDataCollector.StopAsync
						(
							DateTime.UtcNow,
							isServerExist
						);
						_runningAppsAiDataCollectors.Remove(app.FriendlyName);
					}

					// Entries are removed whether or not an event was sent.
					_runningGamesFps.Remove(app.FriendlyName);
					_runningGamesTime.Remove(app.FriendlyName);

					// Monitoring is unregistered only once no tracked game remains.
					if (_runningGamesFps.Count == 0)
					{
						//Stop Health Monitoring
						RegisterPerformanceMonitoring(false);
					}
				}
				catch (Exception e)
				{
					this.LogException(e);
					if (CanReportDataCollectionErrorForGame(app))
					{
						_analyticsService.TrackException(GamesBgConstants.AI_DEBUG_FAIL_DATA_TAG + ": Failure when processing game closed event");
					}
				}
			}

		}

		/// <summary>
		/// Builds the label "minutes,min,max,avg", with minutes rounded up and zero samples
		/// dropped. Example: 90 s with samples 0,60,30 gives "2,30,60,45". With no non-zero samples
		/// it is "2,0,0,0". A session length of zero or less sends nothing.
		/// </summary>
		private void SendGA(string metaDataID, int boosterStatus,
			DateTime lastTime, List<int> fpsData)
		{
			TimeSpan deltaTime = DateTime.Now - lastTime;
			if (deltaTime <= TimeSpan.Zero)
			{
				this.LogInfo(
					$@"{nameof(deltaTime)} <= 0, {nameof(DateTime.Now)}={DateTime.Now:u}, {nameof(lastTime)}={lastTime:u}");

				return;
			}

			string label = $"{Convert.ToInt32(Math.Ceiling(deltaTime.TotalMinutes))},0,0,0";

			if (fpsData.Count > 0)
			{
				var fpsDataFiltered = fpsData.Where(i => i != 0).ToList();

				if (fpsDataFiltered.Count > 0)
				{
					label = $@"{Convert.ToInt32(Math.Ceiling(deltaTime.TotalMinutes))},{fpsDataFiltered.Min()},{fpsDataFiltered.Max()},{Convert.ToInt32(fpsDataFiltered.Average())}";
				}

				this.LogInfo($"GA label: {label}, " +
					$"{nameof(boosterStatus)}: {boosterStatus}, non-zero FPS data count: {fpsDataFiltered.Count}");
			}
			else
			{
				this.LogInfo("No FPS data");
			}

			// Each event gets a new random GUID as its first argument.
			var guid = Guid.NewGuid().ToString();

			AnalyticsLocator.AnalyticsService.TrackEvent(guid, GA_CATEGORY, metaDataID, label,
					boosterStatus,false);
		}

		/// <summary>
		/// Unregistering always runs; registering runs only while AI collection is allowed. CPU,
		/// RAM and GPU monitors are set at 1000 against the same server name prefix the pipe server
		/// uses. FPS is requested from the overlay helper with FuncType 5 to register and 6 to
		/// unregister.
		/// </summary>
		private void RegisterPerformanceMonitoring(bool register)
		{
			if(!register || CheckAiCollectionAllowed())
			{ 
				//Start Health Monitoring
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(register, GamesBgConstants.GAME_PERF_STATICS_SERVER_NAME,
				   IXVEVO.Omen.Core.Common.Enums.PerformanceMonitorRegisterType.CPU_SIMPLE,1000);
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(register, GamesBgConstants.GAME_PERF_STATICS_SERVER_NAME,
					IXVEVO.Omen.Core.Common.Enums.PerformanceMonitorRegisterType.RAM,1000);
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(register, GamesBgConstants.GAME_PERF_STATICS_SERVER_NAME,
					IXVEVO.Omen.Core.Common.Enums.PerformanceMonitorRegisterType.GPU_SIMPLE,1000);
				try
				{
				if (_pipeOverlayHelperClient?.IsServerExist() == true)
					{
					// SendParameter names the request and FuncType chooses register or unregister.
					PerseusRevMsg revMsg = new PerseusRevMsg
					{
						FuncType = (register ? 5 : 6),
						SendParameter = "RegisterForMonitoringFPS"
					};
					_pipeOverlayHelperClient.SendMsg(revMsg, -1);
					}
					else
					{
						// When the overlay helper server is absent, an exception trace is sent
						// instead and FPS is not requested.
						AnalyticsLocator.AnalyticsService.TrackException("dbgData: PipeOverlayHelperClient is null or server does not exist");
					}
				}
				catch(Exception ex)
				{
					this.LogException(ex);
				}
			}
		}

		/// <summary>
		/// Handles only FuncType 1, whose SendParameter reads "fps" or "fps,processId". Example:
		/// "58,1234" records 58 and looks up the process name for id 1234. A missing or non-numeric
		/// id leaves processId 0 and appName empty.
		/// </summary>
		private void ReceiveMsg(object obj)
		{
			PerseusRevMsg message;

			try
			{
				message = (PerseusRevMsg)obj;
				if (message.FuncType != 1)
				{
					return;
				}

				if (message.SendParameter.ToString() == string.Empty)
					return;

				// Invoke runs the body on the dispatcher thread and waits for it. Exceptions such
				// as an exited process in GetProcessById come back out of Invoke to the catch
				// below.
				Application.Current.Dispatcher.Invoke(() =>
				{
					string[] strArr = message.SendParameter.ToString().Split(',');
					string fpsStr = strArr[0];
					int processId = 0;
					string appName = string.Empty;
					if (strArr.Length > 1 && int.TryParse(strArr[1], out processId))
					{
						appName = Process.GetProcessById(processId).ProcessName;
					}
					lock (_lock)
					{
						// Each tracked game's list receives the sample, and UpdateFps runs once per
						// tracked game with the same values. With no running games, nothing is forwarded.
						foreach (KeyValuePair<string, List<int>> item in _runningGamesFps)
						{
							int num;
							// A non-numeric FPS value is stored as 0, which SendGA later filters
							// out.
							if (!int.TryParse(fpsStr, out num))
								num = 0;
							item.Value.Add(num);
							AiDataCollector.UpdateFps(processId, appName, num);
						}
					}
				});
			}
			catch (Exception ex)
			{
				this.LogException(ex);
				return;
			}

		}

		/// <summary>
		/// Static, so they are shared by every instance and outlive any single subscriber.
		/// </summary>
		private static PipeClient _pipeOverlayHelperClient = null;
		private static PipeServer _pipeServer = null;
		private static string _pipeServerName = string.Empty;

	}
}

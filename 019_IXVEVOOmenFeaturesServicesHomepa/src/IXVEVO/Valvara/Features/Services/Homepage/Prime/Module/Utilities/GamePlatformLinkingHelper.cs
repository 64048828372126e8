/*
 * Links and unlinks a user's game-platform accounts, and imports the linked Steam library into the
 * local games database. To link, the code binds a loopback HttpListener, trying ports upward from
 * 9080. It then publishes the linking URL for a WebView2 subscriber and waits on a background task
 * for the browser redirect, whose "result" query value decides success. On success it fetches the
 * platform ID and persona name from the backend, stores them, syncs the Steam games in metadata
 * chunks of 20, and publishes completion events and a registry flag. Unlink and resync look up the
 * platform ID in local publisher storage first and fall back to the backend. The listener, port,
 * token and current-platform fields hold the state of one link attempt at a time.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Enums;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Games.Common;
using IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Analytics;
using IXVEVO.Omen.SharedSettings;
using IXVEVO.Omen.SharedSettings.Events;
using IXVEVO.UnifiedLogin;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;
using Microsoft.Win32;
using Newtonsoft.Json;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Features.Services.Games.Common.Api;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using BasicAuthorizationProvider = IXVEVO.Omen.Core.Utilities.BasicAuthorizationProvider;
using HttpRequestBuilder = IXVEVO.UnifiedLogin.Utilities.HttpRequestBuilder;
using HttpRequestHelper = IXVEVO.UnifiedLogin.Utilities.HttpRequestHelper;
using ServerStack = IXVEVO.UnifiedLogin.Utilities.ServerStack;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Utilities
{
    public class GamePlatformLinkingHelper
    {
        /// <summary>
        /// Number of extra attempts on one port before StartListenerLoop moves to the next. With 3,
        /// each port is tried four times: the failure counter goes 1, 2, 3, and the fourth failure
        /// advances the port.
        /// </summary>
        private const int MAX_RETRY_TO_SET_PORT = 3;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegistryService _registryService;
        private readonly IFeatureToggle _featureToggle;
        /// <summary>
        /// Created anew by StartListenerLoop and after each failed bind.
        /// ListenerCallbackFromLinkingAsync reassigns it from the async state, and StopListening
        /// closes it.
        /// </summary>
        private HttpListener _httpListener;
        /// <summary>
        /// Token of the current link attempt, copied from _cancellationTokenSource by
        /// StartListening. ListenerCallbackFromLinkingAsync checks it to drop requests that arrive
        /// after StopListening.
        /// </summary>
        private CancellationToken _cancellationToken;
        /// <summary>
        /// Source of the backend URLs, the current server stack and the list that
        /// ListenerCallbackFromLinkingAsync appends Steam to.
        /// </summary>
        private readonly OCCCommonStore _store = new OCCCommonStore();
        /// <summary>
        /// Set once a port is bound, which ends the retry loop. StopListening clears it so the next
        /// link attempt binds again.
        /// </summary>
        private bool _foundPort;
        /// <summary>
        /// Port actually bound. LaunchInternalWebView2ToLink substitutes it into the linking URL.
        /// </summary>
        private int _listeningToThisPort;
        /// <summary>
        /// Next port to try. StartListenerLoop overwrites it with its argument and increments it
        /// after repeated failures, up to 9084.
        /// </summary>
        private int _port = 9080;
        /// <summary>
        /// Failures counted on the current port. It is reset to 0 only when the port advances.
        /// </summary>
        private int _maxRetry;
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Maps each platform name to a JSON-serialized PlatformSyncData, or to an empty string
        /// when the platform is not linked. RetrieveSupportedLinkedPlatforms and the Steam link
        /// path write into the same instance.
        /// </summary>
        private Dictionary<string, string> _linkedSupportedPlatforms = new Dictionary<string, string>();
        private string _platformToLink;
        /// <summary>
        /// Holds the Apps from the latest app-list response. SaveGamesFromAppListAsync replaces its
        /// contents, and ProcessGameChunks and GetMetaDataIdRequestList index into it.
        /// </summary>
        private readonly List<App> _steamGameList = new List<App>();
        /// <summary>
        /// Platform of the current link or unlink operation. The analytics calls and the unlink
        /// storage writes read it after the handlers set it.
        /// </summary>
        private GamePlatformName _pubcachePlatformName;
        /// <summary>
        /// Template for the registry value name. GetCustomPlatformKey fills in the platform name,
        /// e.g. "IsSteamPlatformLinked".
        /// </summary>
        private readonly string _isPlatformLinked = "Is{0}PlatformLinked";
        private readonly GamesLiteRepository _gamesLiteRepository;
        /// <summary>
        /// Set by CancelPortListener to stop StartListenerLoop's retries. PlatformLinkHandler
        /// clears it at the start of each link attempt.
        /// </summary>
        private bool _killPortRetry = false;
        /// <summary>
        /// Maximum number of metadata IDs sent in one metadata request by ProcessGameChunks.
        /// </summary>
        private const int CHUNK_SIZE = 20;
        private const string STEAM = "steam";
        /// <summary>
        /// Lowercase platform key used for _platformToLink, dictionary lookups on backend responses
        /// and the platformName comparisons during save.
        /// </summary>
        public static string Steam
        {
            get => STEAM;
        }

        public Dictionary<string, string> GetSupportedLinkedPlatforms()
        {
            return _linkedSupportedPlatforms;
        }
        /// <summary>
        /// Replaces the dictionary reference, so later writes by RetrieveSupportedLinkedPlatforms
        /// and the link callback go into the new instance.
        /// </summary>
        public void SetSupportedLinkedPlatforms(Dictionary<string, string> value)
        {
            _linkedSupportedPlatforms = value;
        }

        /// <summary>
        /// Body of the supported-platforms endpoint: a JSON object whose "supported" array lists
        /// platform names.
        /// </summary>
        public class SupportedPlatformsResponse
        {
            [JsonProperty("supported")]
            public List<string> Supported { get; set; }
        }

        /// <summary>
        /// Both AutoLinkedGamePlatformAfterLoginEvent and ResyncedGamePlatformEvent route to
        /// OnGamePlatformEvent, so either one marks the named platform as linked in the registry.
        /// </summary>
        public GamePlatformLinkingHelper(IEventAggregator eventAggregator, IRegistryService registryService, IFeatureToggle featureToggle)
        {
            this._eventAggregator = eventAggregator;
            this._registryService = registryService;
            this._featureToggle = featureToggle;
            this._gamesLiteRepository = new GamesLiteRepository(GamesLiteRepository.DefaultDatabaseName);
            this._eventAggregator.Subscribe<AutoLinkedGamePlatformAfterLoginEvent, string>(this.OnGamePlatformEvent);
            this._eventAggregator.Subscribe<ResyncedGamePlatformEvent, string>(this.OnGamePlatformEvent);
        }

        /// <summary>
        /// Records the platform as linked in the registry through
        /// SetPlatformLinkedRegistryKeyValue.
        /// </summary>
        private void OnGamePlatformEvent(string platformName)
        {
            SetPlatformLinkedRegistryKeyValue(platformName, true);
        }

        /// <summary>
        /// Resolves the platform name, calls the backend unlink, and reports the outcome through
        /// FinishUnlinkPlatformProcessEvent. On success it also publishes UnlinkedGamePlatformEvent
        /// and clears the registry flag.
        /// </summary>
        public void PlatformUnLinkHandler(string platformName)
        {
            this.LogTrace("", nameof(PlatformUnLinkHandler));

            try
            {
                // Case-insensitive parse, so "steam" and "STEAM" both give GamePlatformName.Steam.
                // An unknown or null name throws, publishes a false finish event and ends the
                // method.
                _pubcachePlatformName = (GamePlatformName)Enum.Parse(typeof(GamePlatformName), platformName, true);
                this.LogInfo(_pubcachePlatformName.ToString(), nameof(PlatformUnLinkHandler));
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<FinishUnlinkPlatformProcessEvent>().Publish(false);
                this.LogException(e, methodName: nameof(PlatformUnLinkHandler));
                return;
            }

            // The backend receives the lowercased enum name, e.g. "steam", whatever casing the
            // caller used.
            if(UnlinkPlatformBackendCall(_pubcachePlatformName.ToString().ToLower()))
            {
                _eventAggregator.GetEvent<FinishUnlinkPlatformProcessEvent>().Publish(true);
                _eventAggregator.Publish<UnlinkedGamePlatformEvent, string>(platformName);
                SetPlatformLinkedRegistryKeyValue(platformName, false);
            }
            else
            {
                _eventAggregator.GetEvent<FinishUnlinkPlatformProcessEvent>().Publish(false);
            }
        }

        /// <summary>
        /// Writes under the current-user settings subkey, creating it if needed. The key is
        /// disposed at the end of the method through the using declaration.
        /// </summary>
        private void SetPlatformLinkedRegistryKeyValue(string platformName, bool isLinked)
        {
            using var valvaraKey = _registryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser);
            valvaraKey.SetBooleanValue(GetCustomPlatformKey(platformName), isLinked);
        }

        /// <summary>
        /// Reports false when the value does not exist yet.
        /// </summary>
        public bool GetPlatformLinkedRegistryKeyValue(string platformName)
        {
            using var valvaraKey = _registryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser);
            return valvaraKey.GetBooleanValue(GetCustomPlatformKey(platformName), false);
        }

        internal string GetCustomPlatformKey(string platformName)
        {
            if (!string.IsNullOrEmpty(platformName))
            {
                // The first character is upper-cased and the rest lower-cased, so "STEAM" and
                // "steam" both give "IsSteamPlatformLinked", and "s" gives "IsSPlatformLinked". A
                // null or empty name yields an empty string.
                return string.Format(_isPlatformLinked, platformName[0].ToString().ToUpper() + platformName.Substring(1).ToLower());
            }
            return string.Empty;
        }

        /// <summary>
        /// Finds the platform ID, sends an authenticated DELETE to the unlink URL, and on HTTP 200
        /// removes the platform's local game data and stored identity. Any other status, or no ID,
        /// returns false.
        /// </summary>
        private bool UnlinkPlatformBackendCall(string backendPlatformName)
        {
            this.LogTrace("", nameof(UnlinkPlatformBackendCall));

            // The local publisher storage is read first. The backend is queried only when no
            // non-blank ID is stored there.
            _ = GetGamePlatformIdFromPubCache(backendPlatformName).TryGetValue(backendPlatformName, out string platformID);
            if (string.IsNullOrWhiteSpace(platformID))
            {
                _ = GetGamePlatformId(backendPlatformName).TryGetValue(backendPlatformName, out platformID);
            }

            if (string.IsNullOrWhiteSpace(platformID))
            {
                this.LogError("Failed to Unlink platform, Game PlatformId is null", nameof(UnlinkPlatformBackendCall));
                return false;
            }

            // The current session's access and refresh tokens are sent as a Bearer authorization.
            SessionTokens s = new AppSettingsHelper().GetSessionTokens();
            var authProvider = new AuthProvider(s.AccessToken, "Bearer", s.RefreshToken, false);
            // Serializes to {"platform":"steam"} for Steam, and is sent as ASCII bytes in the
            // DELETE body.
            dynamic gameNameAndIDSendRequest = new ExpandoObject();
            gameNameAndIDSendRequest.platform = backendPlatformName;
            string jsonBody = JsonConvert.SerializeObject(gameNameAndIDSendRequest);
            byte[] content = Encoding.ASCII.GetBytes(jsonBody);
            var httpRequestBuilder = new HttpRequestBuilder()
            {
                Endpoint = _store.UnlinkPlatformUrl.URL,
                AuthProvider = authProvider,
                ContentType = "application/json"
            };

            this.LogInfo("URL: " + _store.UnlinkPlatformUrl.URL, nameof(UnlinkPlatformBackendCall));
            // Only the status code is used. The deserialized response body is discarded.
            _ = HttpRequestHelper.DeleteData<dynamic>(httpRequestBuilder, content, out HttpStatusCode statusCode);
            // Analytics reports success exactly when the status is 200 OK.
            SharedSettingsAnalytics.UnlinkGamePlatformEvent(_pubcachePlatformName, statusCode == HttpStatusCode.OK);
            if (statusCode == HttpStatusCode.OK)
            {
                this.LogInfo("Successfully unlinked platform", nameof(UnlinkPlatformBackendCall));
                // Deletes stored games for this platform and ID, then blanks the stored platform
                // ID and persona name. A blank ID is skipped by GetGamePlatformIdFromPubCache, so
                // later lookups go to the backend.
                _gamesLiteRepository.DeleteGameDataExtendedByPlatform(_pubcachePlatformName.ToString(), platformID);
                GamePlatformPublisherStorage.Instance.WriteGamePlatformInfo(_pubcachePlatformName.ToString(), string.Empty);
                GamePlatformPublisherStorage.Instance.WritePersonaName(_pubcachePlatformName.ToString(), string.Empty);
                return true;
            }
            else
            {
                this.LogError("Failed to Unlink platform, status: " + statusCode.ToString() + ".", nameof(UnlinkPlatformBackendCall));
                return false;
            }
        }

        /// <summary>
        /// Matching is case-sensitive: only the exact strings "STEAM" and "EPIC" are recognized.
        /// The listener is started before the switch so that _listeningToThisPort is set when the
        /// Steam URL is built.
        /// </summary>
        public void PlatformLinkHandler(string platformName)
        {
            // Clears a stop requested by an earlier CancelPortListener, so the retry loop can run
            // for this attempt.
            _killPortRetry = false;
            StartListenerLoop(_port);

            switch (platformName)
            {
                case "STEAM":
                    this.LogInfo("Trying to link platform: " + platformName, nameof(PlatformLinkHandler));
                    _platformToLink = Steam;
                    _pubcachePlatformName = GamePlatformName.Steam;
                    LaunchInternalWebView2ToLink(_store.SteamLinkingUrl);
                    break;
                case "EPIC":
                    // For EPIC only the platform name is recorded. No URL is launched and no
                    // finish event is published here.
                    _pubcachePlatformName = GamePlatformName.Epic;
                    break;
                default:
                    _eventAggregator.GetEvent<FinishLinkPlatformProcessEvent>().Publish(false);
                    this.LogError("Cannot Link unsupported platform: " + platformName, nameof(PlatformLinkHandler));
                    break;
            }
        }

        /// <summary>
        /// Replaces every occurrence of the text "port" with the bound port number, e.g. "9080",
        /// and every "idOfUser" with the account user ID. The result goes to whichever subscriber
        /// handles CommonUILibWebView2LoginEvent.
        /// </summary>
        public void LaunchInternalWebView2ToLink(string httpRequest)
        {
            try
            {
                httpRequest = httpRequest.Replace("port", _listeningToThisPort.ToString());
                httpRequest = httpRequest.Replace("idOfUser", AccountPublisherStorage.Instance.ReadAccountInfo().UserId);

                this.LogInfo("Listening on port: " + _listeningToThisPort + " with URL navigate to: " + httpRequest, nameof(LaunchInternalWebView2ToLink));
                _eventAggregator.GetEvent<CommonUILibWebView2LoginEvent>().Publish(httpRequest);
            }
            catch (Exception e)
            {
                this.LogError("Error starting internal WebView2: " + e.Message + ", " + e.StackTrace, nameof(LaunchInternalWebView2ToLink));
            }
        }

        /// <summary>
        /// Tries to bind the listener until a port is found or a cancel is requested. Each port
        /// gets four attempts before the port number moves up by one. After the fourth failure on
        /// 9084 it logs and stops.
        /// </summary>
        internal void StartListenerLoop(int localPort)
        {
            _httpListener = new HttpListener();
            _port = localPort;

            this.LogTrace("", nameof(StartListenerLoop));

            // The loop ends as soon as StartListening sets _foundPort, or when CancelPortListener
            // sets _killPortRetry.
            while (!_foundPort && !_killPortRetry && localPort <= 9084)
            {
                try
                {
                    if (!_httpListener.IsListening)
                    {
                        this.LogInfo("Started", nameof(StartListenerLoop));
                        // Binds to _port, which may have been advanced by earlier failures in this
                        // loop.
                        StartListening(_port);
                    }
                }
                catch (Exception e)
                {
                    this.LogException(e, methodName: nameof(StartListenerLoop));
                    // A new listener replaces the failed one, which already holds the prefix for
                    // the failed port, so the next attempt registers only one prefix.
                    _httpListener = new HttpListener();
                    if (_maxRetry < MAX_RETRY_TO_SET_PORT)
                    {
                        _maxRetry++;
                    }
                    else if (_port < 9084 && _maxRetry >= MAX_RETRY_TO_SET_PORT)
                    {
                        _port++;
                        _maxRetry = 0;
                    }
                    else
                    {
                        this.LogError("Error occurred, unable to start listener after max retries.", nameof(StartListenerLoop));
                        break;
                    }
                }
            }
        }

        private string CreateListenerRedirectURI(int port)
        {
            return string.Format("http://{0}:{1}/", IPAddress.Loopback, port);
        }

        /// <summary>
        /// Binds the listener to one loopback port and starts a background task that accepts
        /// redirect requests until the attempt's token is cancelled.
        /// </summary>
        public void StartListening(int port)
        {
            // A source already cancelled by StopListening is replaced, so the new attempt gets a
            // live token.
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource = new CancellationTokenSource();
            }
            _cancellationToken = _cancellationTokenSource.Token;
            this.LogTrace("", nameof(StartListening));

            _httpListener.Prefixes.Add(CreateListenerRedirectURI(port));
            try
            {
                _httpListener.Start();
            }
            catch (Exception e)
            {
                this.LogException(e, methodName: nameof(StartListening));
                // Rethrown so StartListenerLoop's catch counts the failure and decides whether to
                // retry or change port.
                throw e;
            }

            // Marks the port as found, ending StartListenerLoop's loop, and remembers the port for
            // the linking URL.
            _foundPort = true;
            _listeningToThisPort = port;

            // Captured locally so this task keeps watching its own attempt's token even after a
            // later StartListening replaces the field.
            CancellationToken loopToken = _cancellationToken;
            // Calls NonblockingListener repeatedly and swallows all exceptions. After
            // StopListening closes the listener, the next call throws, and the loop then sees the
            // cancelled token and returns.
            var task = new Task(() =>
            {
                while (true)
                {
                    if (loopToken.IsCancellationRequested)
                    {
                        return;
                    }
                    try
                    {
                        this.LogInfo("NonblockingListener waiting to be called", nameof(StartListening));

                        NonblockingListener();
                    }
                    catch (Exception)
                    {
                    }
                }
            }, _cancellationToken);

            task.Start();
        }

        /// <summary>
        /// Cancels before closing, so the background loop, which swallows the exceptions caused by
        /// the closed listener, finds the token cancelled on its next check and exits.
        /// </summary>
        public void StopListening()
        {
            _cancellationTokenSource.Cancel();
            _foundPort = false;
            _httpListener.Close();
        }

        /// <summary>
        /// Despite the name, the calling thread blocks on the operation's wait handle until a
        /// request completes it, so the background loop has one BeginGetContext outstanding at a
        /// time.
        /// </summary>
        public void NonblockingListener()
        {
            this.LogTrace("", nameof(NonblockingListener));

            _ = _httpListener
            .BeginGetContext(
            new AsyncCallback(
                    async result =>
                    {
                        // AsyncCallback returns void, so this lambda runs as async void and the
                        // listener loop does not await the linking work.
                        await ListenerCallbackFromLinkingAsync(result);
                    }),
            _httpListener)
            .AsyncWaitHandle
            .WaitOne();
        }

        /// <summary>
        /// Handles one redirect request. It reads the "result" query parameter, stops the listener,
        /// and for a successful Steam link stores the platform identity, syncs the games and
        /// publishes the link events.
        /// </summary>
        public async Task ListenerCallbackFromLinkingAsync(IAsyncResult result)
        {
            this.LogTrace("", nameof(ListenerCallbackFromLinkingAsync));

            bool successful = false;

            // A request that completes after StopListening is ignored.
            if (_cancellationToken.IsCancellationRequested) { return; }
            // The listener passed as async state in NonblockingListener is taken back here so
            // EndGetContext is called on the same instance.
            _httpListener = (HttpListener)result.AsyncState;
            var endGetContextResult = _httpListener.EndGetContext(result);
            NameValueCollection requestQueryParameters = endGetContextResult.Request.QueryString;
            string reqValue = string.Empty;
            // A request with no query string leaves successful false and goes down the failure
            // path.
            if (requestQueryParameters == null || requestQueryParameters.Count == 0)
            {
                this.LogInfo("ListenerCallbackFromLinking request received query params were empty", nameof(ListenerCallbackFromLinkingAsync));
            }
            else
            {
                reqValue = requestQueryParameters.Get("result");
                if (!string.IsNullOrEmpty(reqValue))
                {
                    this.LogInfo(String.Format("Request received: {0}, with Count: {1}", reqValue, requestQueryParameters.Count), nameof(ListenerCallbackFromLinkingAsync));
                    // The comparison ignores case: "?result=Success" gives true, while
                    // "?result=failed" or any other value gives false.
                    successful = reqValue.ToLower().Equals("success");
                    this.LogInfo(String.Format("Request successful: {0}", successful), nameof(ListenerCallbackFromLinkingAsync));
                }
                else
                {
                    this.LogInfo("ReqValue is empty", nameof(ListenerCallbackFromLinkingAsync));
                }
            }

            // The listener is closed before the slow backend and database work below, so the
            // redirect page is answered only once. StopListening cancels _cancellationTokenSource;
            // StartListening replaces it with a new one on the next link attempt.
            StopListening();
            // Analytics is awaited before any backend lookups, for both outcomes.
            await SharedSettingsAnalytics.LinkGamePlatformEvent(_pubcachePlatformName, successful);

            if (successful)
            {
                // When _platformToLink is not "steam", only an error is logged and no
                // FinishLinkPlatformProcessEvent is published.
                if (_platformToLink == Steam)
                {
                    this.LogInfo("Linking successful, closing internal browser", nameof(ListenerCallbackFromLinkingAsync));

                    // The backend response is keyed by lowercase platform name. Without a
                    // non-empty "steam" entry the link is reported as failed and nothing is
                    // stored.
                    GetGamePlatformId(_platformToLink).TryGetValue(Steam, out string platformID);
                    if (string.IsNullOrEmpty(platformID))
                    {
                        this.LogInfo("Steam id is null or empty", nameof(ListenerCallbackFromLinkingAsync));
                        _eventAggregator.GetEvent<FinishLinkPlatformProcessEvent>().Publish(false);
                        return;
                    }

                    GamePlatformPublisherStorage.Instance.WriteGamePlatformInfo(GamePlatformName.Steam.ToString(), platformID);//we write to storage at this time because we need platformID and accesstoken to fetch steamgames

                    // If the response lacks a "steam" entry, TryGetValue leaves the persona name
                    // null, and that null is logged and written.
                    GetPlatformPersonaName(_platformToLink).TryGetValue(Steam, out string steamPersonaNameFromBackend);
                    this.LogInfo("Steam Linking successful, PersonaName fetched: " + steamPersonaNameFromBackend, nameof(ListenerCallbackFromLinkingAsync));
                    GamePlatformPublisherStorage.Instance.WritePersonaName(GamePlatformName.Steam.ToString(), steamPersonaNameFromBackend); //to show username on UI

                    // The game sync is awaited before the completion events, so subscribers are
                    // notified after the games are stored. Its boolean result is not checked.
                    await SetSteamGameListAsync(platformID);

                    string supportedPlatformsJSON = JsonConvert.SerializeObject(GetPlatformSyncInfo(Steam, steamPersonaNameFromBackend));
                    // The indexer replaces any "steam" entry already stored, for example by an
                    // earlier RetrieveSupportedLinkedPlatforms call on the same dictionary.
                    GetSupportedLinkedPlatforms()[Steam] = supportedPlatformsJSON;

                    // Publishes the whole shared dictionary, including entries for other
                    // platforms.
                    _eventAggregator.GetEvent<FetchPlatformPayloadEvent>().Publish(GetSupportedLinkedPlatforms());
                    _eventAggregator.GetEvent<FinishLinkPlatformProcessEvent>().Publish(true);
                    _eventAggregator.Publish<LinkedGamePlatformEvent, string>(_platformToLink);
                    // Sets the same registry flag that OnGamePlatformEvent sets after auto-link or
                    // resync.
                    SetPlatformLinkedRegistryKeyValue(Steam, true);
                    _store.ListOfGamePlatformsToClearOnLogout.Add(GamePlatformName.Steam);
                }
                else
                {
                    this.LogError("Linking unsuccessful, closing internal browser", nameof(ListenerCallbackFromLinkingAsync));
                }
            }
            else
            {
                // Only this failure branch publishes a false FinishLinkPlatformProcessEvent.
                this.LogError("Linking unsuccessful, closing internal browser", nameof(ListenerCallbackFromLinkingAsync));
                _eventAggregator.GetEvent<FinishLinkPlatformProcessEvent>().Publish(false);
            }
        }

/// <summary>
/// Returns false only when the Steam game request yields null. An empty library, an already-synced
/// library or a completed save all return true. Only games missing from the database go on to
/// SaveGamesFromAppListAsync.
/// </summary>
public async Task<bool> SetSteamGameListAsync(string steamId)
{
    // Extract the game list from Steam
    var steamGameList = await CloudAPI.GetSteamGames(steamId);
    
    if (steamGameList == null)
    {
        this.LogError("Request failure");
        return false;
    }
    
    if (steamGameList.Count == 0)
    {
        this.LogInfo("No Steam games found");
        return true;
    }

    this.LogInfo($"{nameof(steamGameList)} count: {steamGameList.Count}. Checking the database for missing games.");

    // Get missing games comparing against database
    var missingGames = _gamesLiteRepository
                        .GetMissingGamesFromDatabase(steamGameList, Core.Model.AppIndexer.Models.Platform.steam)
                        .ToList();
    
    if (missingGames.Count <= 0)
    {
        this.LogInfo("No missing games found in the database. Game list is already synced.");
        return true;
    }

    this.LogInfo($"Missing games count: {missingGames.Count}");
    
    // ConfigureAwait(false) lets the rest of this method continue on a thread-pool thread rather
    // than the caller's context.
    await SaveGamesFromAppListAsync(missingGames, steamId, STEAM).ConfigureAwait(false);
    return true;
}

/// <summary>
/// Asks the app-list endpoint for metadata IDs, then stores games in three groups: games returned
/// without a metadata ID, requested games absent from the response, and games with metadata fetched
/// in chunks. A null or empty response returns before any of these, including the cleanup.
/// </summary>
private async Task SaveGamesFromAppListAsync(List<GameNamesAndPlatformID> gameList, string platformID, string platformName)
{
    List<App> metadataIdRequestGameNameList = BuildMetadataIdRequestGameNameList(gameList);
    List<string> platformGameListFromApplistReq = metadataIdRequestGameNameList.Select(app => app.ID).ToList();
    GamesResponse gamesResponse = await PostAppListAndGetResponse(metadataIdRequestGameNameList);
    
    if (gamesResponse is null)
    {
        this.LogError("Platform " + platformName + " - Request failure");
        return;
    }

    List<App> returnedMetaDataIdList = gamesResponse.GamesList;
        
    if (returnedMetaDataIdList.Count == 0)
    {
        this.LogError("Platform " + platformName + " - No metadata Id's found");
        return;
    }

    // The response replaces the shared list that ProcessGameChunks and GetMetaDataIdRequestList
    // iterate over.
    _steamGameList.Clear();
    _steamGameList.AddRange(returnedMetaDataIdList);
    // The returned list holds the IDs of every game in the response. The next call subtracts it
    // from the requested IDs to find the games the endpoint left out.
    List<string> platformGameListFromApplistResp = AddGamesWithoutMetaDataIdToDB(_steamGameList, platformID, platformName);
    AddGamesNotReturnedInAppListRespToDB(metadataIdRequestGameNameList, platformGameListFromApplistReq,
                                        platformGameListFromApplistResp, platformID, platformName);
    await ProcessGameChunks(platformID, platformName, returnedMetaDataIdList);
    // Clean up removed games
    _gamesLiteRepository.DeleteRemovedSteamGames();
}


        /// <summary>
        /// Wraps each platform game as an App whose ID is the platform game ID and whose
        /// FriendlyName is the game name. An entry that throws, such as a null one, is skipped, and
        /// at most three such exceptions are logged.
        /// </summary>
        private List<App> BuildMetadataIdRequestGameNameList(List<GameNamesAndPlatformID> gameList)
        {
            var metadataIdRequestGameNameList = new List<App>();
            int totalLogs = 3;
            this.LogInfo("Games returned from platform:");
            foreach (GameNamesAndPlatformID gameInfo in gameList)
            {
                try
                {
                    var gameNameInstance = new App
                    {
                        ID = gameInfo.PlatformGameID, // steam game id
                        FriendlyName = gameInfo.GameName
                    };
                    this.LogInfo("GameName:" + gameNameInstance.FriendlyName + ". GameID:" + gameNameInstance.ID);
                    metadataIdRequestGameNameList.Add(gameNameInstance);

                }
                catch (Exception e)
                {
                    if (totalLogs > 0)
                    {
                        totalLogs--;
                        this.LogException(e, methodName: nameof(BuildMetadataIdRequestGameNameList));
                    }
                }
            }
            return metadataIdRequestGameNameList;
        }

        /// <summary>
        /// Authorizes with Basic credentials built from a SecureString that CryptUtil.GetSecret
        /// assembles from two values chosen by the current server stack.
        /// </summary>
        private async Task<GamesResponse> PostAppListAndGetResponse(List<App> metadataIdRequestGameNameList)
        {
            SecureString gameLookupSecret = CryptUtil.GetSecret(new List<string>
                                     {
                                         LoginManager.GamesLookupA(_store.CurrentStack),
                                         GamesApiConfig.GamesLookupC(_store.CurrentStack)
                                     });
            return await CloudAPI.PostAppListToGetGameList(metadataIdRequestGameNameList,
                                                                new BasicAuthorizationProvider(gameLookupSecret, ""));
        }

        /// <summary>
        /// Builds the metadata credential once, then for each chunk of _steamGameList checks that
        /// the account is still linked before fetching and saving metadata. The lookup dictionary
        /// lives across all chunks.
        /// </summary>
        private async Task ProcessGameChunks(string platformID, string platformName, List<App> returnedMetaDataIdList)
        {
            var steamGameIDTempLookUp = new Dictionary<string, string>();

            SecureString metaDataSecret= CryptUtil.GetSecret(new List<string>
                                       {
                                           GamesApiConfig.GameDataA(_store.CurrentStack),
                                           GamesApiConfig.GameDataB(_store.CurrentStack),
                                           GamesApiConfig.GameDataC(_store.CurrentStack)
                                       });

            // Walks _steamGameList in steps of CHUNK_SIZE. With 45 entries, i is 0, 20 and 40,
            // giving metadata requests of at most 20, 20 and 5 IDs. _steamGameList is an instance
            // field that holds the Apps returned by the latest app-list response.
            for (int i = 0; i < _steamGameList.Count; i += CHUNK_SIZE)
            {
                // Adds this chunk's metadata-to-platform-ID pairs to the shared lookup and returns
                // the metadata IDs to request.
                List<string> metaDataIDRequestList = GetMetaDataIdRequestList(i, steamGameIDTempLookUp);
                // Checked again for every chunk. Because UnlinkPlatformBackendCall blanks the
                // stored ID, an unlink during the sync makes the remaining chunks skip saving.
                _ = GetGamePlatformIdFromPubCache(platformName).TryGetValue(platformName, out string linkedPlatformID);
                // A substring test: the stored ID must be non-empty and contain the ID this sync
                // started with.
                if (!string.IsNullOrEmpty(linkedPlatformID) && linkedPlatformID.Contains(platformID))//check if account is still linked
                {
                    this.LogInfo("Platform " + platformName + ", platformID:" + platformID +" still linked; fetch Metadata.");
                    // Chunks are awaited one after another, so requests never overlap.
                    await FetchAndSaveGameData(metaDataIDRequestList, metaDataSecret, platformID,
                                                        platformName, returnedMetaDataIdList, steamGameIDTempLookUp, i);
                }
                else
                {
                    this.LogInfo("Platform " + platformName + " - Account already unlinked, nothing to be saved.");
                }
            }
        }

        /// <summary>
        /// Collects the non-empty metadata IDs at positions startIndex up to startIndex plus 19,
        /// stopping at the list end. With 45 entries and startIndex 40, only positions 40 to 44 are
        /// read.
        /// </summary>
        private List<string> GetMetaDataIdRequestList(int startIndex, Dictionary<string, string> steamGameIdTempLookUp)
        {
            var metaDataIDRequestList = new List<string>();

            for (int j = startIndex; j < startIndex + CHUNK_SIZE && j < _steamGameList.Count; j++)
            {
                App temp_Game = _steamGameList[j];

                if (!string.IsNullOrEmpty(temp_Game.MetadataId)) //if has metadata id, put into request
                {
                    try
                    {
                        // Dictionary.Add throws on a repeated key. A second game with the same
                        // metadata ID, in this chunk or an earlier one, is therefore left out of
                        // the request, and the lookup keeps the first game's ID.
                        steamGameIdTempLookUp.Add(temp_Game.MetadataId, temp_Game.ID); //later for mapping purpose
                        metaDataIDRequestList.Add(temp_Game.MetadataId);
                    }
                    catch (ArgumentException)
                    {
                        //Happens when two games have the same metadata Id
                    }
                }
            }
            return metaDataIDRequestList;
        }

        /// <summary>
        /// Fetches extended game data for one chunk and saves it. A null result saves nothing. Any
        /// exception is logged and swallowed, so one failing chunk does not stop later chunks.
        /// </summary>
        private async Task FetchAndSaveGameData(List<string> metaDataIDRequestList,SecureString metaDataSecret,
                                                string platformID, string platformName,
                                                List<App> returnedMetaDataIdList,
                                                Dictionary<string, string> steamGameIDTempLookUp, int startIndex)
        {
            try
            {
                List<GameDataWithAdditionalPlatformInformation> returnedGameData = await CloudAPI
                                    .GetGamesMetadataAsGameDataExtended(metaDataIDRequestList,
                                            new BasicAuthorizationProvider(metaDataSecret, ""));
                
                if (returnedGameData is not null)
                {
                    List<GameDataWithAdditionalPlatformInformation> gameDataWithPlatformList = 
                        PrepareGameDataWithPlatformList(returnedGameData, returnedMetaDataIdList, 
                                                    steamGameIDTempLookUp, platformID, platformName);
                        
                    // A false result from the repository is logged with the chunk's start index.
                    // Later chunks still run.
                    if (!_gamesLiteRepository.AddGameDataExtended(gameDataWithPlatformList))
                    {
                        this.LogError(string.Format("Platform {0} - failed on chunk starting at index {1} " +
                                    "PlatformGameListDataRepository AddGameData Failure.", platformName, startIndex));
                    }
                }
            }
            catch (Exception e)
            {
                this.LogException(e, methodName: nameof(FetchAndSaveGameData));
            }
        }

        /// <summary>
        /// Attaches the Steam platform ID and per-game platform ID to each returned item, and fills
        /// in missing titles. The items are changed in place and returned in a new list.
        /// </summary>
        private List<GameDataWithAdditionalPlatformInformation> PrepareGameDataWithPlatformList(
                    List<GameDataWithAdditionalPlatformInformation> returnedGameData,
                    List<App> returnedMetaDataIdList,
                    Dictionary<string, string> steamGameIDTempLookUp, string platformID, string platformName)
        {
            var gameDataWithPlatformList = new List<GameDataWithAdditionalPlatformInformation>();
            foreach (GameDataWithAdditionalPlatformInformation gameDataItem in returnedGameData)
            {
                // The metadata ID is mapped back to the Steam game ID through the lookup. When no
                // mapping exists, GameId becomes an empty string.
                steamGameIDTempLookUp.TryGetValue(gameDataItem.MetadataId, out string platformGameID);
                var pi = new AdditionalPlatformInformation()
                {
                    Platform = GamePlatformName.Steam.ToString(),
                    PlatformId = platformID,
                    GameId = platformGameID ?? string.Empty
                };

                // A null title is taken from the app-list entry with the same metadata ID, with
                // special symbols removed and trimmed. It stays null when no entry matches.
                if (gameDataItem.GameTitle == null)
                {
                    App alreadyExistingGame = returnedMetaDataIdList.FirstOrDefault(i => i.MetadataId == gameDataItem.MetadataId);
                    string metadataIdGameName = alreadyExistingGame?.FriendlyName?.RemoveSpecialSymbols().Trim();
                    this.LogInfo("GameTitle is null for MetadataId: " + gameDataItem.MetadataId + ", Setting game name manually for: " + metadataIdGameName);
                    gameDataItem.GameTitle = metadataIdGameName;
                }
                // Replaces any platform information the response carried with this single entry.
                gameDataItem.AdditionalPlatformInformation = new List<AdditionalPlatformInformation>() { pi };
                gameDataWithPlatformList.Add(gameDataItem);
            }

            return gameDataWithPlatformList;
        }

        /// <summary>
        /// Saves, in one repository call, every game that has no metadata ID. It returns the IDs of
        /// all games in the list, with or without metadata.
        /// </summary>
        private List<string> AddGamesWithoutMetaDataIdToDB(List<App> platformGameList, string platformID, string platformName)
        {
            var gamesWithPlatformList = new List<GameDataWithPlatformList>();//contains platform information

            //gameslite
            List<string> gamesWithPlatformListGameLite = new List<string>();
            List<GameDataWithAdditionalPlatformInformation> gamesWithPlatformListGameLites = new List<GameDataWithAdditionalPlatformInformation>();

            for (int i = 0; i < platformGameList.Count; i++)
            {
                gamesWithPlatformListGameLite.Add(platformGameList[i].ID);
                if (string.IsNullOrEmpty(platformGameList[i].MetadataId))
                {
                    this.LogInfo(string.Format("No metadata ID found for game:{0}, Index: {1}, store it to the gamelist",
                        platformGameList[i].FriendlyName, i));
                    // Store all games info in one db for later searching
                    var gameToBeSavedToDB = new GameDataWithPlatformList
                    {
                        GameTitle = platformGameList[i].FriendlyName,
                    };
                    // Non-numeric IDs fall back to 0: "730" becomes 730, while "abc" becomes 0.
                    if (!int.TryParse(platformGameList[i].ID, out int gameId))
                    {
                        this.LogError("Error converting string to int. Setting gameID to 0.");
                        gameId = 0;
                    }
                    gameToBeSavedToDB.GameId = gameId;
                    // With no metadata ID available, the platform game ID is stored in its place.
                    gameToBeSavedToDB.MetadataId = platformGameList[i].ID;

                    // The Steam-specific fields are filled only when platformName equals the
                    // lowercase "steam".
                    if (platformName == GamePlatformLinkingHelper.Steam)
                    {
                        gameToBeSavedToDB.SteamId = platformID;
                        if (platformGameList[i].ID != null)
                        {
                            gameToBeSavedToDB.SteamGameId = platformGameList[i].ID;
                        }
                    }
                    // This list only drives the count checks and log lines. The repository
                    // receives gamesWithPlatformListGameLites.
                    gamesWithPlatformList.Add(gameToBeSavedToDB);
                    gamesWithPlatformListGameLites.Add(new GameDataWithAdditionalPlatformInformation
                    {
                        AdditionalPlatformInformation = new List<AdditionalPlatformInformation>() {new AdditionalPlatformInformation() {
                            Platform = platformName,
                            PlatformId = platformID,
                            GameId = platformGameList[i].ID,
                        }},
                        GameTitle = platformGameList[i].FriendlyName.RemoveSpecialSymbols().Trim(),
                        GameId = gameToBeSavedToDB.GameId,
                        MetadataId = gameToBeSavedToDB.MetadataId
                    });

                    this.LogInfo("GameTitle:" + gameToBeSavedToDB.GameTitle + ", added to the gamelist");
                }
            }

            this.LogInfo(string.Format("Games without MetadataId, count: {0}", gamesWithPlatformList.Count));

            if (gamesWithPlatformList.Count > 0)
            {
                this.LogInfo(string.Format("Add All Games without MetadataID to to DB, count: {0}", gamesWithPlatformList.Count));
                _gamesLiteRepository.UpdateOrAddGameNoMetadataId(gamesWithPlatformListGameLites);
            }

            return gamesWithPlatformListGameLite;
        }

        /// <summary>
        /// Saves the requested games that the app-list response did not return, using the names
        /// from the request. Any exception is logged with the platform name, and in that case
        /// nothing is saved.
        /// </summary>
        private void AddGamesNotReturnedInAppListRespToDB(List<App> metadataIdRequestGameNameList, List<string> platformGameListFromApplistReq, List<string> platformGameListFromApplistResp, string platformID, string platformName)
        {
            var gamesNotInAppListRespList = new List<GameDataWithPlatformList>();//contains platform information

            //gameslite
            List<GameDataWithAdditionalPlatformInformation> gamesWithPlatformListGameLites = new List<GameDataWithAdditionalPlatformInformation>();

            try
            {
                // Set difference with duplicates removed. A request of [10, 20, 30] and a response
                // of [10, 30] leave [20].
                List<string> gameIdNotReturnedInApplistResp =
                    platformGameListFromApplistReq.Except(platformGameListFromApplistResp).ToList();

                this.LogInfo(String.Format("count of games not returned by AppList: {0}", gameIdNotReturnedInApplistResp.Count));
                for (int i = 0; i < gameIdNotReturnedInApplistResp.Count; i++)
                {
                    this.LogInfo(String.Format("game not returned from Applist endpoint:{0}, Index: {1}, store it to the gamelist", gameIdNotReturnedInApplistResp[i], i));
                    // Searches linearly for the first request entry with that ID, then breaks, so
                    // each missing ID is saved once.
                    for (int j = 0; j < metadataIdRequestGameNameList.Count; j++)
                    {
                        var gameToBeSavedToDB = new GameDataWithPlatformList();
                        if (gameIdNotReturnedInApplistResp[i].Equals(metadataIdRequestGameNameList[j].ID))
                        {
                            gameToBeSavedToDB.GameTitle = metadataIdRequestGameNameList[j].FriendlyName;
                            if (!int.TryParse(metadataIdRequestGameNameList[j].ID, out int gameId))
                            {
                                this.LogError("Error converting string to int. Setting gameID to 0.");
                                gameId = 0;
                            }
                            gameToBeSavedToDB.GameId = gameId;
                            gameToBeSavedToDB.MetadataId = metadataIdRequestGameNameList[j].ID;

                            if (platformName == GamePlatformLinkingHelper.Steam)
                            {
                                gameToBeSavedToDB.SteamId = platformID;
                                if (metadataIdRequestGameNameList[j].ID != null)
                                {
                                    gameToBeSavedToDB.SteamGameId = metadataIdRequestGameNameList[j].ID;
                                }
                            }

                            this.LogInfo("GameTitle:" + gameToBeSavedToDB.GameTitle + ", added to the gamelist");
                            gamesNotInAppListRespList.Add(gameToBeSavedToDB);

                            gamesWithPlatformListGameLites.Add(new GameDataWithAdditionalPlatformInformation
                            {
                                AdditionalPlatformInformation = new List<AdditionalPlatformInformation>() {new AdditionalPlatformInformation() {
                                    Platform = platformName,
                                    PlatformId = platformID,
                                    GameId = metadataIdRequestGameNameList[j].ID,
                                }},
                                GameTitle = gameToBeSavedToDB.GameTitle.RemoveSpecialSymbols().Trim(),
                                GameId = gameToBeSavedToDB.GameId,
                                MetadataId = gameToBeSavedToDB.MetadataId
                            });
                            break;
                        }
                    }
                }

                if (gamesNotInAppListRespList.Count > 0)
                {
                    this.LogInfo(string.Format("Add All Games not returned from applist games endpoint to DB, count: {0}",
                        gamesNotInAppListRespList.Count));
                    // The whole batch goes to the repository in one call after the loops.
                    _gamesLiteRepository.UpdateOrAddGameNoMetadataId(gamesWithPlatformListGameLites);
                }
            }
            catch (Exception e)
            {
                this.LogError(platformName + " - Except Exception: " + e.ToString());
            }
        }

        /// <summary>
        /// Fills the shared dictionary with JSON sync data for each supported platform that has an
        /// ID, and an empty string for the rest. It returns the shared dictionary itself, not a
        /// copy. With the toggle off, or when the supported list cannot be fetched, the dictionary
        /// is returned unchanged.
        /// </summary>
        public virtual Dictionary<string, string> RetrieveSupportedLinkedPlatforms()
        {
            this.LogTrace("", nameof(RetrieveSupportedLinkedPlatforms));

            if (_featureToggle.ShouldEnableGamePlatformLinking())
            {
                //gets payloads
                SupportedPlatformsResponse platforms = GetListOfSupportedPlatforms();
                if (platforms != null)
                {
                    //get all supported platformIDs from local (if platformIDs exist)
                    Dictionary<string, string> pubCachedData = GetGamePlatformIdFromPubCache("all");

                    foreach (string supportedPlatform in platforms.Supported)
                    {
                        // Keys in the stored data are lowercase, so the endpoint's platform name
                        // is lowercased for the lookup. Dictionary keys stay as the endpoint
                        // spells them.
                        _ = pubCachedData.TryGetValue(supportedPlatform.ToLower(), out string platformID);
                        if(string.IsNullOrEmpty(platformID))
                        {
                            _ = GetGamePlatformId(supportedPlatform.ToLower()).TryGetValue(supportedPlatform.ToLower(), out platformID);
                            if (string.Compare(supportedPlatform, Steam, true) == 0)
                            {
                                // The backend ID is written to storage even when empty. Because
                                // blank IDs are skipped on read, later calls query the backend
                                // again until a real ID is stored.
                                GamePlatformPublisherStorage.Instance.WriteGamePlatformInfo(GamePlatformName.Steam.ToString(), platformID);
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(platformID))
                        {
                            string steamPersonaName = string.Empty;
                            // The persona name is fetched only for Steam. If the backend map has
                            // no "steam" entry, TryGetValue resets steamPersonaName to null, and
                            // the sync info then carries a null Username.
                            if (string.Compare(supportedPlatform, Steam, true) == 0
                               && GetPlatformPersonaName(Steam).TryGetValue(Steam, out steamPersonaName))
                            {
                                GamePlatformPublisherStorage.Instance.WritePersonaName(GamePlatformName.Steam.ToString(), steamPersonaName);
                            }

                            //check which platformID != "null" to determine account is logged in/out
                            string supportedPlatformsJSON = JsonConvert.SerializeObject(GetPlatformSyncInfo(supportedPlatform, steamPersonaName));
                            // The indexer replaces an entry stored by an earlier call on the same
                            // instance. The dictionary is not cleared in this method.
                            GetSupportedLinkedPlatforms()[supportedPlatform] = supportedPlatformsJSON;
                        }
                        else
                        {
                            // non-linked platform
                            GetSupportedLinkedPlatforms()[supportedPlatform] = string.Empty;
                        }
                    }
                }
                else
                {
                    this.LogError("Getting supported platforms returned null", nameof(RetrieveSupportedLinkedPlatforms));
                }
            }
            else
            {
                this.LogError("PlatformLinking feature not supported", nameof(RetrieveSupportedLinkedPlatforms));
            }

            return GetSupportedLinkedPlatforms();
        }
        /// <summary>
        /// Chooses the Dev or Staging endpoint by server stack and uses the production endpoint for
        /// every other stack. It returns the parsed list on HTTP 200 and null otherwise.
        /// </summary>
        public virtual SupportedPlatformsResponse GetListOfSupportedPlatforms()
        {
            this.LogTrace("", nameof(GetListOfSupportedPlatforms));

            var httpRequestBuilder = new HttpRequestBuilder();
            CommonStore s = new CommonStore();
            if (s.CurrentServerStack == ServerStack.Dev)
            {
                httpRequestBuilder.Endpoint = PrimeModuleStatics.SupportedPlatformsLinkDev;
            }
            else if (s.CurrentServerStack == ServerStack.Staging)
            {
                httpRequestBuilder.Endpoint = PrimeModuleStatics.SupportedPlatformsLinkStg;
            }
            else
            {
                httpRequestBuilder.Endpoint = PrimeModuleStatics.SupportedPlatformsLinkProd;
            }

            SupportedPlatformsResponse supportedPlatforms = HttpRequestHelper.GetData<SupportedPlatformsResponse>(httpRequestBuilder, out HttpStatusCode statusCode);
            if (statusCode == HttpStatusCode.OK)
            {
                foreach (string supportedPlatform in supportedPlatforms.Supported)
                {
                    this.LogInfo("Supported apps from S3, " + supportedPlatform, nameof(GetListOfSupportedPlatforms));
                }
                return supportedPlatforms;
            }
            this.LogError(string.Format("Unable to get supported platforms. Code: {0}", statusCode), nameof(GetListOfSupportedPlatforms));
            return null;
        }

        /// <summary>
        /// Resolves the platform ID from storage or the backend and re-imports games through
        /// SetSteamGameListAsync, whatever platform name is given. It returns false when the toggle
        /// is off, no ID is found, or anything throws.
        /// </summary>
        public virtual async Task<bool> ResyncPlatformAsync(string platform)
        {
            try
            { 
                this.LogInfo("start to resync platform: " + platform, nameof(ResyncPlatformAsync));
                _eventAggregator.GetEvent<ResyncGamePlatformStartedEvent>().Publish(platform);
                platform = platform.ToLower();
                if (_featureToggle.ShouldEnableGamePlatformLinking())
                {
                    _ = GetGamePlatformIdFromPubCache(platform).TryGetValue(platform, out string platformId);
                    if (string.IsNullOrWhiteSpace(platformId))
                    {
                        _ = GetGamePlatformId(platform).TryGetValue(platform, out platformId);
                    }

                    if (!string.IsNullOrWhiteSpace(platformId))
                    {
                        return await SetSteamGameListAsync(platformId);
                    }
                }
                else
                {
                    this.LogError("PlatformLinking feature not supported", nameof(ResyncPlatformAsync));
                }

                return false;
            }
            catch (Exception e)
            {
                this.LogException(e, methodName: nameof(ResyncPlatformAsync));
                return false;
            }
            finally
            {
                // Runs on every path, including exceptions, so a started event is always followed
                // by a completed event.
                _eventAggregator.GetEvent<ResyncGamePlatformCompletedEvent>().Publish(platform);
            }
        }

        /// <summary>
        /// Queries the platform-ID endpoint with the session's Bearer token and the lowercased
        /// name. It returns the backend's map on HTTP 200 and an empty dictionary on other
        /// statuses.
        /// </summary>
        public Dictionary<string, string> GetGamePlatformId(string platformName)
        {
            IXVEVO.Omen.Core.Common.Extensions.LoggingExtensions.LogInfo((object)this, "PlatformName:" + platformName, nameof(GetGamePlatformId));
            var httpRequestBuilder = new HttpRequestBuilder();

            SessionTokens s = new AppSettingsHelper().GetSessionTokens();
            var authProvider = new AuthProvider(s.AccessToken, "Bearer", s.RefreshToken, false);
            httpRequestBuilder.AuthProvider = authProvider;
            httpRequestBuilder.Endpoint = _store.GetPlatformIdUrl.URL + "?platform=" + platformName.ToLower();

            Dictionary<string, string> platformGameID = HttpRequestHelper.GetData<Dictionary<string, string>>(httpRequestBuilder, out HttpStatusCode statusCode);
            if (statusCode == HttpStatusCode.OK)
            {
                return platformGameID;
            }
            this.LogError(string.Format("Unable to GetGamePlatformId. Code: {0}", statusCode), nameof(GetGamePlatformId));
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Same request pattern as GetGamePlatformId, against the persona URL. Other statuses yield
        /// an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetPlatformPersonaName(string platformName)
        {
            this.LogTrace("", nameof(GetPlatformPersonaName));

            var httpRequestBuilder = new HttpRequestBuilder();

            SessionTokens s = new AppSettingsHelper().GetSessionTokens();
            var authProvider = new AuthProvider(s.AccessToken, "Bearer", s.RefreshToken, false);
            httpRequestBuilder.AuthProvider = authProvider;
            httpRequestBuilder.Endpoint = _store.GetPlatformPersonaUrl.URL + "?platform=" + platformName.ToLower();

            Dictionary<string, string> platformPersonaName = HttpRequestHelper.GetData<Dictionary<string, string>>(httpRequestBuilder, out HttpStatusCode statusCode);
            if (statusCode == HttpStatusCode.OK)
            {
                return platformPersonaName;
            }
            this.LogError(string.Format("Unable to GetPlatformPersonaName. Code: {0}", statusCode), nameof(GetPlatformPersonaName));
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Reads stored platform IDs from GamePlatformPublisherStorage into a map with lowercase
        /// keys, leaving out blank values. An unknown name gives an empty map. An exception is
        /// logged and the entries gathered so far are returned.
        /// </summary>
        public Dictionary<string, string> GetGamePlatformIdFromPubCache(string platformName)
        {
            this.LogInfo("Get " + platformName + " Platform ID from PubCache", nameof(GetGamePlatformIdFromPubCache));
            Dictionary<string, string> platformLinkedStorage = new Dictionary<string, string>();
            try
            { 
                string platformId;
                // Only the exact lowercase "all" selects every GamePlatformName value. "ALL" is
                // parsed as a platform name instead.
                if ("all".Equals(platformName))
                {
                    foreach (GamePlatformName pn in Enum.GetValues(typeof(GamePlatformName)).Cast<GamePlatformName>())
                    {
                        platformId = GamePlatformPublisherStorage.Instance.ReadGamePlatformInfo(pn.ToString());
                        if (!string.IsNullOrWhiteSpace(platformId))
                        {
                            platformLinkedStorage.Add(pn.ToString().ToLower(), platformId);
                        }
                    }
                }
                else
                {
                    // The parse ignores case, and the key is the lowercased input, so "STEAM" is
                    // stored under "steam".
                    if (Enum.TryParse<GamePlatformName>(platformName, true, out GamePlatformName pn))
                    {
                        string platform = GamePlatformPublisherStorage.Instance.ReadGamePlatformInfo(pn.ToString());
                        if (!string.IsNullOrWhiteSpace(platform))
                        {
                            platformLinkedStorage.Add(platformName.ToLower(), platform);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                this.LogInfo("Platform Name not matching to set in pubcache " + platformName + "; Exception:" + e.ToString(), nameof(GetGamePlatformIdFromPubCache));
            }

            return platformLinkedStorage;
        }

        /// <summary>
        /// Sets the stop flag before closing, so StartListenerLoop's condition ends any further
        /// retries. The next PlatformLinkHandler call clears the flag again.
        /// </summary>
        public void CancelPortListener()
        {
            _killPortRetry = true;
            StopListening();
        }

        /// <summary>
        /// Builds the record serialized into the supported-platforms dictionary. PlatformID holds
        /// the platform name, not an account ID. LastSyncedDate uses local time, and the status
        /// starts at FetchGameMetadata with FirstSync set.
        /// </summary>
        private PlatformSyncData GetPlatformSyncInfo(string supportedPlatform, string personaName)
        {
            this.LogTrace("", nameof(GetPlatformSyncInfo));

            return new PlatformSyncData
            {
                UserID = AccountPublisherStorage.Instance.ReadAccountInfo().UserId,
                PlatformID = supportedPlatform,
                Username = personaName,
                LastSyncedDate = DateTime.Now,
                Status = (int)SyncStatus.FetchGameMetadata,
                FirstSync = true
            };
        }
    }
}

/*
 * Client for a challenge-and-prize RPC service. Each operation builds a JSON-RPC 2.0 request
 * through BuildJSONRequest and posts it to the single UrlRPC chosen from the environment, then
 * reports the outcome by return value or through a caller-supplied callback, firing Try, Succeed
 * and Fail data-layer events through VsCallbackManager along the way. The login paths (GetCodeURL
 * plus ConfirmAuthentication, ThirdPartyAuth, or the authless player calls) fill SaveData and
 * write it to a local file. Sessions are opened by CreateSessionInline or AuthlessSessionStart,
 * and later requests carry the resulting SessionId. Most session-bound calls go through retry
 * helpers: a session error rebuilds the session once and resends, and an authentication error
 * calls VsCallbackManager.RequestReauthentication. Joining or fetching challenges fills
 * ActiveChallenges, and PostProgressEvent sends gameplay events only while that list is non-empty.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Foundation;
using Windows.Storage;
using Windows.Web.Http;
using Windows.Web.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Windows.Devices.Geolocation;

namespace Versus
{
    public class VersusManager
    {
        /// <summary>
        /// Last position read from the device's Geolocator. It is only assigned when access is
        /// allowed, so after a later denial the older position is still checked for accuracy and
        /// sent as the session location.
        /// </summary>
        Geoposition Geoposition;
        /// <summary>
        /// Set once in the constructor. Every post in this class goes to this one URL, and the
        /// JSON-RPC method name picks the operation.
        /// </summary>
        Uri UrlRPC;
        /// <summary>
        /// Sent as applicationId on almost every request. BuildJSONRequest also reuses it as the
        /// JSON-RPC id, and ExampleChallenges sends it as gameId.
        /// </summary>
        string ApplicationId;
        /// <summary>
        /// Read only in the constructor, where it selects UrlRPC.
        /// </summary>
        VsEnvironmentType EnvironmentType;
        /// <summary>
        /// Event names sent whenever a session is created by CreateSessionInline or
        /// AuthlessSessionStart. _updateSession replaces the array when it is given new names, so
        /// later session creations send the replacement.
        /// </summary>
        string[] EventNames;
        /// <summary>
        /// Birthdate already formatted by GetFormattedBirthdate. It is set only when a caller
        /// passes a date, so a later GetCodeURL or ThirdPartyAuth call without one resends the
        /// earlier value. Logout clears it.
        /// </summary>
        string Birthdate;
        /// <summary>
        /// Random GUID string that each GetCodeURL call creates and sends as authToken.
        /// ConfirmAuthentication falls back to it when SaveData holds no account token. Logout
        /// clears it.
        /// </summary>
        string GeneratedToken;
        /// <summary>
        /// Token of the current play session. CreateSessionInline, the authless session handler and
        /// the update-session handler write it. Challenge, prize, event and phone requests read it,
        /// and the retry helpers copy it back into a request after rebuilding a session.
        /// </summary>
        string SessionId;
        /// <summary>
        /// Both language fields are read when each request object is built. A request built before
        /// SetLanguage runs therefore sends whatever these held at that moment.
        /// </summary>
        public string AppDefaultLanguage;
        public string UserPreferredLanguage;
        /// <summary>
        /// Persisted identity: account id, account token, external player id and tracking id. It is
        /// null until Load finds a file or an auth or tracking handler creates it. Save writes it
        /// to versus.gd, and Logout resets it to null.
        /// </summary>
        VsSaveData SaveData;
        /// <summary>
        /// Held only in memory. GetCodeURL refuses to run until AcceptAgreements sets it.
        /// </summary>
        bool AreAgreementsAccepted;
        /// <summary>
        /// Challenges known locally to be joined. A successful GetActiveChallenges replaces the
        /// whole list, and each JoinChallenge response appends one entry. PostProgressEvent sends
        /// nothing while this is null or empty.
        /// </summary>
        List<VsChallenge> ActiveChallenges;
        /// <summary>
        /// Start events queued by StartEvent and consumed by EndEventAndPost. Several entries may
        /// share one event name; they are matched in the order they were added.
        /// </summary>
        List<VsJSONProgressEvent> PlaysessionStartEvents = new List<VsJSONProgressEvent>();

        /// <summary>
        /// This property is only valid after the CheckRegion async method is called and completed
        /// </summary>
        public bool ValidRegionConfirmed { get; private set; }

        /// <summary>
        /// This property is only valid after the CheckRegion async method is called and completed
        /// </summary>
        public string Country { get; private set; }

        /// <summary>
        /// This property is only valid after the CheckRegion async method is called and completed
        /// </summary>
        public string Location { get; private set; }

        /// <summary>
        /// Version of the SDK
        /// </summary>
        public VsSDKVersion SDKVersion { get; private set; }

        /// <summary>
        /// Type of the SDK: To be used internally ONLY
        /// </summary>
        public string SDKType { get; private set; }

        /// <summary>
        /// Both properties read from SaveData and return null when no save data is loaded.
        /// CreateSessionInline sends these two values to identify the account and player.
        /// </summary>
        public string ExternalPlayerId { get { return SaveData == null ? null : SaveData.externalPlayerId; } }
        public string TokenAccount { get { return SaveData == null ? null : SaveData.accountToken; } }
        /// <summary>
        /// Id of the current application use, taken from the last successful TrackOpen response. It
        /// is not persisted.
        /// </summary>
        public string ApplicationUseId { get; private set; }

        /// <summary>
        /// Configures JSON defaults, the SDK identity and the RPC URL from the settings, and passes
        /// the callbacks on. It then starts the registration check and open tracking without
        /// awaiting either, so construction returns before any response arrives.
        /// </summary>
        public VersusManager(VsSettings _settings)
        {
            // JsonConvert.DefaultSettings is process-wide. Any JsonConvert call without explicit
            // settings, including SerializeObject in Save, writes indented JSON and leaves out
            // fields that are null or hold their type's default value, such as false or zero.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings() { Formatting = Newtonsoft.Json.Formatting.Indented, NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore };

            ApplicationId = _settings.ApplicationId;
            EnvironmentType = _settings.EnvironmentType;
            EventNames = _settings.EventNames;
            // The SDK version and type fixed here are attached as sdkVersion and sdk to the
            // requests built later.
            SDKVersion = new VsSDKVersion("3.0.1");
            SDKType = "custom01";

            // Exactly one of these four environment values selects the URL. Any other
            // EnvironmentType value leaves UrlRPC null.
            if (EnvironmentType == VsEnvironmentType.Localhost)
            {
                UrlRPC = new Uri("http://localhost:4000/rpc");
            }
            else if (EnvironmentType == VsEnvironmentType.QA)
            {
                UrlRPC = new Uri("https://rpc-qa.challenge-platform.example/rpc");
            }
            else if (EnvironmentType == VsEnvironmentType.Sandbox)
            {
                UrlRPC = new Uri("https://rpc-sandbox.challenge-platform.example/rpc");
            }
            else if (EnvironmentType == VsEnvironmentType.Production)
            {
                UrlRPC = new Uri("https://rpc-prod.challenge-platform.example/rpc");
            }

            // The geoposition and reauthentication callbacks from the settings go to
            // VsCallbackManager before any request starts. GetGeoposition and
            // HandleAuthenticationError later reach the host through
            // VsCallbackManager.RequestGeoposition and RequestReauthentication.
            VsCallbackManager.Set(_settings.GeopositionCallback);
            VsCallbackManager.Set(_settings.ReauthenticationNeededCallback);

            // OnRegistrationCheck is the callback, so ValidRegionConfirmed, Country and Location
            // keep their defaults until the response arrives. If the request throws, they are
            // filled from a default result.
            RegistrationCheck(OnRegistrationCheck);
            // TrackOpenAndAlias awaits Load before anything else. SaveData may therefore still be
            // null right after construction, and ExternalPlayerId and TokenAccount return null
            // until the file has been read.
            TrackOpenAndAlias();
        }

        /// <summary>
        /// Call this method after constructing the VersusManager and before using any other VersusManager methods
        /// </summary>
        /// <param name="_appDefaultLanguage">The default language of the developer's application.</param>
        /// <param name="_userPreferredLanguage">The preferred language of the app user. NULL by default.</param>
        public void SetLanguage(string _appDefaultLanguage, string _userPreferredLanguage)
        {
            // Only stores the values. Nothing is sent until the next request is built with them.
            AppDefaultLanguage = _appDefaultLanguage;
            UserPreferredLanguage = _userPreferredLanguage;
        }

        /// <summary>
        /// Asks the platform for location access and, when access is allowed, reads a fresh
        /// position into Geoposition. If no usable position results, or any step throws,
        /// VsCallbackManager.RequestGeoposition is called instead. The method never throws and
        /// returns nothing, so callers read the Geoposition field after awaiting it.
        /// </summary>
        async Task GetGeoposition()
        {
            try
            {
                GeolocationAccessStatus accessStatus = await Geolocator.RequestAccessAsync();

                if (accessStatus == GeolocationAccessStatus.Allowed)
                {
                    Geolocator geolocator = new Geolocator();
                    Geoposition = await geolocator.GetGeopositionAsync();
                }

                // This check also runs when access was denied, so an earlier position with a known
                // source still counts as sufficient and no request for a position is made.
                if (!await IsGeolocationAccuracySufficient())
                    VsCallbackManager.RequestGeoposition();
            }
            catch
            {
                VsCallbackManager.RequestGeoposition();
            }
        }

        /// <summary>
        /// Declared async but awaits nothing, so it finishes synchronously. Satellite, cellular,
        /// WiFi and IP-address sources pass. Unknown, any PositionSource value the switch does not
        /// list, and a null Geoposition all return false.
        /// </summary>
        async Task<bool> IsGeolocationAccuracySufficient()
        {
            if (Geoposition == null)
                return false;

            switch (Geoposition.Coordinate.PositionSource)
            {
                case PositionSource.Unknown:
                    return false;
                case PositionSource.Satellite:
                    return true;
                case PositionSource.Cellular:
                    return true;
                case PositionSource.WiFi:
                    return true;
                case PositionSource.IPAddress:
                    return true;
            }

            return false;
        }

        // ==================================================
        //  AUTHENTICATION
        // ==================================================

        public async Task<VsApplicationInfo> GetApplicationInfo()
        {
            // Posts once, with no retry loop and no session token. Any exception, including a
            // non-success HTTP status raised by EnsureSuccessStatusCode, produces an empty
            // VsApplicationInfo instead of propagating.
            JSONRequest<JSONParamsApplicationInfo> json_request = BuildJSONRequest<JSONParamsApplicationInfo>(VsEndpointIdentity.ApplicationInfo);
            json_request.@params = new JSONParamsApplicationInfo() { applicationId = ApplicationId, sdk = SDKType };

            HttpJsonContent content = VsJson.PrepJsonRequest(json_request);

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    VsCallbackManager.Call(VsDataLayerAction.ApplicationInfo, TrySucceedFail.Try);
                    HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);
                    response.EnsureSuccessStatusCode();
                    // Succeed fires as soon as the status check passes, before the body is parsed.
                    // If parsing then throws, the catch also fires Fail for the same action.
                    VsCallbackManager.Call(VsDataLayerAction.ApplicationInfo, TrySucceedFail.Succeed);
                    JSONResponse<JSONResultApplicationInfo> jrApplicationInfo = JsonConvert.DeserializeObject<JSONResponse<JSONResultApplicationInfo>>(response.Content.ToString());

                    // The SDK version fixed in the constructor is passed along with the server
                    // result.
                    return new VsApplicationInfo(jrApplicationInfo.result, SDKVersion);
                }
            }
            catch
            {
                VsCallbackManager.Call(VsDataLayerAction.ApplicationInfo, TrySucceedFail.Fail);
                return new VsApplicationInfo();
            }
        }

        /// <summary>
        /// Produces a four-digit year, two-digit month and two-digit day joined by hyphens. The
        /// invariant culture keeps the current culture from changing the calendar or the digits.
        /// </summary>
        string GetFormattedBirthdate(DateTime dt_birthdate)
        {
            return dt_birthdate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns a VsCodeUrls that holds either the login URL and final redirect URL, or an error
        /// message; it never throws. Each call replaces GeneratedToken, so ConfirmAuthentication
        /// can only use the token from the most recent call.
        /// </summary>
        public async Task<VsCodeUrls> GetCodeURL(DateTime? dt_birthdate = null)
        {
            if (!AreAgreementsAccepted)
            {
                return new VsCodeUrls("Versus Agreements have not been accepted yet!");
            }

            // Without a birthdate argument, the value from an earlier GetCodeURL or ThirdPartyAuth
            // call is sent, or null if none was ever given.
            if (dt_birthdate.HasValue)
            {
                Birthdate = GetFormattedBirthdate(dt_birthdate.Value);
            }

            // A new token is made for each call. It is sent here and reused by
            // ConfirmAuthentication when SaveData has no account token.
            GeneratedToken = Guid.NewGuid().ToString();

            JSONRequest<JSONParamsCodeURL> jsonRequest = BuildJSONRequest<JSONParamsCodeURL>(VsEndpointIdentity.GetCodeURL);
            jsonRequest.@params = new JSONParamsCodeURL() { applicationId = ApplicationId, authToken = GeneratedToken, birthdate = Birthdate, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            HttpJsonContent content = VsJson.PrepJsonRequest(jsonRequest);

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);
                    // Unlike the retry helpers, this path checks the HTTP status. A non-success
                    // status is reported with the same generic message as a network failure.
                    response.EnsureSuccessStatusCode();
                    JSONResponseCodeURL jsonResponse = JsonConvert.DeserializeObject<JSONResponseCodeURL>(response.Content.ToString());

                    return new VsCodeUrls(jsonResponse.result.url, jsonResponse.result.finalRedirectUrl);
                }
            }
            catch
            {
                return new VsCodeUrls("HTTP request was not successful");
            }
        }

        /// <summary>
        /// Allows developer handshake directly into Versus Challenges without using Auth Code
        /// </summary>
        public async void ThirdPartyAuth(string _userToken, DateTime? dt_birthdate = null, CallbackRpcResultStruct<JSONResponseHandshake> _callback = null)
        {
            // Callers cannot await this async void method, so the outcome reaches them only
            // through _callback. Load runs first, so a previously saved SaveData is in memory
            // before the handler overwrites its account fields.
            await Load();

            if (_callback == null)
            {
                // NullRod does nothing, which lets the handler invoke the callback without null
                // checks.
                _callback = NullRod;
            }

            if (dt_birthdate.HasValue)
            {
                Birthdate = GetFormattedBirthdate(dt_birthdate.Value);
            }

            var jsonRequest = BuildJSONRequest<JSONParamsHandshake>(VsEndpointIdentity.Handshake);
            jsonRequest.@params = new JSONParamsHandshake() { userToken = _userToken, applicationId = ApplicationId, birthdate = Birthdate, sdk = SDKType, sdkVersion = SDKVersion };

            VsJson.PrepJsonRequest(jsonRequest);

            // Makes a single attempt with no session rebuild. A parsed response, error or not,
            // goes to HandleResponse_ThirdPartyAuth, while an exception sends requestFailed with a
            // default result straight to _callback.
            CallEndpointWithHandler_NoErrorHandling(_callback, jsonRequest, HandleResponse_ThirdPartyAuth, VsDataLayerAction.Handshake);
        }

        /// <summary>
        /// Runs only when a response was parsed. An error or a null players array goes straight
        /// back to the callback. Otherwise the account id, token and first player's external id are
        /// stored and written to disk, the tracking id is aliased to the account, and a session is
        /// created. The callback then gets the session-creation status together with the handshake
        /// result.
        /// </summary>
        async void HandleResponse_ThirdPartyAuth(JSONResponse<JSONResponseHandshake> _response, CallbackRpcResultStruct<JSONResponseHandshake> _callback)
        {
            NetRequestStatus netRequestStatus = new NetRequestStatus() { error = _response.error };
            var result = _response.result;
            if (netRequestStatus.HasError)
            {
                _callback.Invoke(netRequestStatus, result);
                return;
            }

            if (_response.result.players == null)
            {
                _callback.Invoke(new NetRequestStatus("User has no players"), result);
                return;
            }

            // SaveData may still be null here when Load found no file, so it is created before any
            // field is set.
            if (SaveData == null)
            {
                SaveData = new VsSaveData();
            }
            SaveData.accountId = _response.result.account.id;
            SaveData.accountToken = _response.result.token;
            SaveData.externalPlayerId = _response.result.players[0].externalPlayerId;
            
            await Save();

            // TrackAlias sends nothing when no tracking id has been stored, which is the case
            // before any TrackOpen response has been saved.
            TrackAlias(SaveData.trackingId, SaveData.accountId);

            netRequestStatus = await CreateSessionInline();
            _callback.Invoke(netRequestStatus, result);
        }

        /// <summary>
        /// Every call sends a new random GUID as accountId, and the reply decides which account id
        /// is saved. No geolocation or session is involved in this step.
        /// </summary>
        public void AuthlessPlayerCreate(string _externalPlayerId, DateTime _birthdate, CallbackRpcResultStruct<JSONResultAuthlessCreatePlayer> _callback)
        {
            JSONRequest<JSONParamsAuthlessPlayerCreate> request = BuildJSONRequest<JSONParamsAuthlessPlayerCreate>(VsEndpointIdentity.AuthlessPlayerCreate);
            request.@params = new JSONParamsAuthlessPlayerCreate() { applicationId = ApplicationId, accountId = Guid.NewGuid().ToString(), birthdate = GetFormattedBirthdate(_birthdate), externalPlayerId = _externalPlayerId, sdk = SDKType, sdkVersion = SDKVersion };

            VsJson.PrepJsonRequest(request);

            CallEndpointWithHandler_NoErrorHandling(_callback, request, HandleResponse_AuthlessPlayerCreate, VsDataLayerAction.AuthlessPlayerCreate);
        }

        /// <summary>
        /// On success, this records accountId and externalPlayerId but no account token, so
        /// TokenAccount keeps whatever SaveData held before. The file write is awaited and the
        /// alias request is started before the callback runs. No session is created here;
        /// AuthlessSessionStart does that.
        /// </summary>
        async void HandleResponse_AuthlessPlayerCreate(JSONResponse<JSONResultAuthlessCreatePlayer> _response, CallbackRpcResultStruct<JSONResultAuthlessCreatePlayer> _callback)
        {
            NetRequestStatus netRequestStatus = new NetRequestStatus() { error = _response.error };

            var result = _response.result;
            if (netRequestStatus.HasError)
            {
                _callback.Invoke(netRequestStatus, result);
                return;
            }

            if (SaveData == null)
            {
                SaveData = new VsSaveData();
            }
            SaveData.accountId = _response.result.accountId;
            SaveData.externalPlayerId = _response.result.externalPlayerId;

            await Save();

            TrackAlias(SaveData.trackingId, SaveData.accountId);

            _callback.Invoke(netRequestStatus, _response.result);
        }

        /// <summary>
        /// Returns the player, or null on any failure, including a non-success HTTP status.
        /// ManageSaveData awaits it to refresh the saved ids.
        /// </summary>
        public async Task<VsPlayer> AuthlessPlayerInfo(string _externalPlayerId)
        {
            JSONRequest<JSONParamsAuthlessPlayerInfo> json_request = BuildJSONRequest<JSONParamsAuthlessPlayerInfo>(VsEndpointIdentity.AuthlessPlayerInfo);
            json_request.@params = new JSONParamsAuthlessPlayerInfo() { applicationId = ApplicationId, externalPlayerId = _externalPlayerId, sdk = SDKType, sdkVersion = SDKVersion };

            HttpJsonContent content = VsJson.PrepJsonRequest(json_request);
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    VsCallbackManager.Call(VsDataLayerAction.AuthlessPlayerInfo, TrySucceedFail.Try);
                    HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);
                    response.EnsureSuccessStatusCode();
                    VsCallbackManager.Call(VsDataLayerAction.AuthlessPlayerInfo, TrySucceedFail.Succeed);
                    JSONResponse<VsPlayer> resultplayer = JsonConvert.DeserializeObject<JSONResponse<VsPlayer>>(response.Content.ToString());
                    return resultplayer.result;
                }
            }
            catch
            {
                VsCallbackManager.Call(VsDataLayerAction.AuthlessPlayerInfo, TrySucceedFail.Fail);
                return null;
            }
        }

        /// <summary>
        /// Forwards the response's error and result to the callback unchanged.
        /// </summary>
        void HandleResponse_AuthlessPlayerInfo(JSONResponse<VsPlayer> _response, CallbackRpcResultStruct<VsPlayer> _callback)
        {
            NetRequestStatus netRequestStatus = new NetRequestStatus() { error = _response.error };
            _callback.Invoke(netRequestStatus, _response.result);
        }

        /// <summary>
        /// Makes sure SaveData exists. Only when the stored external player id differs from the one
        /// given does it look the player up and copy both ids. A failed lookup leaves the old ids
        /// in place, and nothing is written to disk here.
        /// </summary>
        async Task ManageSaveData(string externalPlayerId)
        {
            if (SaveData == null)
            {
                SaveData = new VsSaveData();
            }

            if (SaveData.externalPlayerId != externalPlayerId)
            {
                VsPlayer player = await AuthlessPlayerInfo(externalPlayerId);
                if (player == null)
                    return;
                SaveData.externalPlayerId = player.externalPlayerId;
                SaveData.accountId = player.accountId;
            }
        }

        /// <summary>
        /// Begins an authless session
        /// </summary>
        /// <param name="_externalPlayerId">Unique identifier of the player, from the developers point of view</param>
        /// <param name="_callback">This delegate is the method that will be called once the RPC response is received with the results of the request</param>
        public async Task AuthlessSessionStart(string _externalPlayerId, CallbackRpcResultStruct<JSONResultSession> _callback)
        {
            // Geolocation runs before the request is built so the session carries the newest
            // position. The request itself is started without being awaited, so the returned Task
            // completes before the response arrives and the result reaches the caller only through
            // _callback.
            await GetGeoposition();
            VsJSONLocation userLocation;
            if (Geoposition != null)
            {
                userLocation = new VsJSONLocation(Geoposition);
            }
            else
            {
                // Without any position, the location is sent with both coordinates set to zero.
                userLocation = new VsJSONLocation(0f, 0f);
            }

            // Awaited so that SaveData matches _externalPlayerId before the request is built.
            await ManageSaveData(_externalPlayerId);
            var json_request = BuildJSONRequest<JSONParamsAuthlessSessionStart>(VsEndpointIdentity.AuthlessSessionStart);
            json_request.@params = new JSONParamsAuthlessSessionStart() { applicationId = ApplicationId, externalPlayerId = _externalPlayerId, location = userLocation, eventNames = EventNames, sdk = SDKType, sdkVersion = SDKVersion };

            VsJson.PrepJsonRequest(json_request);

            CallEndpointWithHandler_NoErrorHandling(_callback, json_request, HandleResponse_AuthlessSessionStart, VsDataLayerAction.AuthlessSessionStart);
        }

        /// <summary>
        /// Stores the new session id only when the response has no error, then passes the response
        /// on. An error leaves SessionId unchanged.
        /// </summary>
        void HandleResponse_AuthlessSessionStart(JSONResponse<JSONResultSession> _response, CallbackRpcResultStruct<JSONResultSession> _callback)
        {
            NetRequestStatus _request_result = new NetRequestStatus() { error = _response.error };
            var result = _response.result;
            if (_request_result.HasError)
            {
                _callback.Invoke(_request_result, result);
                return;
            }
            SessionId = result.sessionId;

            _callback.Invoke(_request_result, _response.result);
        }

        /// <summary>
        /// A "Thumbs Up/Thumbs Down" method utilized by the developer to confirm to VS that the player has completed the account creation process with the application
        /// </summary>
        /// <returns>Successful - will return false if there is an error in the database.  True if successful</returns>
        public async Task<NetRequestStatus> ConfirmAuthentication()
        {
            //Start the deveoper storage waiting until the cache file is loaded.
            await Load();

            /**
             * Slightly hacky way of getting the token from third party auth and phone auth in a similar
             * way to how exchanging the auth code in app does it.
             */
            string taToken = SaveData != null && SaveData.accountToken != null ? SaveData.accountToken : GeneratedToken;
            // With neither a saved account token nor a GeneratedToken from GetCodeURL, no request
            // is sent.
            if (taToken == null)
            {
                return new NetRequestStatus("Account token not provided");
            }

            JSONRequest<JSONParamsConfirmAuthentication> jsonRequest = BuildJSONRequest<JSONParamsConfirmAuthentication>(VsEndpointIdentity.Login);
            jsonRequest.@params = new JSONParamsConfirmAuthentication() { applicationId = ApplicationId, accountToken = taToken, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            HttpJsonContent content = VsJson.PrepJsonRequest(jsonRequest);

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    // A non-success HTTP status throws from EnsureSuccessStatusCode and ends in
                    // the catch's generic login message.
                    HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);
                    response.EnsureSuccessStatusCode();
                    JSONResponse<JSONResultConfirmAuthentication> jsonResponse
                        = JsonConvert.DeserializeObject<JSONResponse<JSONResultConfirmAuthentication>>(response.Content.ToString());

                    // If there was a JSON error return that straight up
                    if (jsonResponse.error.code != 0)
                    {
                        return new NetRequestStatus(jsonResponse.error);
                    }

                    // A null players field counts as failure, and nothing is saved.
                    if (jsonResponse.result.players == null)
                    {
                        return new NetRequestStatus("User has no players");
                    }

                    if (SaveData == null)
                    {
                        SaveData = new VsSaveData();
                    }
                    SaveData.accountId = jsonResponse.result.account.id;
                    SaveData.accountToken = jsonResponse.result.token;
                    // When the account has several players, only the first player's external id is
                    // kept.
                    SaveData.externalPlayerId = jsonResponse.result.players[0].externalPlayerId;
                    await Save();

                    TrackAlias(SaveData.trackingId, SaveData.accountId);

                    // The final status is that of session creation. A successful login followed by
                    // a failed session therefore still returns an error status, even though the
                    // account data is already saved.
                    return await CreateSessionInline();

                }
            }
            catch
            {
                return new NetRequestStatus("Http Request for logging in was not successful");
            }
        }

        /// <summary>
        /// Opens a session for the saved account and player, refreshing geolocation first. Logins
        /// use it, and so does HandleCriticalAPIErrors to rebuild an expired session. SessionId is
        /// taken from the result before the error is examined. The returned status carries the
        /// response's error; transport or parse failures return a message instead of throwing.
        /// </summary>
        async Task<NetRequestStatus> CreateSessionInline()
        {
            await GetGeoposition();
            VsJSONLocation userLocation;
            if (Geoposition != null)
            {
                userLocation = new VsJSONLocation(Geoposition);
            }
            else
            {
                userLocation = new VsJSONLocation(0f, 0f);
            }

            JSONRequest<JSONParamsSession> jsonRequest = BuildJSONRequest<JSONParamsSession>(VsEndpointIdentity.CreateSession);
            // TokenAccount and ExternalPlayerId come from SaveData and are null when nothing has
            // been saved.
            jsonRequest.@params = new JSONParamsSession() { applicationId = ApplicationId, accountToken = TokenAccount, externalPlayerId = ExternalPlayerId, location = userLocation, eventNames = EventNames, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            HttpJsonContent content = VsJson.PrepJsonRequest(jsonRequest);

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    VsCallbackManager.Call(VsDataLayerAction.CreateSession, TrySucceedFail.Try);
                    HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);
                    response.EnsureSuccessStatusCode();

                    VsCallbackManager.Call(VsDataLayerAction.CreateSession, TrySucceedFail.Succeed);
                    JSONResponse<JSONResultSession> jrSession = JsonConvert.DeserializeObject<JSONResponse<JSONResultSession>>(response.Content.ToString());
                    SessionId = jrSession.result.sessionId;

                    return new NetRequestStatus(jrSession.error);
                }
            }
            catch
            {
                VsCallbackManager.Call(VsDataLayerAction.CreateSession, TrySucceedFail.Fail);
                return new NetRequestStatus("Http Request for creating session was not successful");
            }
        }

        /// <summary>
        /// This method prepares the Json packet for a Ping Request
        /// </summary>
        /// <param name="_callback">This delegate is the method that will be called once the Ping response is received with the results of the Ping request</param>
        public void Ping(CallbackRpcResultStatus _callback)
        {
            // Uses the retrying status-only CallEndpoint, so a session error triggers one session
            // rebuild and resend before _callback runs.
            JSONRequest<JSONParamsMgmt> json_request = BuildJSONRequest<JSONParamsMgmt>(VsEndpointIdentity.Ping);
            json_request.@params = new JSONParamsMgmt() { applicationId = ApplicationId, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpoint<JSONParamsMgmt, JSONResultPing>(_callback, json_request, VsDataLayerAction.Ping);
        }

        /// <summary>
        /// This method is used to check if the mobile development environment's region has been verified with Versus, if so, the developer will be returned a geographical location, country and location
        /// </summary>
        /// <param name="_callback">This delegate is the method that will be called once the RegionCheck response is received with the results of the RegionCheck request</param>
        public void RegistrationCheck(CallbackRpcResultStruct<JSONResultRegCheck> _callback)
        {
            // Only the sdk field is set, with no application id or session token. The
            // single-attempt helper is used, so there is no session rebuild or reauthentication.
            JSONRequest<JSONParamsMgmt> json_request = BuildJSONRequest<JSONParamsMgmt>(VsEndpointIdentity.RegistrationCheck);
            json_request.@params = new JSONParamsMgmt() { sdk = SDKType };

            CallEndpoint_NoErrorHandling(_callback, json_request, VsDataLayerAction.RegistrationCheck);
        }

        /// <summary>
        /// If the request throws, this is invoked with a default result, and the three properties
        /// take their values from that default.
        /// </summary>
        void OnRegistrationCheck(NetRequestStatus _netRequestStatus, JSONResultRegCheck _result)
        {
            ValidRegionConfirmed = _result.IsOk();
            Country = _result.country;
            Location = _result.location;
        }

        /// <summary>
        /// Overwrites versus.gd in the app's local folder with SaveData as JSON; a null SaveData
        /// writes the JSON literal null. All exceptions are swallowed, so after a failed write only
        /// the in-memory copy holds the data.
        /// </summary>
        async Task Save()
        {
            try
            {
                StorageFile cacheFile = await ApplicationData.Current.LocalFolder.CreateFileAsync("versus.gd", CreationCollisionOption.ReplaceExisting);
                string JSONData = JsonConvert.SerializeObject(SaveData);
                await FileIO.WriteTextAsync(cacheFile, JSONData);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads versus.gd, or winfinite.gd when the first is absent, and replaces SaveData with
        /// the contents. When neither file exists, or reading or parsing throws, SaveData keeps its
        /// current value. A file holding JSON null sets SaveData to null.
        /// </summary>
        async Task Load()
        {
            try
            {
                IStorageItem storageItem = await ApplicationData.Current.LocalFolder.TryGetItemAsync("versus.gd");
                if (storageItem == null)
                {
                    storageItem = await ApplicationData.Current.LocalFolder.TryGetItemAsync("winfinite.gd");
                }

                if (storageItem != null)
                {
                    // The cast expects a file. A folder with the same name makes the cast throw,
                    // and the catch swallows it.
                    string JSONData = await FileIO.ReadTextAsync((StorageFile)storageItem);
                    SaveData = JsonConvert.DeserializeObject<VsSaveData>(JSONData);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Chooses the id for TrackOpen after loading saved data: a new GUID when nothing is saved,
        /// otherwise the account id in preference to the tracking id. When SaveData exists but both
        /// ids are null, no request is sent. Only TrackOpen is called here; TrackAlias is called
        /// from the login handlers.
        /// </summary>
        async Task TrackOpenAndAlias()
        {
            await Load();

            if (SaveData == null)
            {
                Guid g = Guid.NewGuid();
                var newUniqueId = g.ToString();
                // TrackOpen's handler stores the returned tracking id in SaveData and saves it, so
                // a later start without an account id reuses that id instead of making another
                // GUID.
                TrackOpen(newUniqueId);
                return;
            }

            if (SaveData.accountId != null)
            {
                TrackOpen(SaveData.accountId);
                return;
            }

            if (SaveData.trackingId != null)
            {
                TrackOpen(SaveData.trackingId);
                return;
            }
        }

        /// <summary>
        /// Both names are deleted, so Load finds neither the current file nor the fallback file
        /// afterwards.
        /// </summary>
        async Task DeleteSavedata()
        {
            await DeleteSavedataFile("versus.gd");
            await DeleteSavedataFile("winfinite.gd");
        }

        /// <summary>
        /// An absent file is skipped and any exception is swallowed, so deletion never throws.
        /// </summary>
        async Task DeleteSavedataFile(string _filename)
        {
            try
            {
                IStorageItem storageItem = await ApplicationData.Current.LocalFolder.TryGetItemAsync(_filename);
                if (storageItem != null)
                {
                    await ((StorageFile)storageItem).DeleteAsync();
                }
            }
            catch
            {
            }
        }

        // ==================================================
        //  TRACKING
        // ==================================================

        public void TrackOpen(string _tracking_id, CallbackRpcResultStruct<JSONApplicationUse> _callback = null)
        {
            // Sends the request through the single-attempt helper. Its response handler records
            // the application-use and tracking ids.
            if (_callback == null)
            {
                _callback = NullRod;
            }

            JSONRequest<JSONParamsTrackOpen> json_request = BuildJSONRequest<JSONParamsTrackOpen>(VsEndpointIdentity.TrackOpen);
            json_request.@params = new JSONParamsTrackOpen() { applicationId = ApplicationId, trackingId = _tracking_id, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpointWithHandler_NoErrorHandling(_callback, json_request, HandleResponse_TrackOpen, VsDataLayerAction.TrackOpen);
        }

        /// <summary>
        /// On success, ApplicationUseId and SaveData.trackingId are set and Save is started without
        /// being awaited, so the callback can run before the file write completes. The callback
        /// gets the result in both the success and the error case.
        /// </summary>
        void HandleResponse_TrackOpen(JSONResponse<JSONApplicationUse> _response, CallbackRpcResultStruct<JSONApplicationUse> _callback)
        {
            NetRequestStatus netRequestStatus = new NetRequestStatus() { error = _response.error };
            var _result = _response.result;
            if (!netRequestStatus.HasError)
            {
                if (SaveData == null)
                {
                    SaveData = new VsSaveData();
                }
                ApplicationUseId = _result.id;
                SaveData.trackingId = _result.trackingId;
                Save();
            }

            _callback.Invoke(netRequestStatus, _result);
        }

        /// <summary>
        /// _application_use_id is sent as given. ApplicationUseId holds the value from the last
        /// successful TrackOpen.
        /// </summary>
        public void TrackClose(string _application_use_id, CallbackRpcResultStruct<JSONApplicationUse> _callback = null)
        {
            if (_callback == null)
            {
                _callback = NullRod;
            }

            JSONRequest<JSONParamsTrackClose> json_request = BuildJSONRequest<JSONParamsTrackClose>(VsEndpointIdentity.TrackClose);
            json_request.@params = new JSONParamsTrackClose() { applicationId = ApplicationId, applicationUseId = _application_use_id, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpointWithHandler_NoErrorHandling(_callback, json_request, HandleResponse_TrackClose, VsDataLayerAction.TrackClose);
        }
        /// <summary>
        /// Forwards the error and result to the callback without changing any state.
        /// </summary>
        void HandleResponse_TrackClose(JSONResponse<JSONApplicationUse> _response, CallbackRpcResultStruct<JSONApplicationUse> _callback)
        {
            NetRequestStatus netRequestStatus = new NetRequestStatus() { error = _response.error };
            var result = _response.result;
            _callback.Invoke(netRequestStatus, result);
        }

        /// <summary>
        /// Links a tracking id to an account id. With a null tracking id it returns before building
        /// a request, and the callback is never invoked. A null account id is still sent.
        /// </summary>
        public void TrackAlias(string _tracking_id, string _account_id, CallbackRpcResultStruct<JSONResultMgmt> _callback = null)
        {
            if (_tracking_id == null)
            {
                return;
            }

            if (_callback == null)
            {
                _callback = NullRod;
            }

            JSONRequest<JSONParamsTrackAlias> json_request = BuildJSONRequest<JSONParamsTrackAlias>(VsEndpointIdentity.TrackAlias);
            json_request.@params = new JSONParamsTrackAlias() { applicationId = ApplicationId, trackingId = _tracking_id, accountId = _account_id, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpointWithHandler_NoErrorHandling(_callback, json_request, HandleResponse_TrackAlias, VsDataLayerAction.TrackAlias);
        }

        /// <summary>
        /// Forwards the error and result unchanged.
        /// </summary>
        void HandleResponse_TrackAlias(JSONResponse<JSONResultMgmt> _response, CallbackRpcResultStruct<JSONResultMgmt> _callback)
        {
            NetRequestStatus netRequestStatus = new NetRequestStatus() { error = _response.error };
            var result = _response.result;
            _callback.Invoke(netRequestStatus, result);
        }

        // ==================================================
        // User State
        // ==================================================

        public void StartPhoneVerification(string _phoneNumber, CallbackRpcResultStruct<VsPlayer> _callback = null)
        {
            // The current SessionId is sent as token, so a session has to exist before this call.
            if (_callback == null)
            {
                _callback = NullRod;
            }

            JSONRequest<JSONParamsStartPhoneVerification> json_request = BuildJSONRequest<JSONParamsStartPhoneVerification>(VsEndpointIdentity.StartPhoneVerification);
            json_request.@params = new JSONParamsStartPhoneVerification() { token = SessionId, applicationId = ApplicationId, phoneNumber = _phoneNumber, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpointWithHandler_NoErrorHandling(_callback, json_request, HandleResponse_StartPhoneVerification, VsDataLayerAction.StartPhoneVerification);
        }

        void HandleResponse_StartPhoneVerification(JSONResponse<VsPlayer> _response, CallbackRpcResultStruct<VsPlayer> _callback)
        {
            NetRequestStatus netRequestStatus = new NetRequestStatus() { error = _response.error };
            var result = _response.result;
            _callback.Invoke(netRequestStatus, result);
        }

        /// <summary>
        /// Sends the code for the number given to StartPhoneVerification, again keyed by the
        /// current SessionId. Neither phone call uses the retry loop, so a session error is
        /// reported rather than rebuilt.
        /// </summary>
        public void VerifyPhone(string _verificationCode, CallbackRpcResultStruct<VsPlayer> _callback = null)
        {
            if (_callback == null)
            {
                _callback = NullRod;
            }

            JSONRequest<JSONParamsVerifyPhone> json_request = BuildJSONRequest<JSONParamsVerifyPhone>(VsEndpointIdentity.VerifyPhone);
            json_request.@params = new JSONParamsVerifyPhone() { token = SessionId, applicationId = ApplicationId, verificationCode = _verificationCode, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpointWithHandler_NoErrorHandling(_callback, json_request, HandleResponse_VerifyPhone, VsDataLayerAction.VerifyPhone);
        }

        void HandleResponse_VerifyPhone(JSONResponse<VsPlayer> _response, CallbackRpcResultStruct<VsPlayer> _callback)
        {
            NetRequestStatus netRequestStatus = new NetRequestStatus() { error = _response.error };
            var result = _response.result;
            _callback.Invoke(netRequestStatus, result);
        }

        /// <summary>
        /// Call after getting code url and after the user agrees to the End User License, Privacy Policy, and Terms of Service
        /// </summary>
        public void AcceptAgreements()
        {
            // The flag is not persisted, so each new instance needs this call again before
            // GetCodeURL will work.
            AreAgreementsAccepted = true;
        }

        /// <summary>
        /// Call to set geoposition of the user that is utilizing gameplay services.
        /// </summary>
        public void UpdateSession(CallbackRpcResultStatus _callback, VsJSONLocation _location)
        {
            // Only the location is sent. EventNames is left unchanged, and the request carries no
            // event names.
            _updateSession(_callback, _location);
        }

        /// <summary>
        /// This method gives the developer the ability to reset eventNames that will be used for all inputted events in the same session
        /// </summary>
        public void UpdateSession(CallbackRpcResultStatus _callback, string[] _eventNames)
        {
            // No location is passed, so _updateSession sends the zero location.
            _updateSession(_callback, null, _eventNames);
        }

        /// <summary>
        /// This method gives the developer the ability to reset geoposition of the user and eventnames that will be used for all inputted events in the same session
        /// </summary>
        public void UpdateSession(CallbackRpcResultStatus _callback, VsJSONLocation _location, string[] _eventNames)
        {
            // Sends both the location and the new names, and stores the names in EventNames.
            _updateSession(_callback, _location, _eventNames);
        }

        /// <summary>
        /// Builds the update with the given location or a zero location, and with event names only
        /// when new ones were supplied. It uses the retrying status-only helper, whose handler
        /// stores the returned session id.
        /// </summary>
        void _updateSession(CallbackRpcResultStatus _callback, VsJSONLocation? _location = null, string[] _eventNames = null)
        {
            // If eventnames is not NULL, reset the EventName variable
            if (_eventNames != null)
            {
                // EventNames is replaced before the request is sent. It therefore holds the new
                // names even if the update fails, and later session creations send them.
                EventNames = _eventNames;
            }

            JSONRequest<JSONParamsUpdateSession> json_request = BuildJSONRequest<JSONParamsUpdateSession>(VsEndpointIdentity.UpdateSession);
            json_request.@params = new JSONParamsUpdateSession() { applicationId = ApplicationId, token = SessionId, location = _location ?? new VsJSONLocation(0f, 0f), eventNames = _eventNames != null ? EventNames : null, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpointWithHandler<JSONParamsUpdateSession, JSONResultSession>(_callback, json_request, HandleResponse_UpdateSession, VsDataLayerAction.UpdateSession);
        }

        /// <summary>
        /// Copies the returned session id into SessionId, then passes only the status to the
        /// callback, which receives no result object.
        /// </summary>
        void HandleResponse_UpdateSession(JSONResponse<JSONResultSession> _response, CallbackRpcResultStatus _callback)
        {
            NetRequestStatus _request_result = new NetRequestStatus() { error = _response.error };
            SessionId = _response.result.sessionId;

            _callback.Invoke(_request_result);
        }

        // ==================================================
        // Challenges
        // ==================================================

        /// <summary>
        /// Call to get the list of all available challenges, linked to prizes
        /// </summary>
        public void GetAvailableChallenges(CallbackRpcResultPage<VsChallenge> _callback, int _pageIdx = 0, int _pageSize = 10)
        {
            // The public page index starts at zero while the request's page starts at one:
            // _pageIdx 0 becomes page 1, and _pageIdx 2 becomes page 3. onlyShowEligibleChallenges
            // is always true here.
            JSONRequest<JSONParamsChallengeList> json_request = BuildJSONRequest<JSONParamsChallengeList>(VsEndpointIdentity.GetAvailableChallenges);
            json_request.@params = new JSONParamsChallengeList() { onlyShowEligibleChallenges = true, applicationId = ApplicationId, sessionToken = SessionId, page = _pageIdx + 1, pageSize = _pageSize, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpoint(_callback, json_request, VsDataLayerAction.GetAvailableChallenges);
        }

        /// <summary>
        /// Fetches one page of eligible challenges, 100 by default, and regroups it by prize; the
        /// request carries no language fields. Grouping happens within that single page, so a prize
        /// whose challenges span pages appears once in each page's result.
        /// </summary>
        public void GetAvailableChallengesByPrize(CallbackRpcResultStruct<VsPrizesWithChallenges> _callback, int _pageIdx = 0, int _pageSize = 100)
        {
            JSONRequest<JSONParamsChallengeList> json_request = BuildJSONRequest<JSONParamsChallengeList>(VsEndpointIdentity.GetAvailableChallenges);
            json_request.@params = new JSONParamsChallengeList() { onlyShowEligibleChallenges = true, applicationId = ApplicationId, sessionToken = SessionId, page = _pageIdx + 1, pageSize = _pageSize, sdk = SDKType, sdkVersion = SDKVersion };

            CallEndpointWithHandler_GroupBy<JSONParamsChallengeList, VsPrizesWithChallenges, JSONResultCollection<VsChallenge>>(_callback, json_request, HandleResponse_GetAvailableChallengesByPrize, VsDataLayerAction.GetAvailableChallenges);
        }

        /// <summary>
        /// On error, the callback gets default for the grouped result. Otherwise challenges are
        /// grouped by their prize's campaignId, in the order each campaign first appears, and each
        /// group's prize comes from its first challenge. For example, challenges A and C with
        /// campaign x and B with campaign y, in that order, give x with [A, C], then y with [B].
        /// </summary>
        void HandleResponse_GetAvailableChallengesByPrize(JSONResponse<JSONResultCollection<VsChallenge>> _response, CallbackRpcResultStruct<VsPrizesWithChallenges> _callback)
        {
            NetRequestStatus _request_result = new NetRequestStatus() { error = _response.error };

            if (_request_result.HasError)
            {
                _callback(_request_result, default);
                return;
            }

            var prizesWithChallenges = _response.result.collection
                .ToList()
                .GroupBy(challenge => challenge.prize.campaignId, challenge => challenge, (campaignId, challenges) => new VsPrizeWithChallenges()
                {
                    prize = challenges.ToArray()[0].prize,
                    challenges = challenges.ToArray()
                });

            VsPrizesWithChallenges result = new VsPrizesWithChallenges() { data = prizesWithChallenges.ToArray() };

            _callback.Invoke(_request_result, result);
        }

        /// <summary>
        /// Call to get the list of all available prizes, linked to challenges that can be done by the user to get that prize
        /// </summary>
        public void GetAvailablePrizesByChallenge(CallbackRpcResultStruct<VsChallengesWithPrizes> _callback, int _pageIdx = 0, int _pageSize = 100)
        {
            // Sends the same request as GetAvailableChallengesByPrize, but the page is grouped by
            // challenge structure instead of by prize.
            JSONRequest<JSONParamsChallengeList> json_request = BuildJSONRequest<JSONParamsChallengeList>(VsEndpointIdentity.GetAvailableChallenges);
            json_request.@params = new JSONParamsChallengeList() { onlyShowEligibleChallenges = true, applicationId = ApplicationId, sessionToken = SessionId, page = _pageIdx + 1, pageSize = _pageSize, sdk = SDKType, sdkVersion = SDKVersion };

            CallEndpointWithHandler_GroupBy<JSONParamsChallengeList, VsChallengesWithPrizes, JSONResultCollection<VsChallenge>>(_callback, json_request, HandleResponse_GetAvailablePrizesByChallenge, VsDataLayerAction.GetAvailableChallenges);
        }

        /// <summary>
        /// Groups by challengeStructureId. Each entry's challenge is the first in its group, and
        /// its prizes list has one prize per challenge in the group, duplicates included. For
        /// example, P and R with structure s and Q with structure t give s with [P.prize, R.prize],
        /// then t with [Q.prize].
        /// </summary>
        void HandleResponse_GetAvailablePrizesByChallenge(JSONResponse<JSONResultCollection<VsChallenge>> _response, CallbackRpcResultStruct<VsChallengesWithPrizes> _callback)
        {
            NetRequestStatus _request_result = new NetRequestStatus() { error = _response.error };

            if (_request_result.HasError)
            {
                _callback(_request_result, default);
                return;
            }

            var challengesWithPrizes = _response.result.collection
                .ToList()
                .GroupBy(challenge => challenge.challengeStructureId, challenge => challenge, (challengeStructureId, challenges) => new VsChallengeWithPrizes()
                {
                    challenge = challenges.ToArray()[0],
                    prizes = challenges.Select(challenge => challenge.prize).ToArray()
                });

            VsChallengesWithPrizes result = new VsChallengesWithPrizes() { data = challengesWithPrizes.ToArray() };

            _callback.Invoke(_request_result, result);
        }

        /// <summary>
        /// This method returns all of the challenges the current user has joined
        /// </summary>
        public void GetActiveChallenges(CallbackRpcResultPage<VsChallenge> _callback, int _pageIdx = 0, int _pageSize = 10)
        {
            // Uses the retrying paged helper with OnGetActiveChallenges as the handler, which
            // caches the result for PostProgressEvent.
            JSONRequest<JSONParamsChallengeList> json_request = BuildJSONRequest<JSONParamsChallengeList>(VsEndpointIdentity.GetActiveChallenges);
            json_request.@params = new JSONParamsChallengeList() { applicationId = ApplicationId, sessionToken = SessionId, page = _pageIdx + 1, pageSize = _pageSize, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpointWithHandler(_callback, json_request, OnGetActiveChallenges, VsDataLayerAction.GetActiveChallenges);
        }

        /// <summary>
        /// A response without an error replaces ActiveChallenges with the returned collection's
        /// list; an error keeps the previous list. The callback receives the raw result either way.
        /// </summary>
        void OnGetActiveChallenges(JSONResponse<JSONResultCollection<VsChallenge>> _jsonResponse, CallbackRpcResultPage<VsChallenge> _callback)
        {
            NetRequestStatus netRequestStatus = new NetRequestStatus() { error = _jsonResponse.error };
            if (!netRequestStatus.HasError)
            {
                ActiveChallenges = _jsonResponse.result.ToList();
            }

            _callback.Invoke(netRequestStatus, _jsonResponse.result);
        }

        /// <summary>
        /// This method returns all of the challenges the current user has joined in the past
        /// </summary>
        public void GetHistoryChallenges(CallbackRpcResultPage<VsChallenge> _callback, int _pageIdx = 0, int _pageSize = 10)
        {
            // Pages the same way as the other list calls. The result goes straight to the callback
            // and is not cached.
            JSONRequest<JSONParamsChallengeList> json_request = BuildJSONRequest<JSONParamsChallengeList>(VsEndpointIdentity.GetHistoryChallenges);
            json_request.@params = new JSONParamsChallengeList() { applicationId = ApplicationId, sessionToken = SessionId, page = _pageIdx + 1, pageSize = _pageSize, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpoint(_callback, json_request, VsDataLayerAction.GetHistoryChallenges);
        }

        /// <summary>
        /// This method returns a list of Prizes the current user has earned
        /// </summary>
        public void GetPrizes(CallbackRpcResultPage<VsPrize> _callback, int _pageIdx = 0, int _pageSize = 10)
        {
            // Pages the same way as the other list calls, with a one-based page sent to the
            // server, and retries once after a session rebuild.
            JSONRequest<JSONParamsPrizeList> json_request = BuildJSONRequest<JSONParamsPrizeList>(VsEndpointIdentity.GetPrizes);
            json_request.@params = new JSONParamsPrizeList() { applicationId = ApplicationId, sessionToken = SessionId, page = _pageIdx + 1, pageSize = _pageSize, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpoint(_callback, json_request, VsDataLayerAction.GetPrizes);
        }

        /// <summary>
        /// Allows user to join a Challenge - joining a Challenge puts the user in a queue - when enough people join that challenge, the challenge will automatically begin.
        /// </summary>
        public void JoinChallenge(CallbackRpcResultStruct<VsChallenge> _callback, VsChallenge _challenge, VsPlayerCredentials? _playerCredentials = null)
        {
            // The campaign id comes from the challenge's own prize, and the local time zone is
            // sent by its Id. Optional credentials are wrapped in a one-element array; without
            // them the field stays unset.
            JSONRequest<JSONParamsChallenge> json_request = BuildJSONRequest<JSONParamsChallenge>(VsEndpointIdentity.JoinChallenge);
            json_request.@params = new JSONParamsChallenge() { applicationId = ApplicationId, sessionToken = SessionId, campaignId = _challenge.prize.campaignId, challengeStructureId = _challenge.challengeStructureId, timezone = TimeZoneInfo.Local.Id, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            if (_playerCredentials != null)
            {
                json_request.@params.playerCredentials = new VsPlayerCredentials[] { _playerCredentials.Value };
            }

            CallEndpointWithHandler(_callback, json_request, HandleResponse_JoinChallenge, VsDataLayerAction.JoinChallenge);
        }

        /// <summary>
        /// Allows user to join a Challenge - joining a Challenge puts the user in a queue - when enough people join that challenge, the challenge will automatically begin.
        /// </summary>
        public void JoinChallenge(CallbackRpcResultStruct<VsChallenge> _callback, VsChallenge _challenge, VsPrize _prize, VsPlayerCredentials? _playerCredentials = null)
        {
            // Unlike the overload above, the campaign id comes from _prize, the time zone is sent
            // as TimeZoneInfo.Local.StandardName rather than its Id, and no language fields are
            // sent.
            JSONRequest<JSONParamsChallenge> json_request = BuildJSONRequest<JSONParamsChallenge>(VsEndpointIdentity.JoinChallenge);
            json_request.@params = new JSONParamsChallenge() { applicationId = ApplicationId, sessionToken = SessionId, campaignId = _prize.campaignId, challengeStructureId = _challenge.challengeStructureId, timezone = TimeZoneInfo.Local.StandardName, sdk = SDKType, sdkVersion = SDKVersion };

            if (_playerCredentials != null)
            {
                json_request.@params.playerCredentials = new VsPlayerCredentials[] { _playerCredentials.Value };
            }

            CallEndpointWithHandler(_callback, json_request, HandleResponse_JoinChallenge, VsDataLayerAction.JoinChallenge);
        }

        /// <summary>
        /// Reports the joined challenge through VsCallbackManager.ChallengeJoined and appends it to
        /// ActiveChallenges, creating the list if needed. PostProgressEvent therefore accepts
        /// events after a join even if GetActiveChallenges was never called.
        /// </summary>
        void HandleResponse_JoinChallenge(JSONResponse<VsChallenge> _response, CallbackRpcResultStruct<VsChallenge> _callback)
        {
            NetRequestStatus _request_result = new NetRequestStatus() { error = _response.error };
            var result = _response.result;

            VsCallbackManager.ChallengeJoined(result);

            if (ActiveChallenges == null)
            {
                ActiveChallenges = new List<VsChallenge>();
            }
            ActiveChallenges.Add(result);

            _callback.Invoke(_request_result, result);
        }

        // ==================================================
        //  Example Challenges
        // ==================================================

        /// <summary>
        /// Call to get the list of all available example challenges, used for setting up prizes and challenges with the inDesigner
        /// </summary>
        public void ExampleChallenges(CallbackRpcResultPage<VsChallenge> _callback, int _pageIdx = 0, int _pageSize = 10)
        {
            // gameId carries the same value as applicationId. A single attempt is made, and the
            // handler passes the error and the page straight to the callback.
            JSONRequest<JSONParamsExampleChallenges> json_request = BuildJSONRequest<JSONParamsExampleChallenges>(VsEndpointIdentity.ExampleChallenges);
            json_request.@params = new JSONParamsExampleChallenges() { applicationId = ApplicationId, gameId = ApplicationId, page = _pageIdx + 1, pageSize = _pageSize, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpointWithHandler_NoErrorHandling(_callback, json_request, HandleResponse_ExampleChallenges, VsDataLayerAction.ExampleChallenges);
        }

        /// <summary>
        /// Forwards the error and page unchanged.
        /// </summary>
        void HandleResponse_ExampleChallenges(JSONResponse<JSONResultCollection<VsChallenge>> _response, CallbackRpcResultPage<VsChallenge> _callback)
        {
            NetRequestStatus netRequestStatus = new NetRequestStatus() { error = _response.error };
            _callback.Invoke(netRequestStatus, _response.result);
        }

        // ==================================================
        //  Post Progress Event
        // ==================================================

        /// <summary>
        /// Version 2 Post Event Method
        /// </summary>
        public async Task<VsEndpointResponse<JSONResultProgressEvent>> PostEvent(string _str_eventName, int _n_value = 1)
        {
            // Values below 1 are raised to 1, so 0 and -5 are both sent as 1 while 3 stays 3.
            // Start and end are both read from DateTime.UtcNow.
            if (_n_value < 1)
            {
                _n_value = 1;
            }

            VsJSONProgressEvent progressEvent = new VsJSONProgressEvent(_str_eventName, DateTime.UtcNow, DateTime.UtcNow, _n_value);

            return await PostProgressEvent(progressEvent);
        }

        /// <summary>
        /// Generic event. Can be used as a single non-extrapolated progress event, or can be used as a double non-extrapolated (start/end) progress event if method "StartEvent" is NOT utilized.
        /// </summary>
        public async Task<VsEndpointResponse<JSONResultProgressEvent>> PostEvent(string _str_eventName, DateTime _dt_start, DateTime _dt_end)
        {
            // The value is fixed at 1. The given times are sent as they are, with no check that
            // start comes before end or that either is UTC.
            VsJSONProgressEvent progressEvent = new VsJSONProgressEvent(_str_eventName, _dt_start, _dt_end, 1);

            return await PostProgressEvent(progressEvent);
        }

        /// <summary>
        /// Start a match with this method when you're logging matches, followed by EndEventAndPost method at end of match.
        /// </summary>
        public void StartEvent(string _str_eventName, DateTime? _dt_start = null)
        {
            // Without a start time, the current UTC time is used, and the event's end equals its
            // start until EndEventAndPost updates it. Nothing is sent here. Entries are not
            // deduplicated, so two calls with one name queue two entries.
            if (!_dt_start.HasValue)
            {
                _dt_start = DateTime.UtcNow;
            }

            VsJSONProgressEvent progressEvent = new VsJSONProgressEvent(_str_eventName, _dt_start.Value, _dt_start.Value, 1);

            PlaysessionStartEvents.Add(progressEvent);
        }

        /// <summary>
        /// End a match with this method when you're logging matches. At least one challenge must be active at the time of this method being called in order for the data to be utilized for gameplay.
        /// </summary>
        public async Task<VsEndpointResponse<JSONResultProgressEvent>> EndEventAndPost(string _str_eventName, DateTime? _dt_end = null)
        {
            // Without an end time, the current UTC time is used.
            if (!_dt_end.HasValue)
            {
                _dt_end = DateTime.UtcNow;
            }

            DateTime dt_end = _dt_end.Value;

            // Matches the earliest started event with this name. The entry is removed, so each
            // started event is posted once.
            for (int idx = 0; idx < PlaysessionStartEvents.Count; idx++)
            {
                if (PlaysessionStartEvents[idx].eventName == _str_eventName)
                {
                    VsJSONProgressEvent startEvent = PlaysessionStartEvents[idx];
                    PlaysessionStartEvents.RemoveAt(idx);
                    // Only the end time changes; the start keeps the value recorded by StartEvent.
                    startEvent.UpdateEndedAt(dt_end);

                    // The entry is already gone from the queue at this point. If PostProgressEvent
                    // refuses because no challenge is active, the start event is lost, and a later
                    // call with this name matches the next queued entry, if there is one.
                    return await PostProgressEvent(startEvent);
                }
            }

            // Reached when no queued entry has exactly this name; the comparison is ordinal and
            // case-sensitive.
            return new VsEndpointResponse<JSONResultProgressEvent>("Matching start event not found!");
        }

        /// <summary>
        /// Refuses to post while no joined challenge is known locally; the check looks only at
        /// ActiveChallenges, not at the server. The signature is computed from the event,
        /// ApplicationId and SessionId when the request is built. OnPostedProgressEvent is the
        /// callback, so the won and updated notifications fire before the returned task completes.
        /// </summary>
        async Task<VsEndpointResponse<JSONResultProgressEvent>> PostProgressEvent(VsJSONProgressEvent _progressEvent)
        {
            if (ActiveChallenges == null)
            {
                return new VsEndpointResponse<JSONResultProgressEvent>("No active challenges!");
            }

            if (ActiveChallenges.Count == 0)
            {
                return new VsEndpointResponse<JSONResultProgressEvent>("No active challenges!");
            }

            JSONRequest<JSONParamsProgressEvent> jsonObj = BuildJSONRequest<JSONParamsProgressEvent>(VsEndpointIdentity.ProgressEvent);
            jsonObj.@params = new JSONParamsProgressEvent() { sessionToken = SessionId, applicationId = ApplicationId, startedAt = _progressEvent.startedAt, endedAt = _progressEvent.endedAt, eventName = _progressEvent.eventName, value = _progressEvent.value, sdk = SDKType, sdkVersion = SDKVersion, signature = _progressEvent.GetSignature(ApplicationId, SessionId), appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            return await CallEndpointCustom<JSONParamsProgressEvent, JSONResultProgressEvent>(OnPostedProgressEvent, jsonObj, VsDataLayerAction.PostProgressEvent);
        }

        /// <summary>
        /// Splits the returned challenges on the exact state "won". For example, states won,
        /// active, won give two won challenges and one updated challenge. Each notification fires
        /// only for a non-empty list, and a null result array returns without notifying.
        /// </summary>
        void OnPostedProgressEvent(NetRequestStatus _netRequestStatus, JSONResultProgressEvent _result)
        {
            if (_result.result == null)
            {
                return;
            }

            List<VsChallenge> wonChallenges = new List<VsChallenge>();
            List<VsChallenge> notWonChallenges = new List<VsChallenge>();

            for (int idx = 0; idx < _result.result.Length; idx++)
            {
                if (_result.result[idx].state == "won")
                {
                    wonChallenges.Add(_result.result[idx]);
                }
                else
                {
                    notWonChallenges.Add(_result.result[idx]);
                }
            }

            if (wonChallenges.Count > 0)
            {
                VsCallbackManager.ChallengesWon(wonChallenges);
            }

            if (notWonChallenges.Count > 0)
            {
                VsCallbackManager.ChallengesUpdated(notWonChallenges);
            }
        }

        // ==================================================
        //  Logout
        // ==================================================

        public async Task Logout(CallbackRpcResultStatus _callback = null)
        {
            // Local state is cleared and the saved files are deleted before any server call, so
            // the device ends up logged out even if ending the session fails. The session id is
            // captured before it is cleared so the end-session request can still name it.
            SaveData = null;
            await DeleteSavedata();

            string _session_id = SessionId;

            Birthdate = null;
            GeneratedToken = null;
            SessionId = null;

            // With no session there is nothing to end. The callback, if one was given, gets a
            // default status, and no request is sent.
            if (_session_id == null)
            {
                if (_callback != null)
                {
                    _callback(default);
                }

                return;
            }

            if (_callback == null)
            {
                _callback = NullRod;
            }

            JSONRequest<JSONParamsSession> json_request = BuildJSONRequest<JSONParamsSession>(VsEndpointIdentity.EndSession);
            json_request.@params = new JSONParamsSession() { applicationId = ApplicationId, sessionToken = _session_id, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            // Single attempt with no session rebuild. The captured id is sent, because SessionId
            // is already null at this point.
            CallEndpoint_NoErrorHandling<JSONParamsSession, JSONResultSession>(_callback, json_request, VsDataLayerAction.EndSession);
        }

        // ==================================================
        // Redeem Prize
        // ==================================================

        /// <summary>
        /// This method allows the user to resend the prize redemption email for a recently earned prize
        /// </summary>
        public void ResendPrizeEmail(VsPrize _vsPrize, CallbackRpcResultStatus _callback = null)
        {
            // Uses the retrying status-only helper, so a session error rebuilds the session and
            // resends once. The prize's id is the only prize data sent.
            if (_callback == null)
            {
                _callback = NullRod;
            }

            JSONRequest<JSONParamsPrize> json_request = BuildJSONRequest<JSONParamsPrize>(VsEndpointIdentity.ResendRedeemPrizeEmail);
            json_request.@params = new JSONParamsPrize() { applicationId = ApplicationId, sessionToken = SessionId, prizeId = _vsPrize.prizeId, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpoint<JSONParamsPrize, VsPrize>(_callback, json_request, VsDataLayerAction.ResendRedeemPrizeEmail);
        }

        // ==================================================
        //  MARK PRIZE AS FULFILLED
        // ==================================================

        /// <summary>
        /// This method allows a developer to inform Versus that a prize has been fulfilled - used in-game prize fulfillment
        /// </summary>
        public void MarkPrizeFulfilled(VsPrize _vsPrize, CallbackRpcResultStatus _callback)
        {
            // A null callback is replaced by the no-op here, so FulfillAnyUnfulfilledPrizes may
            // pass null.
            if (_callback == null)
            {
                _callback = NullRod;
            }

            JSONRequest<JSONParamsPrize> json_request = BuildJSONRequest<JSONParamsPrize>(VsEndpointIdentity.MarkPrizeFulfilled);
            json_request.@params = new JSONParamsPrize() { applicationId = ApplicationId, sessionToken = SessionId, prizeId = _vsPrize.prizeId, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpoint<JSONParamsPrize, VsPrize>(_callback, json_request, VsDataLayerAction.MarkPrizeFulfilled);
        }

        // ==================================================
        //  Seen Prizes
        // ==================================================
        public void MarkPrizesSeen(string[] _prizeIds, CallbackRpcResultStruct<JSONResultMarkPrizesSeen> _callback = null)
        {
            // The task from CallEndpointCustom is not awaited, so this method returns before the
            // request finishes. The parsed result and its status reach the caller only through
            // _callback.
            if (_callback == null)
            {
                _callback = NullRod;
            }

            JSONRequest<JSONParamsMarkPrizesSeen> jsonRequest = BuildJSONRequest<JSONParamsMarkPrizesSeen>(VsEndpointIdentity.MarkPrizesSeen);
            jsonRequest.@params = new JSONParamsMarkPrizesSeen() { sessionToken = SessionId, applicationId = ApplicationId, prizeIds = _prizeIds, sdk = SDKType, sdkVersion = SDKVersion, appDefaultLanguage = AppDefaultLanguage, userPreferredLanguage = UserPreferredLanguage };

            CallEndpointCustom<JSONParamsMarkPrizesSeen, JSONResultMarkPrizesSeen>(_callback, jsonRequest, VsDataLayerAction.MarkPrizesSeen);
        }

        /// <summary>
        /// For each non-null prize that ShouldDeveloperFulfillPrize accepts,
        /// VsCallbackManager.FulfillPrize is asked first, and only a true answer leads to
        /// MarkPrizeFulfilled. Each marked prize is its own request, so the callback can run once
        /// per prize. With three qualifying prizes of which the handler accepts two, two requests
        /// are sent and the callback runs twice.
        /// </summary>
        public void FulfillAnyUnfulfilledPrizes(List<VsPrize> _list_prizes, CallbackRpcResultStatus _callbackForPrizeFulfilled)
        {
            if (_list_prizes == null)
            {
                return;
            }

            for (int i = 0; i < _list_prizes.Count; i++)
            {
                if (_list_prizes[i] != null)
                {
                    VsPrize prize = _list_prizes[i];
                    if (ShouldDeveloperFulfillPrize(prize))
                    {
                        if (VsCallbackManager.FulfillPrize(prize))
                        {
                            MarkPrizeFulfilled(prize, _callbackForPrizeFulfilled);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requires fulfillmentMethod to equal "in-game" exactly and state to differ from
        /// "fulfilled". Any other method value, including null, returns false. Any state other than
        /// "fulfilled", including null, returns true.
        /// </summary>
        public bool ShouldDeveloperFulfillPrize(VsPrize _vsPrize)
        {
            if (_vsPrize.fulfillmentMethod != "in-game")
            {
                return false;
            }

            if (_vsPrize.state == "fulfilled")
            {
                return false;
            }

            return true;
        }

        // ==================================================
        //  Internal Methods
        // ==================================================

        // === CUSTOM API RESPONSE HANDLER ===
        public async Task<VsEndpointResponse<TResult>> CallEndpointCustom<TRequest, TResult>(CallbackRpcResultStruct<TResult> _callback, JSONRequest<TRequest> _request_obj, VsDataLayerAction _vsDataLayerAction) where TRequest : IUpdateSessionId where TResult : IHasErrorField, new()
        {
            // Retrying helper for result types that carry their own error field. The whole body is
            // deserialized as TResult and its error is read through GetError. The callback is
            // invoked and the same status and result are also returned, so a caller can use
            // either. On any exception, Fail fires and both receive requestFailed with a fresh
            // TResult.
            RpcCallStatus innerLoopStatus = RpcCallStatus.FIRST_TRY;
            NetRequestStatus _request_result = new NetRequestStatus();
            TResult result = new TResult();

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Try);

                    // The loop posts at most twice. After an error on the first try,
                    // HandleCriticalAPIErrors returns TRY_AGAIN only when it rebuilt the session.
                    // On the second try, any session or authentication error goes to immediate
                    // reauthentication, and every other outcome also returns FINISHED.
                    while (innerLoopStatus != RpcCallStatus.FINISHED)
                    {
                        // The request is serialized again on each pass, because UpdateSessionId
                        // may have changed the params after a session rebuild.
                        HttpJsonContent content = VsJson.PrepJsonRequest(_request_obj);
                        HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);

                        string result_jsonString = response.Content.ToString();
                        result = JsonConvert.DeserializeObject<TResult>(result_jsonString);

                        _request_result = new NetRequestStatus() { error = result.GetError() };
                        if (_request_result.HasError)
                        {
                            bool immeidateReauthentication = innerLoopStatus == RpcCallStatus.TRY_AGAIN;
                            RpcCallStatus status = await HandleCriticalAPIErrors(_request_result, immeidateReauthentication);
                            innerLoopStatus = status;
                            // Runs after every error, even when the loop is about to finish,
                            // copying whatever SessionId now holds into the request params.
                            _request_obj.@params.UpdateSessionId(SessionId);
                        }
                        else
                        {
                            VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Succeed);
                            innerLoopStatus = RpcCallStatus.FINISHED;
                        }
                    }

                    // When the loop ended on an error, the callback gets that error status; only
                    // Try was fired for it, with no Fail event.
                    _callback.Invoke(_request_result, result);

                    return new VsEndpointResponse<TResult>(_request_result, result);
                }
            }
            catch
            {
                VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);

                result = new TResult();
                _request_result = new NetRequestStatus() { requestFailed = true };
                _callback.Invoke(_request_result, result);
                
                return new VsEndpointResponse<TResult>(_request_result, result);
            }
        }

        // === NORMAL RESPONSE HANDLER ===
        public async Task CallEndpoint<TRequest, TResult>(CallbackRpcResultStatus _callback, JSONRequest<TRequest> _request_obj, VsDataLayerAction _vsDataLayerAction) where TRequest : IUpdateSessionId
        {
            // Uses the same retry loop as CallEndpointCustom, but parses the body as
            // JSONResponse<TResult>, reads its error field directly, and passes only the status to
            // the callback; the result is discarded. The HTTP status code is not checked, so the
            // parsed body alone decides success.
            RpcCallStatus innerLoopStatus = RpcCallStatus.FIRST_TRY;
            NetRequestStatus _request_result = new NetRequestStatus();

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Try);

                    while (innerLoopStatus != RpcCallStatus.FINISHED)
                    {
                        HttpJsonContent content = VsJson.PrepJsonRequest(_request_obj);
                        HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);

                        JSONResponse<TResult> jsonResponse = JsonConvert.DeserializeObject<JSONResponse<TResult>>(response.Content.ToString());

                        _request_result = new NetRequestStatus() { error = jsonResponse.error };
                        if (_request_result.HasError)
                        {
                            bool immeidateReauthentication = innerLoopStatus == RpcCallStatus.TRY_AGAIN;
                            RpcCallStatus status = await HandleCriticalAPIErrors(_request_result, immeidateReauthentication);
                            innerLoopStatus = status;
                            _request_obj.@params.UpdateSessionId(SessionId);
                        }
                        else
                        {
                            VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Succeed);
                            innerLoopStatus = RpcCallStatus.FINISHED;
                        }
                    }

                    _callback.Invoke(_request_result);
                }
            }
            catch
            {
                VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                _request_result = new NetRequestStatus() { requestFailed = true };
                _callback.Invoke(_request_result);
            }
        }

        /// <summary>
        /// Single-attempt, status-only helper. There is no session rebuild or reauthentication,
        /// and, unlike the retrying helpers, an error response fires Fail. Logout uses it to end
        /// the session.
        /// </summary>
        public async Task CallEndpoint_NoErrorHandling<TRequest, TResult>(CallbackRpcResultStatus _callback, JSONRequest<TRequest> _request_obj, VsDataLayerAction _vsDataLayerAction) where TRequest : IUpdateSessionId
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    NetRequestStatus _request_result;

                    VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Try);
                    HttpJsonContent content = VsJson.PrepJsonRequest(_request_obj);
                    HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);

                    JSONResponse<TResult> jsonResponse = JsonConvert.DeserializeObject<JSONResponse<TResult>>(response.Content.ToString());

                    _request_result = new NetRequestStatus() { error = jsonResponse.error };

                    if (_request_result.HasError)
                    {
                        VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                    }
                    else
                    {
                        VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Succeed);
                    }

                    _callback.Invoke(_request_result);
                }
            }
            catch
            {
                VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                NetRequestStatus _request_result = new NetRequestStatus() { requestFailed = true };
                _callback.Invoke(_request_result);
            }
        }

        /// <summary>
        /// Single-attempt variant that also passes the parsed result to the callback; after an
        /// exception the callback receives default instead. RegistrationCheck uses it.
        /// </summary>
        public async Task CallEndpoint_NoErrorHandling<TRequest, TResult>(CallbackRpcResultStruct<TResult> _callback, JSONRequest<TRequest> _request_obj, VsDataLayerAction _vsDataLayerAction) where TRequest : IUpdateSessionId
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    NetRequestStatus _request_result;

                    VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Try);
                    HttpJsonContent content = VsJson.PrepJsonRequest(_request_obj);
                    HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);

                    JSONResponse<TResult> jsonResponse = JsonConvert.DeserializeObject<JSONResponse<TResult>>(response.Content.ToString());

                    _request_result = new NetRequestStatus() { error = jsonResponse.error };

                    if (_request_result.HasError)
                    {
                        VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                    }
                    else
                    {
                        VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Succeed);
                    }

                    _callback.Invoke(_request_result, jsonResponse.result);
                }
            }
            catch
            {
                VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                NetRequestStatus _request_result = new NetRequestStatus() { requestFailed = true };
                _callback.Invoke(_request_result, default);
            }
        }

        /// <summary>
        /// Retrying helper for paged results. The body is parsed as a collection response, and its
        /// result page is passed to the callback. GetAvailableChallenges, GetHistoryChallenges and
        /// GetPrizes use it.
        /// </summary>
        public async Task CallEndpoint<TRequest, TResult>(CallbackRpcResultPage<TResult> _callback, JSONRequest<TRequest> _request_obj, VsDataLayerAction _vsDataLayerAction) where TRequest : IUpdateSessionId
        {
            RpcCallStatus innerLoopStatus = RpcCallStatus.FIRST_TRY;
            NetRequestStatus _request_result = new NetRequestStatus();
            JSONResponse<JSONResultCollection<TResult>> result = default;

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Try);

                    while (innerLoopStatus != RpcCallStatus.FINISHED)
                    {
                        HttpJsonContent content = VsJson.PrepJsonRequest(_request_obj);
                        HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);

                        string result_jsonString = response.Content.ToString();
                        result = JsonConvert.DeserializeObject<JSONResponse<JSONResultCollection<TResult>>>(result_jsonString);

                        _request_result = new NetRequestStatus() { error = result.error };
                        if (_request_result.HasError)
                        {
                            bool immeidateReauthentication = innerLoopStatus == RpcCallStatus.TRY_AGAIN;
                            RpcCallStatus status = await HandleCriticalAPIErrors(_request_result, immeidateReauthentication);
                            innerLoopStatus = status;
                            _request_obj.@params.UpdateSessionId(SessionId);
                        }
                        else
                        {
                            VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Succeed);
                            innerLoopStatus = RpcCallStatus.FINISHED;
                        }
                    }

                    _callback.Invoke(_request_result, result.result);
                }
            }
            catch
            {
                VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                _request_result = new NetRequestStatus() { requestFailed = true };
                _callback.Invoke(_request_result, default);
            }
        }

        /// <summary>
        /// Single-attempt helper that hands the whole parsed page response to _responseHandler,
        /// which decides what the callback receives. If posting or parsing throws, the handler is
        /// skipped and the callback gets requestFailed with a default page.
        /// </summary>
        public async Task CallEndpointWithHandler_NoErrorHandling<TRequest, TResult>(CallbackRpcResultPage<TResult> _callback, JSONRequest<TRequest> _request_obj, RpcResponseHandlerPage<TResult> _responseHandler, VsDataLayerAction _vsDataLayerAction)
        {
            JSONResponse<JSONResultCollection<TResult>> result;

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    NetRequestStatus _request_result;

                    VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Try);
                    HttpJsonContent content = VsJson.PrepJsonRequest(_request_obj);
                    HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);

                    JSONResponse<JSONResultCollection<TResult>> jsonResponse = JsonConvert.DeserializeObject<JSONResponse<JSONResultCollection<TResult>>>(response.Content.ToString());

                    _request_result = new NetRequestStatus() { error = jsonResponse.error };

                    if (_request_result.HasError)
                    {
                        VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                    }
                    else
                    {
                        VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Succeed);
                    }

                    // The handler runs inside the try, so an exception it throws synchronously is
                    // also reported to the callback as a failed request, after Succeed or Fail has
                    // already fired.
                    _responseHandler.Invoke(jsonResponse, _callback);
                }
            }
            catch
            {
                VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                result = default(JSONResponse<JSONResultCollection<TResult>>);
                NetRequestStatus _request_result = new NetRequestStatus() { requestFailed = true };
                _callback.Invoke(_request_result, result.result);
            }
        }

        /// <summary>
        /// Struct-result counterpart of the method above. ThirdPartyAuth, the authless create and
        /// session calls, the tracking calls and both phone calls go through it.
        /// </summary>
        public async Task CallEndpointWithHandler_NoErrorHandling<TRequest, TResult>(CallbackRpcResultStruct<TResult> _callback, JSONRequest<TRequest> _request_obj, RpcResponseHandlerStruct<TResult> _responseHandler, VsDataLayerAction _vsDataLayerAction)
        {
            JSONResponse<TResult> result;

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    NetRequestStatus _request_result;

                    VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Try);
                    HttpJsonContent content = VsJson.PrepJsonRequest(_request_obj);
                    HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);

                    JSONResponse<TResult> jsonResponse = JsonConvert.DeserializeObject<JSONResponse<TResult>>(response.Content.ToString());

                    _request_result = new NetRequestStatus() { error = jsonResponse.error };

                    if (_request_result.HasError)
                    {
                        VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                    }
                    else
                    {
                        VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Succeed);
                    }

                    _responseHandler.Invoke(jsonResponse, _callback);
                }
            }
            catch
            {
                VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                result = default(JSONResponse<TResult>);
                NetRequestStatus _request_result = new NetRequestStatus() { requestFailed = true };
                _callback.Invoke(_request_result, result.result);
            }
        }

        /// <summary>
        /// Retrying helper whose handler receives the last parsed response together with the
        /// status-only callback. UpdateSession uses it so its handler can store the returned
        /// session id. If an exception escapes, the handler is skipped and the callback gets
        /// requestFailed.
        /// </summary>
        public async Task CallEndpointWithHandler<TRequest, TResult>(CallbackRpcResultStatus _callback, JSONRequest<TRequest> _request_obj, RpcResponseHandlerStatus<JSONResponse<TResult>> _responseHandler, VsDataLayerAction _vsDataLayerAction) where TRequest : IUpdateSessionId
        {
            RpcCallStatus innerLoopStatus = RpcCallStatus.FIRST_TRY;
            NetRequestStatus _request_result = new NetRequestStatus();
            JSONResponse<TResult> result = default;

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Try);

                    while (innerLoopStatus != RpcCallStatus.FINISHED)
                    {
                        HttpJsonContent content = VsJson.PrepJsonRequest(_request_obj);
                        HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);

                        string result_jsonString = response.Content.ToString();
                        result = JsonConvert.DeserializeObject<JSONResponse<TResult>>(result_jsonString);

                        _request_result = new NetRequestStatus() { error = result.error };
                        if (_request_result.HasError)
                        {
                            bool immeidateReauthentication = innerLoopStatus == RpcCallStatus.TRY_AGAIN;
                            RpcCallStatus status = await HandleCriticalAPIErrors(_request_result, immeidateReauthentication);
                            innerLoopStatus = status;
                            _request_obj.@params.UpdateSessionId(SessionId);
                        }
                        else
                        {
                            VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Succeed);
                            innerLoopStatus = RpcCallStatus.FINISHED;
                        }
                    }

                    _responseHandler.Invoke(result, _callback);
                }
            }
            catch
            {
                VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                _request_result = new NetRequestStatus() { requestFailed = true };
                _callback.Invoke(_request_result);
            }
        }

        /// <summary>
        /// Retrying helper with a struct result and a handler; JoinChallenge uses it. The handler
        /// receives the final response even when the loop ended on an error.
        /// </summary>
        public async Task CallEndpointWithHandler<TRequest, TResult>(CallbackRpcResultStruct<TResult> _callback, JSONRequest<TRequest> _request_obj, RpcResponseHandlerStruct<TResult> _responseHandler, VsDataLayerAction _vsDataLayerAction) where TRequest : IUpdateSessionId
        {
            RpcCallStatus innerLoopStatus = RpcCallStatus.FIRST_TRY;
            NetRequestStatus _request_result = new NetRequestStatus();
            JSONResponse<TResult> result = default;

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Try);

                    while (innerLoopStatus != RpcCallStatus.FINISHED)
                    {
                        HttpJsonContent content = VsJson.PrepJsonRequest(_request_obj);
                        HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);

                        string result_jsonString = response.Content.ToString();
                        result = JsonConvert.DeserializeObject<JSONResponse<TResult>>(result_jsonString);

                        _request_result = new NetRequestStatus() { error = result.error };
                        if (_request_result.HasError)
                        {
                            bool immeidateReauthentication = innerLoopStatus == RpcCallStatus.TRY_AGAIN;
                            RpcCallStatus status = await HandleCriticalAPIErrors(_request_result, immeidateReauthentication);
                            innerLoopStatus = status;
                            _request_obj.@params.UpdateSessionId(SessionId);
                        }
                        else
                        {
                            VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Succeed);
                            innerLoopStatus = RpcCallStatus.FINISHED;
                        }
                    }

                    _responseHandler.Invoke(result, _callback);
                }
            }
            catch
            {
                VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                _request_result = new NetRequestStatus() { requestFailed = true };
                _callback.Invoke(_request_result, default);
            }
        }

        /// <summary>
        /// Paged counterpart with a handler. GetActiveChallenges uses it so its handler can cache
        /// the page.
        /// </summary>
        public async Task CallEndpointWithHandler<TRequest, TResult>(CallbackRpcResultPage<TResult> _callback, JSONRequest<TRequest> _request_obj, RpcResponseHandlerPage<TResult> _responseHandler, VsDataLayerAction _vsDataLayerAction) where TRequest : IUpdateSessionId
        {
            RpcCallStatus innerLoopStatus = RpcCallStatus.FIRST_TRY;
            NetRequestStatus _request_result = new NetRequestStatus();
            JSONResponse<JSONResultCollection<TResult>> result = default;

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Try);

                    while (innerLoopStatus != RpcCallStatus.FINISHED)
                    {
                        HttpJsonContent content = VsJson.PrepJsonRequest(_request_obj);
                        HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);

                        string result_jsonString = response.Content.ToString();
                        result = JsonConvert.DeserializeObject<JSONResponse<JSONResultCollection<TResult>>>(result_jsonString);

                        _request_result = new NetRequestStatus() { error = result.error };
                        if (_request_result.HasError)
                        {
                            bool immeidateReauthentication = innerLoopStatus == RpcCallStatus.TRY_AGAIN;
                            RpcCallStatus status = await HandleCriticalAPIErrors(_request_result, immeidateReauthentication);
                            innerLoopStatus = status;
                            _request_obj.@params.UpdateSessionId(SessionId);
                        }
                        else
                        {
                            VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Succeed);
                            innerLoopStatus = RpcCallStatus.FINISHED;
                        }
                    }

                    _responseHandler.Invoke(result, _callback);
                }
            }
            catch
            {
                VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                _request_result = new NetRequestStatus() { requestFailed = true };
                _callback.Invoke(_request_result, default);
            }
        }

        /// <summary>
        /// Retrying helper whose handler converts the parsed THandlerResult into a different
        /// callback type. Both grouped challenge queries use it, with a challenge collection as
        /// THandlerResult.
        /// </summary>
        public async Task CallEndpointWithHandler_GroupBy<TRequest, TCallbackResult, THandlerResult>(CallbackRpcResultStruct<TCallbackResult> _callback, JSONRequest<TRequest> _request_obj, RpcResponseHandlerStruct<THandlerResult, TCallbackResult> _responseHandler, VsDataLayerAction _vsDataLayerAction) where TRequest : IUpdateSessionId
        {
            RpcCallStatus innerLoopStatus = RpcCallStatus.FIRST_TRY;
            NetRequestStatus _request_result = new NetRequestStatus();
            JSONResponse<THandlerResult> result = default;

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Try);

                    while (innerLoopStatus != RpcCallStatus.FINISHED)
                    {
                        HttpJsonContent content = VsJson.PrepJsonRequest(_request_obj);
                        HttpResponseMessage response = await httpClient.PostAsync(UrlRPC, content);

                        string result_jsonString = response.Content.ToString();
                        result = JsonConvert.DeserializeObject<JSONResponse<THandlerResult>>(result_jsonString);

                        _request_result = new NetRequestStatus() { error = result.error };
                        if (_request_result.HasError)
                        {
                            bool immeidateReauthentication = innerLoopStatus == RpcCallStatus.TRY_AGAIN;
                            RpcCallStatus status = await HandleCriticalAPIErrors(_request_result, immeidateReauthentication);
                            innerLoopStatus = status;
                            _request_obj.@params.UpdateSessionId(SessionId);
                        }
                        else
                        {
                            VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Succeed);
                            innerLoopStatus = RpcCallStatus.FINISHED;
                        }
                    }

                    _responseHandler.Invoke(result, _callback);
                }
            }
            catch
            {
                VsCallbackManager.Call(_vsDataLayerAction, TrySucceedFail.Fail);
                _request_result = new NetRequestStatus() { requestFailed = true };
                _callback.Invoke(_request_result, default);
            }
        }

        // ==================================================
        //  Callback Manager
        // ==================================================

        public void SetChallengesWonCallback(VsChallengeListCallback _callback)
        {
            // These setters only forward to VsCallbackManager. ChallengesWon and ChallengesUpdated
            // are raised from OnPostedProgressEvent, and FulfillPrize is asked from
            // FulfillAnyUnfulfilledPrizes.
            VsCallbackManager.SetChallengesWonCallback(_callback);
        }

        public void SetChallengesUpdatedCallback(VsChallengeListCallback _callback)
        {
            VsCallbackManager.SetChallengesUpdatedCallback(_callback);
        }

        public void SetFulfillPrizeCallback(VsFulfillPrizeCallback _callback)
        {
            VsCallbackManager.SetFulfillPrizeCallback(_callback);
        }

        // ==================================================
        //  Try Succeed Fail
        // ==================================================

        public void Set(VsDataLayerAction _dataLayerAction, TrySucceedFail _trySucceedFail, VsCallback _callback)
        {
            // Passes a callback for one data-layer action and one Try, Succeed or Fail phase to
            // VsCallbackManager.Set. The request helpers fire those phases through
            // VsCallbackManager.Call.
            VsCallbackManager.Set(_dataLayerAction, _trySucceedFail, _callback);
        }

        /// <summary>
        /// This method builds a standardized JSON object for a request, setting the jsonrpc and id fields, as well as using the datalayer call to return the endpoint to call
        /// </summary>
        public JSONRequest<T> BuildJSONRequest<T>(VsEndpointIdentity _vsEndpointIdentity)
        {
            // The JSON-RPC id is ApplicationId for every request. Because each post awaits its own
            // HTTP response, nothing here matches responses by id. The params are left for the
            // caller to set.
            string endpoint = GetEndpointFromIdentity(_vsEndpointIdentity);
            return new JSONRequest<T> { jsonrpc = "2.0", id = ApplicationId, method = endpoint };
        }

        /// <summary>
        /// Maps each endpoint identity to its RPC method name. An identity without a case yields
        /// "ERROR", which is then sent as the method name. Each method name carries its own version
        /// segment, so changing one endpoint's version touches only its case.
        /// </summary>
        public string GetEndpointFromIdentity(VsEndpointIdentity _vsEndpointIdentity)
        {
            switch (_vsEndpointIdentity)
            {
                case VsEndpointIdentity.GetCodeURL:
                    return "winfinite.hp.v1.url";
                case VsEndpointIdentity.Login:
                    return "winfinite.tokens.v2.create";
                case VsEndpointIdentity.Handshake:
                    return "mobile.accounts.v1.handshake";
                case VsEndpointIdentity.ApplicationInfo:
                    return "mobile.applications.v1.info";
                case VsEndpointIdentity.Ping:
                    return "mobile.v1.ping";
                case VsEndpointIdentity.RegistrationCheck:
                    return "mobile.v2.registrationCheck";
                case VsEndpointIdentity.CreateSession:
                    return "mobile.sessions.v2.start";
                case VsEndpointIdentity.UpdateSession:
                    return "mobile.sessions.v1.update";
                case VsEndpointIdentity.EndSession:
                    return "mobile.sessions.v2.end";
                case VsEndpointIdentity.GetActiveChallenges:
                    return "mobile.challenges.v2.current";
                case VsEndpointIdentity.GetAvailableChallenges:
                    return "mobile.challenges.v4.list";
                case VsEndpointIdentity.GetHistoryChallenges:
                    return "mobile.challenges.v3.history";
                case VsEndpointIdentity.JoinChallenge:
                    return "mobile.challenges.v2.join";
                case VsEndpointIdentity.ExampleChallenges:
                    return "mobile.challenges.v1.basicList";
                case VsEndpointIdentity.ProgressEvent:
                    return "mobile.challenges.v2.progressEvent";
                case VsEndpointIdentity.GetPrizes:
                    return "mobile.prizes.v2.list";
                case VsEndpointIdentity.MarkPrizeFulfilled:
                    return "mobile.prizes.v2.fulfill";
                case VsEndpointIdentity.MarkPrizesSeen:
                    return "mobile.prizes.v1.markSeen";
                case VsEndpointIdentity.ResendRedeemPrizeEmail:
                    return "mobile.prizes.v2.redeemEmail";
                case VsEndpointIdentity.TrackOpen:
                    return "mobile.tracking.v1.open";
                case VsEndpointIdentity.TrackClose:
                    return "mobile.tracking.v1.close";
                case VsEndpointIdentity.TrackAlias:
                    return "mobile.tracking.v1.alias";
                case VsEndpointIdentity.AuthlessPlayerCreate:
                    return "mobile.players.v4.create";
                case VsEndpointIdentity.AuthlessPlayerInfo:
                    return "mobile.players.v2.basicInfo";
                case VsEndpointIdentity.AuthlessSessionStart:
                    return "mobile.sessions.v3.start";
                case VsEndpointIdentity.StartPhoneVerification:
                    return "mobile.players.v1.startPhoneVerification";
                case VsEndpointIdentity.VerifyPhone:
                    return "mobile.players.v1.verifyPhone";
                default:
                    return "ERROR";
            }
        }

        /// <summary>
        /// No-op callbacks used in place of a null callback, so the helpers and handlers can invoke
        /// callbacks without checks. The generic overload fits any result-carrying struct callback
        /// through type inference.
        /// </summary>
        protected void NullRod(NetRequestStatus _netStatus)
        {
        }

        protected void NullRod<T>(NetRequestStatus _netStatus, T _result)
        {
        }

        /// <summary>
        /// Decides the retry loop's next state from a server error. A session error rebuilds the
        /// session with CreateSessionInline and returns TRY_AGAIN. Reauthentication is requested
        /// and FINISHED returned when that rebuild fails, on an authentication error, or on either
        /// kind of error when _immediateReauth is set. Any other code returns FINISHED with no side
        /// effect.
        /// </summary>
        async Task<RpcCallStatus> HandleCriticalAPIErrors(NetRequestStatus _netStatus, bool _immediateReauth = false)
        {
            // The raw code is translated through VS_SERVER_ERROR_CODES, so a code not in the table
            // arrives as UNKNOWN_ERROR_CODE and ends the loop without side effects.
            VsServerError errorCode = GetServerErrorCodeEnum(_netStatus.error.code);

            bool sessionError = IsSessionError(errorCode);
            bool authError = IsAuthenticationError(errorCode);
            bool needsReauth = sessionError || authError;

            // Sometimes we can't handle the error internally so the dev will need to fix
            // any session or auth errors. Set have the user reauth immediately (only effects
            // session errors)
            if (_immediateReauth && needsReauth)
            {
                return HandleAuthenticationError();
            }

            if (IsSessionError(errorCode))
            {
                NetRequestStatus netRequestStatus = await CreateSessionInline();
                if (netRequestStatus.HasError)
                {
                    return HandleAuthenticationError();
                }
                return RpcCallStatus.TRY_AGAIN;
            }
            else if (IsAuthenticationError(errorCode))
            {
                return HandleAuthenticationError();
            }

            return RpcCallStatus.FINISHED;
        }

        /// <summary>
        /// Always ends the loop. Reauthentication itself happens in whatever
        /// VsCallbackManager.RequestReauthentication calls.
        /// </summary>
        RpcCallStatus HandleAuthenticationError()
        {
            VsCallbackManager.RequestReauthentication();
            return RpcCallStatus.FINISHED;
        }

        /// <summary>
        /// Order matters here: GetServerErrorCodeEnum returns the array index cast to
        /// VsServerError, so position n must line up with the enum member whose value is n.
        /// Inserting a code anywhere but at the end shifts every later mapping.
        /// </summary>
        public static readonly int[] VS_SERVER_ERROR_CODES = new int[]
        {
            -32000,
            10,
            20,
            30,
            101,
            102,
            103,
            104,
            201,
            202,
            203,
            301,
            302,
            404,
            501,
            502,
            503,
            504,
            505,
            506,
            507,
            508,
            601,
            602,
            603,
            604,
            701,
            702,
            703,
            704,
            705,
            706,
            707,
            708,
            709,
            801,
            802,
            803
        };

        /// <summary>
        /// A code of 0 maps to NO_ERROR without consulting the table. Otherwise the first matching
        /// index is cast: 10 sits at index 1 and returns (VsServerError)1, and 101 sits at index 4
        /// and returns (VsServerError)4. A code absent from the table, such as 999, returns
        /// UNKNOWN_ERROR_CODE.
        /// </summary>
        public static VsServerError GetServerErrorCodeEnum(int _n_server_error_code)
        {
            if (_n_server_error_code == 0)
            {
                return VsServerError.NO_ERROR;
            }

            int length = VS_SERVER_ERROR_CODES.Length;
            for (int idx = 0; idx < length; idx++)
            {
                if (VS_SERVER_ERROR_CODES[idx] == _n_server_error_code)
                {
                    return (VsServerError)idx;
                }
            }

            return VsServerError.UNKNOWN_ERROR_CODE;
        }

        /// <summary>
        /// Twelve members return true. Every other value, including UNKNOWN_ERROR_CODE and the four
        /// session errors, returns false. HandleCriticalAPIErrors requests reauthentication for
        /// these without trying a session rebuild.
        /// </summary>
        public static bool IsAuthenticationError(VsServerError _errorCode)
        {
            if (_errorCode == VsServerError.NO_ERROR)
            {
                return true;
            }
            if (_errorCode == VsServerError.INVALID_REGION)
            {
                return true;
            }
            if (_errorCode == VsServerError.INVALID_APPLICATION_ID)
            {
                return true;
            }
            if (_errorCode == VsServerError.INVALID_SDK_VERSION)
            {
                return true;
            }
            if (_errorCode == VsServerError.AUTHENTICATION_ACCOUNT_NOT_FOUND)
            {
                return true;
            }
            if (_errorCode == VsServerError.AUTHENTICATION_INVALID_PASSWORD)
            {
                return true;
            }
            if (_errorCode == VsServerError.AUTHENTICATION_ACCOUNT_IS_NOT_VERIFIED)
            {
                return true;
            }
            if (_errorCode == VsServerError.AUTHENTICATION_MISSING_AUTHENTICATION_TOKEN)
            {
                return true;
            }
            if (_errorCode == VsServerError.AUTHENTICATION_UNABLE_TO_DECODE_TOKEN)
            {
                return true;
            }
            if (_errorCode == VsServerError.AUTHENTICATION_BAD_OR_MISSING_TOKEN)
            {
                return true;
            }
            if (_errorCode == VsServerError.AUTHENTICATION_INVALID_AUTHENTICATION)
            {
                return true;
            }
            if (_errorCode == VsServerError.AUTHENTICATION_COULD_NOT_FIND_LINKED_PLAYER_INFORMATION)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// These four members are the only errors that make the retry loops rebuild the session and
        /// resend.
        /// </summary>
        public static bool IsSessionError(VsServerError _errorCode)
        {
            if (_errorCode == VsServerError.SESSION_NO_ACTIVE_SESSION)
            {
                return true;
            }
            if (_errorCode == VsServerError.SESSION_SESSION_NOT_FOUND)
            {
                return true;
            }
            if (_errorCode == VsServerError.SESSION_INVALID_SESSION)
            {
                return true;
            }
            if (_errorCode == VsServerError.SESSION_PLAYER_ACCOUNT_IS_NOT_LINKED)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// FIRST_TRY starts every loop, TRY_AGAIN marks the single resend after a session rebuild,
        /// and FINISHED ends the loop whether or not an error remains.
        /// </summary>
        enum RpcCallStatus { FIRST_TRY, TRY_AGAIN, FINISHED }
    }
}

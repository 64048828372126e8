/*
 * Registers this PC with a cloud device-management service and stores the identity and encrypted
 * MQTT credentials it returns. RegisterDevice runs under a one-slot semaphore. It returns early
 * when there is no token, and it counts the PC as registered when both the certificate file and
 * the private-key file exist. Otherwise RegisterDeviceHelper builds the request with
 * CreateHttpRequestBuilder and the body with GetRegisterDevicePayload, sends a POST or PUT, and
 * maps the HTTP status to a result. On success ProcessRegisterDeviceResponse writes to the store
 * and UpdateStateOnlineBackgroundTask reports the online state. UpdateDeviceType reuses the helper
 * in update mode and records the new type in the store.
 */
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.Utilities;
using BaseOAuthClient = IXVEVO.UnifiedLogin.OAuth.BaseOAuthClient;
using HttpRequestBuilder = IXVEVO.Omen.Core.Utilities.HttpRequestBuilder;
using HttpRequestHelper = IXVEVO.Omen.Core.Utilities.HttpRequestHelper;
using IAuthorizationProvider = IXVEVO.Omen.Core.Utilities.IAuthorizationProvider;
using IHttpErrorResponseHandler = IXVEVO.Omen.Core.Utilities.IHttpErrorResponseHandler;
using OCCCloudUrl = IXVEVO.Omen.Core.Utilities.OCCCloudUrl;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    public class DeviceRegistration : IDeviceRegistration
    {
        /// <summary>
        /// Prefix that LogError adds to every message it forwards to GAExecptionProcessor.
        /// </summary>
        private const string DEVICE_GA_EXCEPTION = "DeviceRegistrationGAException";
        /// <summary>
        /// Created with an initial count of 1, so at most one holder at a time; RegisterDevice runs
        /// its whole check-then-register body under it.
        /// </summary>
        private readonly SemaphoreSlim _lock;
        private readonly IAuthorizationProvider _authProvider;
        private readonly IOCCCommonStore _store;
        /// <summary>
        /// Reassigned on every UpdateStateOnlineBackgroundTask run with a config for the server
        /// stack read at that moment.
        /// </summary>
        private BaseOAuthClient _clientConfig;
        private readonly AppSettingsHelper _appSettingsHelper;

        public DeviceRegistration(IAuthorizationProvider authProvider, IOCCCommonStore store)
        {
            _authProvider = authProvider;
            _store = store;
            _appSettingsHelper = new AppSettingsHelper();
            _lock = new SemaphoreSlim(1);
        }

        /// <summary>
        /// Idempotent call that will register the PC to the cloud
        /// if an authorization token is present and it is not already registered
        /// </summary>
        /// <returns>DeviceRegistrationStatus</returns>
        public Task<IDeviceRegistrationResult> RegisterDevice()
        {
            // Because the token check, the IsRegistered check and the request all sit inside one
            // lock-held function, two overlapping calls cannot both find the PC unregistered and
            // both send a POST.
            return _lock.RunFuncWithLockAsync(async () =>
            {
                IDeviceRegistrationResult result = new DeviceRegistrationResult();
                try
                {
                    // A null or empty token returns NoToken before any file check or network call.
                    if (string.IsNullOrEmpty(_authProvider.GetToken()))
                    {
                        result.DeviceRegistrationStatus = DeviceRegistrationStatus.NoToken;
                        LoggingExtensions.LogError(this, "No Authorization Token Present");
                        return result;
                    }
                    // Registration state comes only from the certificate and key files on disk,
                    // not from the cloud.
                    if (!IsRegistered())
                    {
                        LoggingExtensions.LogInfo(this, "Registering Device");
                        result = await RegisterDeviceHelper().ConfigureAwait(false);
                        if(result == null)
                        {
                            this.LogWarn("Device Registration Was Null");
                            return result;
                        }
                        // A null payload means a non-OK, non-BadRequest status or an exception;
                        // BadRequest fills the payload with a list of existing devices, and the
                        // status is left untouched then.
                        if (result.Payload == null)
                        {
                            result.DeviceRegistrationStatus = DeviceRegistrationStatus.Fail;
                        }
                        else if (result.Payload.Count == 1 && result.HttpStatusCode != HttpStatusCode.BadRequest)
                        {
                            //device registration success
                            ProcessRegisterDeviceResponse(result.Payload[0], _store);
                            // After a new registration the helper has forced deviceType to "host",
                            // so RegisterType becomes "host" here; UpdateDeviceType later compares
                            // against it. DeviceName was already set inside
                            // ProcessRegisterDeviceResponse.
                            _store.RegisterType = result.Payload[0].deviceType;
                            _store.DeviceName = result.Payload[0].deviceName;
                            result.DeviceRegistrationStatus = DeviceRegistrationStatus.Success;

                            // Runs synchronously while the lock is still held, so RegisterDevice
                            // does not complete until the online-state attempt returns or
                            // subscribes for a retry.
                            UpdateStateOnlineBackgroundTask();
                        }
                        LoggingExtensions.LogInfo(this, $"DeviceRegistrationStatus: {result.DeviceRegistrationStatus.ToString()}");
                        return result;
                    }
                    else
                    {
                        LoggingExtensions.LogInfo(this, "Already Registered");
                        result.DeviceRegistrationStatus = DeviceRegistrationStatus.AlreadyRegistered;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the token lookup, the file checks or the store writes all
                    // become Fail with a null payload.
                    this.LogException(ex, "Registration failed");
                    result.DeviceRegistrationStatus = DeviceRegistrationStatus.Fail;
                    result.Payload = null;
                }

                return result;
            });
        }

        /// <summary>
        /// Event Handler for successful registration
        /// Sends the 'online' state for the device
        /// </summary>
        public virtual void UpdateStateOnlineBackgroundTask()
        {
            // Called directly after a successful registration and, when account info was missing,
            // again later as a content-changed handler on AccountPublisherStorage.
            LoggingExtensions.LogInfo("Device Registration Successful: Send online state");

            // Detaches itself first, so a subscription added on an earlier attempt is removed
            // before this attempt decides whether to add one again.
            AccountPublisherStorage.Instance.UnregisterContentChangedEvent(UpdateStateOnlineBackgroundTask);

            CommonStore commonStoreInfoObject = new ();
            CommonSettings commonSettingsObject = _appSettingsHelper.GetCommonSettings();
            AccountInfo accountInfoObject = _appSettingsHelper.GetAccountInfo();

            try
            {
                // The comparison is case-insensitive through ToLower: "CN" becomes "cn" and gives
                // true. A missing account info or CountryResidence throws NullReferenceException,
                // which is handled below.
                commonStoreInfoObject.IsChinaUser = accountInfoObject.CountryResidence.ToLower() == "cn";
                LoggingExtensions.LogInfo(this, $"IsChinaUser from accountSettings: {accountInfoObject.CountryResidence}");
            }
            catch (NullReferenceException e)
            {
                LoggingExtensions.LogInfo(this, $"NullReferenceException Error getting CountryResidence from account settings, wait for account settings to exist to try again: {e}");
                // Defers the whole online-state step until account storage reports a change, then
                // this method runs again from the top.
                AccountPublisherStorage.Instance.RegisterContentChangedEvent(UpdateStateOnlineBackgroundTask);
                return;
            }
            catch (Exception e)
            {
                // Other failures give up with no retry subscription.
                LoggingExtensions.LogError(this, $"Error getting IsChinaUser from acountSettings, unable to updateState on login: {e}");
                return;
            }

            commonStoreInfoObject.IsFriendsToggleEnabled = commonSettingsObject.FriendsToggle;
            LoggingExtensions.LogInfo(this, $"Current FriendsToggle from commonsettings: {commonSettingsObject.FriendsToggle}");
            LoggingExtensions.LogInfo(this, $"Current IsGameActivityPrivacyOn from commonsettings: {commonSettingsObject.IsGameActivityPrivacyOn}");

            // A fresh client config for the current server stack is built on every call rather
            // than reused.
            _clientConfig = new WELVAVELClientConfig(commonSettingsObject.ServerStack);
            LoggingExtensions.LogInfo(this, $"Current server stack from commonsettings: {commonSettingsObject.ServerStack}");

            // Sends the consolidated state "online"; the boolean result is only logged.
            bool result = _clientConfig.CalculateAndUpdateConsolidatedState("online");
            LoggingExtensions.LogInfo(this, $"updateState result: {result}");
        }

        /// <summary>
        /// Idempotent check for if a Device has been registered already
        /// </summary>
        /// <returns>boolean</returns>
        public virtual bool IsRegistered()
        {
            // Both files must exist; if either is missing the PC counts as unregistered and
            // RegisterDevice will POST again.
            return File.Exists(_store.PathToCertificate) && File.Exists(_store.PathToPrivateKey);
        }

        internal virtual CloudDeviceJson.ChassisTypes GetCurrentChassisType()
        {
            // Reads the chassis types of the system enclosures through WMI.
            using (ManagementClass mmntClass = new ManagementClass("Win32_SystemEnclosure"))
            {
                // The accepted range runs from the smallest to the largest value defined in the
                // ChassisTypes enum.
                int MinChassisValue = Enum.GetValues(typeof(CloudDeviceJson.ChassisTypes)).Cast<int>().Min();
                int MaxChassisValue = Enum.GetValues(typeof(CloudDeviceJson.ChassisTypes)).Cast<int>().Max();

                foreach (ManagementBaseObject instance in mmntClass.GetInstances())
                {
                    // Each enclosure reports an array of chassis codes; the first code in range
                    // from the first matching enclosure is returned.
                    foreach (int chassisType in (UInt16[])(instance["ChassisTypes"]))
                    {
                        if ((MinChassisValue <= chassisType) && (chassisType <= MaxChassisValue))
                        {
                            return (CloudDeviceJson.ChassisTypes)chassisType;
                        }
                    }
                }
                // Reached when there are no enclosures or no code falls in range.
                return CloudDeviceJson.ChassisTypes.Unknown;
            }
        }

        internal virtual CloudDeviceJson.ChassisTypes GetChassisType()
        {
            var currentChassisType = GetCurrentChassisType();
            // Laptop and Notebook both collapse to Laptop; every other value, including Unknown,
            // is reported as Desktop.
            var laptopChassis = new[] { CloudDeviceJson.ChassisTypes.Laptop, CloudDeviceJson.ChassisTypes.Notebook };
            if (laptopChassis.Contains(currentChassisType)) return CloudDeviceJson.ChassisTypes.Laptop;
            return CloudDeviceJson.ChassisTypes.Desktop;
        }

        public virtual string GetChassisTypeForRegistration()
        {
            // Example: a Notebook enclosure maps to Laptop, which is sent as "laptop".
            return GetChassisType().ToString().ToLower();
        }


        /// <summary>
        /// Saves values retrieved from a successful registration
        /// </summary>
        /// <param name="deviceJson"></param>
        /// <param name="commonStore"></param>
        /// <returns></returns>
        internal virtual bool ProcessRegisterDeviceResponse(CloudDeviceJson deviceJson, IOCCCommonStore commonStore)
        {
            // A null device leaves the store untouched; RegisterDevice ignores the returned flag.
            if (deviceJson is null)
            {
                return false;
            }

            commonStore.DeviceId = deviceJson.deviceId;
            commonStore.DeviceName = deviceJson.deviceName;
            commonStore.ThingName = deviceJson.thingName;
            // The certificate and the private key are passed through CryptUtility.Encrypt before
            // the store saves them.
            commonStore.SaveMqttCertificate(Cryptography.CryptUtility.Encrypt(deviceJson.certificatePEM));
            commonStore.SaveMqttPrivateKey(Cryptography.CryptUtility.Encrypt(deviceJson.privateKey));

            return true;
        }


        /// <summary>
        /// Sends the RegisterDevice request
        /// </summary>
        /// <returns>IDeviceRegistrationResult</returns>
        internal virtual Task<IDeviceRegistrationResult> RegisterDeviceHelper(bool update = false, bool isHost = true)
        {
            // Runs on the thread pool because the POST and PUT helpers return through out
            // parameters and block until the response arrives.
            return Task.Run(() =>
            {
                IDeviceRegistrationResult result = new DeviceRegistrationResult();
                try
                {
                    OCCCloudUrl url = _store.DeviceManagementUrl;

                    // In update mode the stored DeviceId is passed, so CreateHttpRequestBuilder
                    // adds a DeviceId header; a new registration passes an empty string and gets
                    // no such header.
                    var httpRequestBuilder = CreateHttpRequestBuilder(url, _authProvider, new OCCHttpErrorResponseHandler(), update ? _store.DeviceId : string.Empty);
                    // A new registration always builds a host payload; an update sends the type
                    // requested by UpdateDeviceType.
                    string payload = GetRegisterDevicePayload(isHost);
                    string jsonResponse;
                    HttpStatusCode statusCode = HttpStatusCode.OK;

                    if (update)
                    {
                        // The update targets the device's own resource, formed as the base
                        // endpoint followed by "/" and the stored device id.
                        httpRequestBuilder.Endpoint = httpRequestBuilder.Endpoint + "/" + _store.DeviceId; // append device_id at end
                        jsonResponse = SendPutData(httpRequestBuilder, payload, out statusCode);
                    }
                    else
                    {
                        jsonResponse = SendPostData(httpRequestBuilder, payload, out statusCode);
                    }

                    result.HttpStatusCode = statusCode;
                    switch (statusCode)
                    {
                        // An OK update leaves Payload null; UpdateDeviceType treats the OK status
                        // alone as success.
                        case HttpStatusCode.OK:
                            if (!update)
                            {
                                var deviceJson = JsonToCloudDeviceJson<CloudDeviceJson>(jsonResponse);
                                // The type is forced to "host" whatever the server returned, and
                                // RegisterDevice then stores it as RegisterType.
                                deviceJson.deviceType = "host";
                                result.Payload = new List<CloudDeviceJson>() { deviceJson };
                            }
                            this.LogInfo("DeviceRegistration RegisterDeviceHelper Registered: " + statusCode.ToString());

                            break;
                        case HttpStatusCode.BadRequest:
                            // A 400 response body is parsed as a list of existing devices;
                            // RegisterDevice does not count it as success.
                            result.Payload = JsonToCloudDeviceJson<List<CloudDeviceJson>>(jsonResponse);
                            this.LogInfo("DeviceRegistration RegisterDeviceHelper Bad Request: too many devices");
                            break;
                        // Any status other than OK or BadRequest logs the error, which also sends
                        // a GA exception through LogError, then tracks an analytics exception and
                        // an App Center event.
                        default:
                            StringBuilder message = new StringBuilder("DeviceRegistration RegisterDeviceHelper Failed to register the device: " + statusCode.ToString() + " ");
                            LogError(message.ToString());
                            result.Payload = null; //not a successful registration return nothing
                            SendRegisterationError(statusCode); 
                            VSAppCenterLogger.Instance?.SendEvent("RestAPIEvent", "Failed to register the device: " + statusCode.ToString());
                            break;
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    // On an exception the result keeps a null payload and HttpStatusCode 0, which
                    // RegisterDevice turns into Fail.
                    this.LogError($"{nameof(DeviceRegistration)} {nameof(RegisterDeviceHelper)} Exception: {ex}");
                    VSAppCenterLogger.Instance?.SendEvent("RestAPIEvent", $"Exception while Registering device: {ex}");
                    return result;
                }
            });
        }
        internal virtual void SendRegisterationError(HttpStatusCode statusCode)
        {
            // Concatenating the enum inserts its name, for example "Device registration failed
            // with error code (NotFound)".
            var message = "Device registration failed with error code (" + statusCode + ")";
            IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackException(message);
        }

        internal virtual T JsonToCloudDeviceJson<T>(string json)
        {
            // Generic so the same call parses one CloudDeviceJson for an OK reply and a list for a
            // BadRequest reply.
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Formats the payload for the register endpoint
        /// </summary>
        /// <param name="isHost">If set to true registers as host, default</param>
        /// <returns>A payload string</returns>
        internal virtual string GetRegisterDevicePayload(bool isHost)
        {

            dynamic payload = new ExpandoObject();
            // The machine's host name is used as both the device name and the friendly name.
            payload.deviceName = Dns.GetHostName();
            payload.friendlyName = payload.deviceName;
            payload.deviceType = (isHost ? "host" : "client");
            // Identifies the hardware through the publisher-scoped system id, which is independent
            // of the host name.
            payload.hardwareId = GethardwareId();
            payload.chassisType = GetChassisTypeForRegistration();

            // Produces a JSON object with deviceName, friendlyName, deviceType ("host" or
            // "client"), hardwareId and chassisType.
            return JsonConvert.SerializeObject(payload);
        }

        ///Occ End Point Device Registration (POST)
        ///@body = Occ Device Registration Object
        internal virtual string SendPostData(HttpRequestBuilder httpRequestBuilder, string json, out HttpStatusCode statusCode)
        {
            // Returns the raw response body and reports the HTTP status through the out parameter,
            // which RegisterDeviceHelper then switches on.
            return HttpRequestHelper.PostData<string>(httpRequestBuilder, json, out statusCode);
        }

        ///Occ End Point Device Registration update (PUT)
        ///@body = Occ Device Registration Object
        ///Occ DeviceId header value is required
        internal virtual string SendPutData(HttpRequestBuilder httpRequestBuilder, string json, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.PutData<string>(httpRequestBuilder, json, out statusCode);
        }

        internal virtual void LogError(string msg)
        {
            Utilities.OMENEventSource.Log.Error(msg);
            // Every call also forwards the message to GA, prefixed with DEVICE_GA_EXCEPTION and "
            // Exception: ".
            GAExecptionProcessor.SendGAException(DEVICE_GA_EXCEPTION + " Exception: " + msg);
        }

        internal virtual void LogInfo(string msg)
        {
            // Calls in this class written as this.LogInfo or this.LogError with one string bind to
            // these instance methods rather than to any extension method, because instance methods
            // take precedence.
            Utilities.OMENEventSource.Log.Info(msg);
        }

        public static string GethardwareId()
        {
            // Asks Windows for the system identifier scoped to the app's publisher and copies its
            // buffer into a byte array.
            var systemIdentificationInfo = Windows.System.Profile.SystemIdentification.GetSystemIdForPublisher();
            var dataReader = Windows.Storage.Streams.DataReader.FromBuffer(systemIdentificationInfo.Id);
            var bytes = new byte[systemIdentificationInfo.Id.Length];
            dataReader.ReadBytes(bytes);
            // BitConverter.ToString writes upper-case hex pairs joined by hyphens, for example
            // bytes 0x0A, 0xFF become "0A-FF".
            string hardwareId = BitConverter.ToString(bytes);

            return hardwareId;
        }

        /// <summary>
        /// Creates an HTTPRequestBuilder object that can be used to execute an HTTP call
        /// against the OCC cloud to register a PC to the cloud.
        /// </summary>
        /// <param name="url">
        /// An OCCCloudUrl object that contains the endpoint for this call
        /// </param>
        /// <param name="authorizationProvider">
        /// An object that provides the Authorization header value for this call
        /// </param>
        /// <param name="deviceId">
        /// if passed, indicates that the device is already registered and that
        /// this call is being made to re-register the device
        /// </param>
        /// <returns>HttpRequestBuilder</returns>
        public virtual HttpRequestBuilder CreateHttpRequestBuilder(OCCCloudUrl url,
                                                                   IAuthorizationProvider authorizationProvider,
                                                                   IHttpErrorResponseHandler errorResponseHandler,
                                                                   string deviceId = "")
        {

            CryptUtil cryptoUtil = new();
            var buf = cryptoUtil.GetDecrypt16bitKey();
            // The decrypted stored user id appears only in the log line below; the Isen-Id header
            // uses the provider's UserId.
            var decryptedUserId = cryptoUtil.DecryptData(buf, _store.UserId);
            this.LogInfo($"DeviceRegistration CreateHttpRequestBuilder : Store_Isen-Id:{decryptedUserId}, Auth:{authorizationProvider.UserId}");

            HttpRequestBuilder httpRequestBuilder = new HttpRequestBuilder
            {
                Endpoint = url.URL,
                AuthProvider = authorizationProvider,
                ContentType = "application/json",
                ErrorHandler = errorResponseHandler,
                Logger = new OmenHttpLogger()
            };
            // Replaces the header collection, so Version and Isen-Id are the only headers until
            // DeviceId is added.
            httpRequestBuilder.Headers = new WebHeaderCollection
            {
                { "Version", url.Version },
                { "Isen-Id", authorizationProvider.UserId }
            };
            if (!string.IsNullOrEmpty(deviceId))
            {
                // WebHeaderCollection.Add(string) parses the "name:value" form, so this adds a
                // DeviceId header carrying the id.
                httpRequestBuilder.Headers.Add("DeviceId:" + deviceId);
            }

            return httpRequestBuilder;
        }

        /// <summary>
        /// Update PC as a client device if registered as host/client
        /// </summary>
        /// <param name="isHost">If true registers as host type, default it is client</param>
        /// <returns>returns IDeviceRegistrationResult Whether a quest/client or host/client</returns>
        public async Task<IDeviceRegistrationResult> UpdateDeviceType(bool isHost)
        {
            // Starts as "client" and switches to "host" only when isHost is true.
            var registerDeviceAs = "client";
            var result = new DeviceRegistrationResult();
            if (isHost)
            {
                registerDeviceAs = "host";
            }
           
            // The ordinal, case-sensitive match against the last stored type skips the request
            // when nothing would change.
            if (registerDeviceAs.Equals(_store.RegisterType))
            {
                result.DeviceRegistrationStatus = DeviceRegistrationStatus.AlreadyRegistered;
            }
            else
            {
                // The PUT body carries the requested type, and an OK update counts as success even
                // though its payload stays null.
                var obj = await RegisterDeviceHelper(true, isHost);
                // Fail is chosen when the payload is null and the status is not OK, which also
                // covers a null result from the helper.
                if (obj?.Payload == null && obj?.HttpStatusCode != HttpStatusCode.OK)
                {
                    result.DeviceRegistrationStatus = DeviceRegistrationStatus.Fail;
                }
                else if (obj.HttpStatusCode == HttpStatusCode.OK || obj.Payload.Count == 1)
                {
                    // Example: a PUT answered with OK has a null payload but status OK, so it
                    // lands here and RegisterType becomes the requested type.
                    result.DeviceRegistrationStatus = DeviceRegistrationStatus.Success;
                    //update the last know register type
                    _store.RegisterType = registerDeviceAs;
                }
                // Returns Fail, Success or the default status; a request that changes nothing
                // returns AlreadyRegistered below.
                return result;
            }
            return result;
        }
    }
}

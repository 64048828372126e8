/*
 * Registers this machine with the device-management service and saves the returned device identity
 * into app settings. RegisterDevice runs under a one-slot semaphore and skips the call when a
 * device ID is already stored; otherwise it runs RegisterDeviceInformation on a worker thread.
 * That method builds a JSON payload from the host name, the publisher system ID and the WMI
 * chassis type. It sends the payload by POST, or by PUT to the device's own endpoint when update
 * is set, and turns the HTTP status into a list of CloudDeviceJson or null. The
 * _registrationRejected field carries a BadRequest outcome from the worker back to RegisterDevice,
 * which maps the list onto a DeviceRegistrationResult status.
 */
using IXVEVO.UnifiedLogin.OAuth.Utilities;
using IXVEVO.UnifiedLogin.Utilities.DeviceRegistration.Enums;
using IXVEVO.UnifiedLogin.Utilities.DeviceRegistration.Interfaces;
using IXVEVO.UnifiedLogin.Utilities.DeviceRegistration.Utilities;
using Newtonsoft.Json;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Management;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.System.Profile;
using IXVEVO.UnifiedLogin.Events;

namespace IXVEVO.UnifiedLogin.Utilities.DeviceRegistration
{
    public class DeviceRegistration
    {
        private const string DEVICE_GA_EXCEPTION = "DeviceRegistrationGAException";

        private CommonStore store = new CommonStore();
        private SemaphoreSlim _lock;
        /// <summary>
        /// Set by RegisterDeviceInformation when a first-time registration gets BadRequest.
        /// RegisterDevice clears it before each attempt and reads it afterwards, so one call's
        /// rejection does not carry into the next.
        /// </summary>
        private bool _registrationRejected;
        private IAuthorizationProvider _authProvider;
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// These two wrapper properties let the settings and analytics helpers be replaced after
        /// construction. The methods below reach the helpers through them.
        /// </summary>
        internal AppSettingsHelper AppSettingsHelperWrapper { get { return _appSettingsHelper; } set { this._appSettingsHelper = value; } }
        internal AnalyticsBridge AnalyticsBridgeWrapper { get { return _analyticsBridge; } set { this._analyticsBridge = value; } }

        private AppSettingsHelper _appSettingsHelper = new AppSettingsHelper();
        private AnalyticsBridge _analyticsBridge = new AnalyticsBridge();

        public DeviceRegistration(IAuthorizationProvider authProvider, IEventAggregator eventAggregator)
        {
            _authProvider = authProvider;
            _lock = new SemaphoreSlim(1);
            // A null eventAggregator falls back to the service locator's instance, so
            // reportOnlineStateEvent can still be published.
            _eventAggregator = eventAggregator ?? CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>();
        }

        /// <summary>
        /// The whole check-and-register sequence holds _lock. Two concurrent calls on the same
        /// instance therefore cannot both see an empty device ID and both register.
        /// </summary>
        public async Task<IDeviceRegistrationResult> RegisterDevice(bool isHost)
        {
            return await _lock.RunFuncWithLockAsync(async () =>
            {
                var result = new DeviceRegistrationResult();
                try
                {
                    // A stored device ID means the device is already registered, and no request is
                    // sent.
                    if (string.IsNullOrEmpty(AppSettingsHelperWrapper.GetDeviceID()))
                    {
                        _registrationRejected = false;
                        var registerResults = await RegisterDeviceHelper(isHost).ConfigureAwait(false);
                        if (registerResults == null)
                        {
                            result.DeviceRegistrationStatus = DeviceRegistrationStatus.Fail;
                        }
                        else if (registerResults.Count == 1 && !_registrationRejected)
                        {
                            // Success needs exactly one entry and no rejection. A first-time OK
                            // always yields one entry. A BadRequest list, even one holding a
                            // single device, sets _registrationRejected and falls through to
                            // TooManyDevices.
                            ProcessRegisterDeviceResponse(registerResults[0]);
                            AppSettingsHelperWrapper.SetDeviceTypeWrapper(registerResults[0].deviceType);
                            AppSettingsHelperWrapper.SetDeviceNameWrapper(registerResults[0].deviceName);
                            result.DeviceRegistrationStatus = DeviceRegistrationStatus.Success;
                            // Published only after the new device ID has been stored.
                            _eventAggregator.GetEvent<reportOnlineStateEvent>().Publish();
                        }
                        else
                        {
                            // An empty list also lands here. The payload carries whatever device
                            // list the service returned.
                            result.DeviceRegistrationStatus = DeviceRegistrationStatus.TooManyDevices;
                            result.Payload = registerResults;
                        }
                        return result;
                    }
                    result.DeviceRegistrationStatus = DeviceRegistrationStatus.AlreadyRegistered;
                    return result;
                }
                catch (Exception exception)
                {
                    // Exceptions from the settings helpers or the event publish end here as Fail.
                    // RegisterDeviceInformation catches its own exceptions and returns null, which
                    // also maps to Fail.
                    LogError("Registration failed: " + exception.Message);
                    result.DeviceRegistrationStatus = DeviceRegistrationStatus.Fail;
                    VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"Exception in {nameof(RegisterDevice)}: {exception}");
                    return result;
                }
            }).ConfigureAwait(false);

        }

        /// <summary>
        /// Queries WMI Win32_SystemEnclosure and returns the first reported chassis code that lies
        /// between the smallest and largest numeric values of ChassisTypes. Codes outside that
        /// range are skipped in favour of the next one, and Unknown is returned when none fits.
        /// </summary>
        internal virtual ChassisTypes GetCurrentChassisType()
        {
            using (ManagementClass mc = new ManagementClass("Win32_SystemEnclosure"))
            {
                var minValue = Enum.GetValues(typeof(ChassisTypes)).Cast<int>().Min();
                var maxValue = Enum.GetValues(typeof(ChassisTypes)).Cast<int>().Max();
                foreach (ManagementObject item in mc.GetInstances())
                {
                    foreach (var type in (ushort[])item["ChassisTypes"])
                    {
                        if (type >= minValue && type <= maxValue)
                        {
                            return (ChassisTypes)type; // got the wmi result! return it.
                        }
                    }
                }

                return ChassisTypes.Unknown;
            }
        }

        /// <summary>
        /// Collapses the WMI result to two values. Laptop and Notebook become Laptop; every other
        /// value, Unknown included, becomes Desktop.
        /// </summary>
        internal virtual ChassisTypes GetChassisType()
        {
            var chassis = GetCurrentChassisType();
            if ((chassis == ChassisTypes.Laptop) || (chassis == ChassisTypes.Notebook))
            {
                return ChassisTypes.Laptop;
            }
            return ChassisTypes.Desktop;
        }

        /// <summary>
        /// Sent as the payload's chassisType field. In this class it yields only "laptop" or
        /// "desktop", because enum ToString gives the member name.
        /// </summary>
        public virtual string GetChassisTypeForRegistration()
        {
            return GetChassisType().ToString().ToLower();
        }

        /// <summary>
        /// Stores the service-assigned device ID, name and thing name, and returns false without
        /// storing anything for a null response. The stored device ID is what later makes
        /// RegisterDevice report AlreadyRegistered.
        /// </summary>
        internal virtual bool ProcessRegisterDeviceResponse(CloudDeviceJson deviceJson)
        {
            if (deviceJson == null)
            {
                return false;
            }

            AppSettingsHelperWrapper.SetDeviceIDWrapper(deviceJson.deviceId);
            AppSettingsHelperWrapper.SetDeviceNameWrapper(deviceJson.deviceName);
            AppSettingsHelperWrapper.SetThingNameWrapper(deviceJson.thingName);
            return true;
        }

        /// <summary>
        /// Moves the blocking HTTP call in RegisterDeviceInformation onto a thread-pool thread so
        /// that RegisterDevice can await it.
        /// </summary>
        internal virtual Task<List<CloudDeviceJson>> RegisterDeviceHelper(bool isHost, bool update = false)
        {
            return Task.Run(() =>
            {
                return RegisterDeviceInformation(isHost, update);
            });
        }
        /// <summary>
        /// Returns a one-item list on a first-time OK and an empty list on an update OK. BadRequest
        /// returns the service's device list, while any other status or an exception returns null.
        /// </summary>
        internal List<CloudDeviceJson> RegisterDeviceInformation(bool isHost, bool update = false)
        {
            try
            {
                var currentDeviceId = AppSettingsHelperWrapper.GetDeviceID();
                var url = store.DeviceManagementUrl;
                // The DeviceId header is sent only for updates. A first-time registration passes
                // an empty ID, which CreateHttpRequestBuilder skips.
                var httpRequestBuilder = CreateHttpRequestBuilder(url, _authProvider, update ? currentDeviceId : string.Empty);
                string content = GetRegisterDevicePayload(isHost);
                var ret = new List<CloudDeviceJson>();
                string result;
                HttpStatusCode status = HttpStatusCode.OK;
                if (update)
                {
                    // An update addresses the existing device by path: for a stored ID X, the
                    // endpoint becomes the base URL followed by "/X".
                    httpRequestBuilder.Endpoint = httpRequestBuilder.Endpoint + "/" + currentDeviceId;
                    result = SendPutData(httpRequestBuilder, content, out status);
                }
                else
                {
                    result = SendPostData(httpRequestBuilder, content, out status);
                }
                switch (status)
                {
                    case HttpStatusCode.OK:
                        if (!update)
                        {
                            // deviceType is set from isHost, matching the value sent in the
                            // payload, and RegisterDevice later saves it to settings.
                            var singleResult = JsonToCloudDeviceJson<CloudDeviceJson>(result);
                            singleResult.deviceType = isHost ? "host" : "client";
                            ret = new List<CloudDeviceJson>() { singleResult };
                        }
                        LogInfo("Registered");
                        break;
                    case HttpStatusCode.BadRequest:
                        // The BadRequest body is read as the list of devices already on the
                        // account. RegisterDevice returns that list as the payload of
                        // TooManyDevices.
                        ret = JsonToCloudDeviceJson<List<CloudDeviceJson>>(result);
                        if (!update)
                        {
                            // Only a first-time registration flags the rejection. An update that
                            // gets BadRequest still returns the list, but without the flag.
                            _registrationRejected = true;
                        }
                        LogInfo("Device Has too many devices");
                        AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.RegisterDeviceException, (int)status, "Too many devices").ConfigureAwait(false);
                        break;
                    default:
                        LogError(string.Format("Failed to register the device: {0}", status));
                        // Null tells RegisterDevice to report Fail.
                        ret = null;
                        AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.RegisterDeviceException, (int)status, "Failed to register device").ConfigureAwait(false);
                        break;
                }

                return ret;
            }
            catch (Exception e)
            {
                LogError("Exception while Registering device: " + e.Message);
                AnalyticsBridgeWrapper.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.RegisterDeviceException, -1, e.Message).ConfigureAwait(false);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"Exception in {nameof(RegisterDeviceHelper)}: {e}");

                // Returns the same null as an unexpected status, so a network or JSON error also
                // ends as Fail.
                return null;
            }
        }
        internal virtual T JsonToCloudDeviceJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Builds the registration JSON. deviceName and friendlyName are both the host name,
        /// deviceType is "host" or "client", and the hardware ID and chassis string are added.
        /// </summary>
        internal virtual string GetRegisterDevicePayload(bool isHost = false)
        {
            dynamic expando = new ExpandoObject();

            expando.deviceName = Dns.GetHostName();
            expando.friendlyName = expando.deviceName;
            expando.deviceType = isHost ? "host" : "client";
            expando.hardwareId = GethardwareId();
            expando.chassisType = GetChassisTypeForRegistration();

            return JsonConvert.SerializeObject(expando);
        }
        internal virtual string SendPostData(HttpRequestBuilder httpRequestBuilder, string json, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.PostData<string>(httpRequestBuilder, json, out statusCode);
        }
        internal virtual string SendPutData(HttpRequestBuilder httpRequestBuilder, string json, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.PutData<string>(httpRequestBuilder, json, out statusCode);
        }
        internal virtual void LogInfo(string msg)
        {
            Log.Info(msg);
        }
        internal virtual void LogError(string msg)
        {
            Log.Error(msg);
        }
        /// <summary>
        /// Reads the publisher-scoped system ID and formats its bytes as hyphen-separated hex
        /// pairs; for example, bytes 0x0A and 0xFF give "0A-FF".
        /// </summary>
        public static string GethardwareId()
        {
            var systemId = SystemIdentification.GetSystemIdForPublisher().Id;
            var dataReader = DataReader.FromBuffer(systemId);
            byte[] hwIdBytes = new byte[systemId.Length];
            dataReader.ReadBytes(hwIdBytes);
            return BitConverter.ToString(hwIdBytes);
        }

        /// <summary>
        /// Sets the endpoint, auth provider and JSON content type, plus the Version and Isen-Id
        /// headers, from url and authorizationProvider.
        /// </summary>
        public virtual HttpRequestBuilder CreateHttpRequestBuilder(OCCCloudUrl url, IAuthorizationProvider authorizationProvider, string deviceId = "")
        {
            var crypto = new CryptUtil();
            crypto.GetDecrpty16bitKey();
            LogInfo("DeviceRegistration CreateHttpRequestBuilder : Auth:" + authorizationProvider.UserId);
            var httpRequestBuilder = new HttpRequestBuilder
            {
                Endpoint = url.URL,
                AuthProvider = authorizationProvider,
                ContentType = "application/json",
                Headers = new WebHeaderCollection {
                        {"Version", url.Version },
                        {"Isen-Id", authorizationProvider.UserId },
                    }
            };

            if (!string.IsNullOrEmpty(deviceId))
            {
                // WebHeaderCollection.Add(string) takes a "name:value" line, so this adds a header
                // named DeviceId.
                httpRequestBuilder.Headers.Add("DeviceId:" + deviceId);
            }

            return httpRequestBuilder;
        }
    }
}

using System;
using System.Threading.Tasks;
using System.Diagnostics.Tracing;
using System.Collections.Generic;
using Ixvevo.Bridge.Logging;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Client.Error;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixvevo.Bridge.Client.Exceptions;
using Ixvevo.Bridge.Client.SDKs.WMISDK.Enums;
using Ixvevo.Bridge.Client.SDKs.WMISDK.JsonObjects;

namespace Ixvevo.Bridge.Client.SDKs.WMISDK
{
    /// <summary>
    /// this class calls the WMI service api's for windows 10 native devices
    /// </summary>
    public static class WMIHelper
    {
        private const string WMIServiceName              = "WMIService";
        private const string RpcClientEndPointName       = "HPSysInfoRpcEndpoint";

        private const int NotFilterBiosEvent = 0;

        private static RpcClient                    client;
        private static RpcErrorHelper               errorHelper;
        private static SystemInformationEventSource logger;
        private static UtilHelper                   utilHelper;

        /// <summary>
        /// Runs once per process before first use; every public method shares the one client
        /// returned here, so connection state is shared across callers.
        /// </summary>
        static WMIHelper()
        {
            errorHelper = new RpcErrorHelper(WMIServiceErrors.ErrorMessages);
            logger      = SystemInformationEventSource.Log;
            utilHelper  = new UtilHelper(logger, WMIServiceErrors.ErrorMessages);
            // register with RpcClientPool
            client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }

        /// <summary>
        /// Closes the shared client; later calls reopen it through OpenConnection.
        /// </summary>
        public static void CloseWMIConnection()
        {
            client.CloseConnection();
        }

        /// <summary>
        /// Validation happens in the request constructor, so a bad return size or missing input
        /// data throws before any connection is opened.
        /// </summary>
        public static async Task<JObject> ExecuteBiosWmiCommandAsync(int command, int commandType, int inputDataSize, byte[] inputData, int returnDataSize)
        {
            var biosWmiCommand = new ExecuteBiosWmiCommandRequest(command, commandType, inputDataSize, inputData, returnDataSize);
            var jsonString = JsonConvert.SerializeObject(biosWmiCommand);
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<JObject>(client, utilHelper, logger, WMIServiceName, jsonString, (uint)WMIServiceCommands.ExecuteBiosWmiCommand);
        }

        /// <summary>
        /// Blocking twin of ExecuteBiosWmiCommandAsync; uses the local RunCustomCapabilityCommand
        /// rather than the shared async utility.
        /// </summary>
        public static JObject ExecuteBiosWmiCommand(int command, int commandType, int inputDataSize, byte[] inputData, int returnDataSize)
        {
            var biosWmiCommand = new ExecuteBiosWmiCommandRequest(command, commandType, inputDataSize, inputData, returnDataSize);
            var jsonString = JsonConvert.SerializeObject(biosWmiCommand);

            return RunCustomCapabilityCommand<JObject>(client, utilHelper, logger, WMIServiceName, jsonString, (uint)WMIServiceCommands.ExecuteBiosWmiCommand);
        }

        /// <summary>
        /// Reads the response member named "result", the same name the async paths pass explicitly.
        /// </summary>
        private static T RunCustomCapabilityCommand<T>(RpcClient client, UtilHelper utilHelper, IHsaEventSource logger, string serviceName, string message, uint command)
        {
            return RunCustomCapabilityCommand<T>(client, utilHelper, logger, serviceName, message, command, "result");
        }

        /// <summary>
        /// Collects at most one failure and throws it at the end, so exactly one exception type
        /// leaves this method. A null client or utilHelper reports code 0; a failed open reports
        /// the open status at Error level; a failed command reports the service status at Warning
        /// level.
        /// </summary>
        private static T RunCustomCapabilityCommand<T>(RpcClient client, UtilHelper utilHelper, IHsaEventSource logger, string serviceName, string message, uint command, string resultJsonName)
        {
            var result = default(T);

            string methodName   = "RunCustomCapabilityCommand";
            HsaClientException exception = null;

            if (client == null)
            {
                ArgumentNullException argException = new ArgumentNullException("client");
                exception = UtilHelper.GenerateExceptionStatic(methodName, argException.Message, argException, 0, EventLevel.Warning);
            }
            else
            {
                if (utilHelper == null)
                {
                    ArgumentNullException argException = new ArgumentNullException("utilHelper");
                    exception = UtilHelper.GenerateExceptionStatic(methodName, argException.Message, argException, 0, EventLevel.Warning);
                }
                else
                {
                    // start RPC
                    int openStatus = client.OpenConnection();
                    // Zero means the connection opened; any other value is treated as an error
                    // code and the command is not sent.
                    if (openStatus == 0)
                    {
                        var sdkResult = new RpcClientResult();

                        // send command to service
                        sdkResult.Status = client.ExecuteCommand(serviceName, command, message, null, ref sdkResult.Message);
                        // Only status zero is parsed; for any other status the text comes from the
                        // error table built in the static constructor.
                        if (sdkResult.Status == 0)
                        {
                            // do response handling
                            result = JsonUtils.GetResultFromResponse<T>(logger, methodName, sdkResult, resultJsonName);
                        }
                        else
                        {
                            // error occured
                            var  errorText = utilHelper.GetErrorText(sdkResult.Status);
                            exception = utilHelper.GenerateException(methodName, errorText, null, sdkResult.Status, EventLevel.Warning);
                        }
                    }
                    else
                    {
                        // error occured
                        exception = utilHelper.GenerateException(methodName, null, null, openStatus, EventLevel.Error);
                    }
                }
            }

            // Reached with exception still null only on success, so result is either parsed data
            // or default(T) when nothing was set.
            if (exception != null)
            {
                throw exception;
            }

            return result;
        }

        /// <summary>
        ///  (Deprecated) start listening for BIOS Event's
        ///  (Recommend to use StartBiosEventListeningAsync instead of RegisterBiosWmiEventNotificationAsync)
        /// </summary>
        /// <param name="callback">progress call back to get BIOS Event results as they occure</param>
        /// <param name="filterEvent">event bitmask to represent the events to be captured</param>
        /// <returns>Rpc Error Code, if result is FunctionNotFoundError>1, please update WMI Service.<br />
        /// Status Return Code Table: Common Error Code: [the same icon as the other common error codes above],
        /// [BiosWmiEventNotificationAlreadyRegisteredError] = "BIOS event notification is already registered",
        /// [BiosWmiFilterEventInvalidError] = "specified BIOS event id for filtering is invalid"</returns>
        [Obsolete("Recommend to use StartBiosEventListeningAsync instead of RegisterBiosWmiEventNotificationAsync")]
        public static async Task<RpcClientResult> RegisterBiosWmiEventNotificationAsync(RpcProgressCallback callback, int filterEvent = NotFilterBiosEvent)
        {
            // Returned unchanged if the connection fails to open, so the caller sees a default
            // RpcClientResult rather than an exception.
            RpcClientResult result = new RpcClientResult();

            // serialize request object to JSON string
            var registerRequest = new FilterBiosEventRequest(filterEvent);
            var jsonString = JsonConvert.SerializeObject(registerRequest);

            // start RPC
            int openStatus = client.OpenConnection();
            if (openStatus == 0)
            {
                // send command to service
                result = await client.ExecuteCommandAsync(WMIServiceName, (uint)WMIServiceCommands.RegisterBiosWmiEventNotification, jsonString, callback);
            }
            else
            {
                // do not handle. not service issue
            }
            return result;
        }

        /// <summary>
        /// Uses the same service command as the deprecated register call but throws on failure
        /// instead of returning the status. The callback receives events as they arrive; the
        /// returned value is the parsed "result" member.
        /// </summary>
        public static async Task<T> StartBiosEventListeningAsync<T>(RpcProgressCallback callback, int filterEvent = NotFilterBiosEvent)
        {
            T resultStatus = default(T);

            string methodName = "StartBiosEventListeningAsync";
            HsaClientException exception = null;

            // serialize request object to JSON string
            var registerRequest = new FilterBiosEventRequest(filterEvent);
            var jsonString = JsonConvert.SerializeObject(registerRequest);

            // start RPC
            int openStatus = client.OpenConnection();
            if (openStatus == 0)
            {
                // send command to service
                var sdkResult = await client.ExecuteCommandAsync(WMIServiceName, (uint)WMIServiceCommands.RegisterBiosWmiEventNotification, jsonString, callback);

                // A non-zero status becomes an HsaClientException carrying that status, so callers
                // can match it against WMIServiceErrors.
                if (sdkResult.Status == 0)
                {
                    resultStatus = JsonUtils.GetResultFromResponse<T>(logger, methodName, sdkResult, "result");
                }
                else
                {
                    // error occured
                    var  errorText = utilHelper.GetErrorText(sdkResult.Status);
                    exception = utilHelper.GenerateException(methodName, errorText, null, sdkResult.Status, EventLevel.Warning);
                }
            }
            else
            {
                // error occured
                exception = utilHelper.GenerateException(methodName, null, null, openStatus, EventLevel.Error);
            }

            if (exception != null)
            {
                throw exception;
            }

            return resultStatus;
        }

        /// <summary>
        /// (Deprecated) stop listening for BIOS Event's
        /// (Recommend to use StopBiosEventListeningAsync instead of UnregisterBiosWmiEventNotificationAsync)
        /// </summary>
        /// <param name="filterEvent">value will toggle the BIOS events listened for if -1,
        /// else will designate the single BIOS event on which to stop listening.
        /// The callback may still receive updates on other events that are being listened to.</param>
        /// <returns>Rpc Error Code, if result is FunctionNotFoundError>1, please update WMI Service.<br />
        /// Status Return Code Table: Common Error Code: [the same icon as the other common error codes above],
        /// [BiosWmiEventNotificationNotRegisteredError] = "BIOS event notification is not registered",
        /// [BiosWmiFilterEventInvalidError] = "specified BIOS event id for filtering is invalid"</returns>
        [Obsolete("Recommend to use StopBiosEventListeningAsync instead of UnregisterBiosWmiEventNotificationAsync")]
        public static async Task<RpcClientResult> UnregisterBiosWmiEventNotificationAsync(int filterEvent = NotFilterBiosEvent)
        {
            // As with registration, a failed open returns this empty result instead of throwing.
            RpcClientResult result = new RpcClientResult();

            // serialize request object to JSON string
            var unregisterRequest = new FilterBiosEventRequest(filterEvent);
            var jsonString = JsonConvert.SerializeObject(unregisterRequest);

            // start RPC
            int openStatus = client.OpenConnection();
            if (openStatus == 0)
            {
                // send command to service
                result = await client.ExecuteCommandAsync(WMIServiceName, (uint)WMIServiceCommands.UnregisterBiosWmiEventNotification, jsonString);
            }
            else
            {
                // do not handle, not service issue
            }
            return result;
        }

        /// <summary>
        /// Passing NotFilterBiosEvent (0) sends filter 0; what the service does with it is decided
        /// on the service side.
        /// </summary>
        public static async Task<T> StopBiosEventListeningAsync<T>(int filterEvent = NotFilterBiosEvent)
        {
            // serialize request object to JSON string
            var unregisterRequest = new FilterBiosEventRequest(filterEvent);
            var jsonString = JsonConvert.SerializeObject(unregisterRequest);

            return await RpcClientUtil.RunCustomCapabilityCommandAsync<T>(client, utilHelper, logger, WMIServiceName, jsonString, (uint)WMIServiceCommands.UnregisterBiosWmiEventNotification);
        }

        /// <summary>
        /// Get properties from given BIOS WMI Structure
        /// </summary>
        /// <param name="property">the name of the property to retrieve</param>
        /// <param name="wmiClass">the class name that contains the property</param>
        /// <param name="filter">to specify a filter on the WMI query (i.e. 'InstanceName=\"DISPLAY1\\\\_0\"')</param>
        /// <param name="wmiNamespace">the wmi namespace to query (i.e. 'ROOT\\WMI')</param>
        /// <return>{ "property", "value" }</return>
        public static async Task<T> GetWmiPropertyValueAsync<T>(string property, string wmiClass, string filter = null, string wmiNamespace = @"ROOT\CIMV2")
        {
            // The request constructor throws for empty property, class or namespace and turns an
            // empty filter into null before sending.
            var propertyRequest = new GetWmiPropertyValueRequest(property, wmiClass, filter, wmiNamespace);
            var jsonString = JsonConvert.SerializeObject(propertyRequest);

            return await RpcClientUtil.RunCustomCapabilityCommandAsync<T>(client, utilHelper, logger, WMIServiceName, jsonString, (uint)WMIServiceCommands.GetWmiPropertyValue);
        }

        /// <summary>
        /// Get properties from given BIOS WMI Structure
        /// </summary>
        /// <param name="property">the name of the property to retrieve</param>
        /// <param name="wmiClass">the class name that contains the property</param>
        /// <param name="filter">to specify a filter on the WMI query (i.e. 'InstanceName=\"DISPLAY1\\\\_0\"')</param>
        /// <param name="wmiNamespace">the wmi namespace to query (i.e. 'ROOT\\WMI')</param>
        /// <return>{ "property", "value" }</return>
        public static async Task<JArray> GetWmiPropertyMultiValuesAsync<JArray>(string property, string wmiClass, string filter = null, string wmiNamespace = @"ROOT\CIMV2")
        {
            var propertyRequest = new GetWmiPropertyValueRequest(property, wmiClass, filter, wmiNamespace);
            var jsonString = JsonConvert.SerializeObject(propertyRequest);

            return await RpcClientUtil.RunCustomCapabilityCommandAsync<JArray>(client, utilHelper, logger, WMIServiceName, jsonString, (uint)WMIServiceCommands.GetWmiPropertyMultiValues);
        }

        /// <summary>
        /// Set a new value to a BIOS setting
        /// </summary>
        /// <param name="name">name string of the BIOS setting </param>
        /// <param name="value">value string to set to the BIOS setting</param>
        /// <param name="password">password of the BIOS in order to set the setting</param>
        /// <return>Set return code PPAPI_RESULT_BETTING_SUCCESS = 0x0000, PPAPI_RESULT_SETTING_INVALID_NAME = 0x0001,
        /// PPAPI_RESULT_SETTING_INVALID_VALUE = 0x0002, PPAPI_RESULT_GENERIC_ERROR = 0x0003,
        /// PPAPI_RESULT_SECURITY_NOT_ENABLED = 0x1004, PPAPI_RESULT_BIOS_TIME_NOT_SET = 0x1006,
        /// PPAPI_RESULT_SECURITY_SERVICE_TAG_WRONG = 0x1008, PPAPI_RESULT_SECURITY_BAD_CHARACTER = 0x1009,
        /// PPAPI_RESULT_SECURITY_BAD_PASSWORD = 0x100A, PPAPI_RESULT_SECURITY_MIN_MAX = 0x100B,
        /// PPAPI_RESULT_SECURITY_MIN_MIN = 0x100C, PPAPI_RESULT_SECURITY_MIN_MAX_RANGE = 0x100D,
        /// PPAPI_RESULT_SECURITY_FAILED = 0x100F</return>
        public static async Task<int> SetBiosSettingAsync(string name, string value, string password = "")
        {
            // A null password is sent as an empty string; empty name or value throws before any
            // call is made.
            var setBiosRequest = new SetBiosSettingRequest(name, value, password);
            var jsonString = JsonConvert.SerializeObject(setBiosRequest);

            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, WMIServiceName, jsonString, (uint)WMIServiceCommands.SetBiosSetting);
        }

        /// <summary>
        /// Set list of new values to BIOS settings
        /// </summary>
        /// <param name="settingList">name-value pair list of the BIOS settings.<br />
        /// the 'name' is a string of the BIOS setting name to set.
        /// the 'value' is a string of the BIOS setting value to set.</param>
        /// <param name="password">password of the BIOS in order to set the setting</param>
        /// <return>List of the results to conbine the setting name, the value set and set return code.
        /// Set return code PPAPI_RESULT_BETTING_SUCCESS = 0x0000, PPAPI_RESULT_SETTING_INVALID_NAME = 0x0001,
        /// PPAPI_RESULT_SETTING_INVALID_VALUE = 0x0002, PPAPI_RESULT_GENERIC_ERROR = 0x0003,
        /// PPAPI_RESULT_SECURITY_NOT_ENABLED = 0x1004, PPAPI_RESULT_BIOS_TIME_NOT_SET = 0x1006,
        /// PPAPI_RESULT_SECURITY_SERVICE_TAG_WRONG = 0x1008, PPAPI_RESULT_SECURITY_BAD_CHARACTER = 0x1009,
        /// PPAPI_RESULT_SECURITY_BAD_PASSWORD = 0x100A, PPAPI_RESULT_SECURITY_MIN_MAX = 0x100B,
        /// PPAPI_RESULT_SECURITY_MIN_MIN = 0x100C, PPAPI_RESULT_SECURITY_MIN_MAX_RANGE = 0x100D,
        /// PPAPI_RESULT_SECURITY_FAILED = 0x100F</return>
        public static async Task<List<string>> SetBiosSettingAsync(Dictionary<string, string> settingList, string password = "")
        {
            // Settings are sent one at a time in dictionary order; a failure throws out of the
            // loop, so settings already sent stay applied and no list is returned.
            var returnString = new List<string>();
            foreach (var setting in settingList)
            {
                var setBiosRequest = new SetBiosSettingRequest(setting.Key, setting.Value, password);
                var jsonString = JsonConvert.SerializeObject(setBiosRequest);
                var returnValue = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, WMIServiceName, jsonString, (uint)WMIServiceCommands.SetBiosSetting);
                // Each entry reads "name, value : Return code = n", e.g. "Boot, On : Return code =
                // 0".
                returnString.Add(setting.Key + ", " + setting.Value + " : Return code = " + returnValue.ToString());
            }
            return returnString;
        }

        /// <summary>
        /// Set system firmware settings to factory default
        /// </summary>
        /// <param name="password">password of the system firmware in order to set the BIOS defaults</param>
        /// <return>Set return code PPAPI_RESULT_BETTING_SUCCESS = 0x0000, PPAPI_RESULT_SETTING_INVALID_NAME = 0x0001,
        /// PPAPI_RESULT_SETTING_INVALID_VALUE = 0x0002, PPAPI_RESULT_GENERIC_ERROR = 0x0003,
        /// PPAPI_RESULT_SECURITY_NOT_ENABLED = 0x1004, PPAPI_RESULT_BIOS_TIME_NOT_SET = 0x1006,
        /// PPAPI_RESULT_SECURITY_SERVICE_TAG_WRONG = 0x1008, PPAPI_RESULT_SECURITY_BAD_CHARACTER = 0x1009,
        /// PPAPI_RESULT_SECURITY_BAD_PASSWORD = 0x100A, PPAPI_RESULT_SECURITY_MIN_MAX = 0x100B,
        /// PPAPI_RESULT_SECURITY_MIN_MIN = 0x100C, PPAPI_RESULT_SECURITY_MIN_MAX_RANGE = 0x100D,
        /// PPAPI_RESULT_SECURITY_FAILED = 0x100F</return>
        public static async Task<int> SetBiosSystemDefaultsAsync(string password = "")
        {
            // Null password becomes empty, so this request never fails validation on the client.
            var setBiosRequest = new SetBiosSystemDefaultsRequest(password);
            var jsonString = JsonConvert.SerializeObject(setBiosRequest);
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, WMIServiceName, jsonString, (uint)WMIServiceCommands.SetBiosSystemDefaults);
        }

        /// <summary>
        /// Get Wmi Class Object's text(MOF)
        /// </summary>
        /// <param name="callback">progress call back to get Wmi Class Object's text</param>
        /// <param name="wmiClass">the class name that contains the property</param>
        /// <param name="filter">to specify a filter on the WMI query (i.e. 'InstanceName=\"DISPLAY1\\\\_0\"'),
        /// if this object is null, retrieve all instances of the specified WMI class</param>
        /// <param name="wmiNamespace">the wmi namespace to query (i.e. 'ROOT\\CIMV2')</param>
        /// <return>Rpc Status Code*, if result is FunctionNotFoundError>1, please update WMI Service.<br />
        /// Status Return Code Table: Common Error Code: [the same icon as the other common error codes above],
        /// [GetWmiClassNullError] = "unable to do operation with null WMI class name",
        /// [GetWmiClassInvalidError] = "the specified WMI class not found on DUT",
        /// [GetWmiNamespaceNullError] = "unable to do operation with null WMI namespace",
        /// [GetWmiNamespaceInvalidError] = "the specified WMI namespace not found on DUT",
        /// *RpcClientResult.Message is the Wmi string</return>
        public static async Task<RpcClientResult> GetWmiClassObjectTextAsync(RpcProgressCallback callback, string wmiClass, string filter = null, string wmiNamespace = @"ROOT\CIMV2")
        {
            // Unlike the deprecated event calls, a failed open throws here; a non-zero command
            // status is still returned in the result for the caller to check.
            RpcClientResult result = new RpcClientResult();

            var getWmiClassObjectTextRequest = new GetWmiClassObjectTextRequest(wmiClass, filter, wmiNamespace);
            var jsonString = JsonConvert.SerializeObject(getWmiClassObjectTextRequest);

            // start RPC
            int openStatus = client.OpenConnection();
            if (openStatus == 0)
            {
                // send command to service
                result = await client.ExecuteCommandAsync(WMIServiceName, (uint)WMIServiceCommands.GetWmiClassObjectText, jsonString, callback);
            }
            else
            {
                // error occured
                throw new HsaClientException(openStatus, "Unable to connect to Server");
            }

            return result;
        }
    }
}

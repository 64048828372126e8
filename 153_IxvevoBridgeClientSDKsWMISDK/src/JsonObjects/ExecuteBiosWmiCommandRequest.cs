/*
 * Validates the arguments of a raw BIOS WMI command and holds them for WMIHelper to serialize with
 * Newtonsoft.Json under the keys from Constants. The constructor runs all its checks before
 * assigning any property. On the first failure it throws the exception built by
 * UtilHelper.GenerateException, so no partly filled request is returned.
 */
using System;
using System.Diagnostics.Tracing;
using Ixvevo.Bridge.Logging;
using Newtonsoft.Json;
using Ixvevo.Bridge.Client.Utils;
using Ixvevo.Bridge.Client.SDKs.WMISDK.Enums;
using Constants = Ixvevo.Bridge.Client.SDKs.WMISDK.Constants;

namespace Ixvevo.Bridge.Client.SDKs.WMISDK.JsonObjects
{
    public sealed class ExecuteBiosWmiCommandRequest
    {
        [JsonProperty(PropertyName = Constants.CommandJsonName)]
        public int Command { get; set; }

        [JsonProperty(PropertyName = Constants.CommandTypeJsonName)]
        public int CommandType { get; set; }

        [JsonProperty(PropertyName = Constants.InputDataSizeJsonName)]
        public int InputDataSize { get; set; }

        [JsonProperty(PropertyName = Constants.InputDataJsonName)]
        public byte[] InputData { get; set; }

        [JsonProperty(PropertyName = Constants.ReturnDataSizeJsonName)]
        public int ReturnDataSize { get; set; }

        public ExecuteBiosWmiCommandRequest(int inCommand, int inCommandType, int inInputDataSize, byte[] inInputData, int inReturnDataSize)
        {
            string        methodName = "ExecuteBiosWmiCommandRequest";
            var           utilHelper = new UtilHelper(SystemInformationEventSource.Log, WMIServiceErrors.ErrorMessages);

            // A nonzero size with null data is refused, but size 0 with null data passes and
            // serializes inputData as null. The array length is never compared with InputDataSize.
            if ((inInputDataSize != 0) && (inInputData == null))
            {
                ArgumentNullException argException = new ArgumentNullException(nameof(InputData));
                throw utilHelper.GenerateException(methodName, argException.Message, argException, 0, EventLevel.Warning);
            }

            // This check runs after the input data check, so a request with both faults reports
            // the null data. For example, a return size of 256 falls to default and throws with
            // code ReturnDataSizeInvalidError.
            switch (inReturnDataSize)
            {
                case 0:
                case 4:
                case 128:
                case 1024:
                case 4096:
                    break;

                default:
                    throw utilHelper.GenerateException(methodName, WMIServiceErrors.ErrorMessages[WMIServiceErrors.ReturnDataSizeInvalidError], null, WMIServiceErrors.ReturnDataSizeInvalidError, EventLevel.Warning);
            }

            Command        = inCommand;
            CommandType    = inCommandType;
            InputDataSize  = inInputDataSize;
            InputData      = inInputData;
            ReturnDataSize = inReturnDataSize;
            return;
        }
    }
}

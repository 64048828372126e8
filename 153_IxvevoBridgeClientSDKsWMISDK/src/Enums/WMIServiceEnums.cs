/*
 * Defines the command numbers, error codes and message tables of the WMI service client. WMIHelper
 * casts a WMIServiceCommands value to uint to pick the service command. The request classes and
 * WMIHelper pass WMIServiceErrors.ErrorMessages to UtilHelper and RpcErrorHelper to build error
 * text. The error codes come from ErrorParser.ServiceApplicationErrorCode at type initialization,
 * and each dictionary must be declared after the fields it reads. BiosWmiEventNotificationResult
 * maps the result numbers of starting and stopping BIOS event listening to text.
 */
using System.Collections.Generic;
using Ixvevo.Bridge.Client.Error;

namespace Ixvevo.Bridge.Client.SDKs.WMISDK.Enums
{
    /// <summary>
    /// Each member is a distinct single bit from 0x0002 up to 0x0100, and WMIHelper passes the
    /// numeric value, not the name, to the RPC client, so existing values must not be renumbered.
    /// With no access modifier the enum is internal to this assembly.
    /// </summary>
    enum WMIServiceCommands
    {
        ExecuteBiosWmiCommand               = 0x0002,
        RegisterBiosWmiEventNotification    = 0x0004,
        UnregisterBiosWmiEventNotification  = 0x0008,
        GetWmiPropertyValue                 = 0x0010,
        GetWmiPropertyMultiValues           = 0x0020,
        SetBiosSetting                      = 0x0040,
        SetBiosSystemDefaults               = 0x0080,
        GetWmiClassObjectText               = 0x0100
    }

    /// <summary>
    /// Error codes are static ints rather than consts because each is the result of a method call,
    /// which a const cannot hold. Static fields initialize in declaration order, so every code is
    /// set before ErrorMessages reads it.
    /// </summary>
    public sealed class WMIServiceErrors
    {
        /// <summary>
        /// HpHsaSuccess, wrapping 0x00, is the one code with no entry in ErrorMessages, so indexing
        /// the dictionary with it throws KeyNotFoundException.
        /// </summary>
        public static int HpHsaSuccess                                    = ErrorParser.ServiceApplicationErrorCode(0x00);
        public static int FunctionNotFoundError                           = ErrorParser.ServiceApplicationErrorCode(0x01);
        public static int InternalError                                   = ErrorParser.ServiceApplicationErrorCode(0x02);
        public static int CommandNullError                                = ErrorParser.ServiceApplicationErrorCode(0x03);
        public static int CommandTypeNullError                            = ErrorParser.ServiceApplicationErrorCode(0x04);
        public static int InputDataSizeNullError                          = ErrorParser.ServiceApplicationErrorCode(0x05);
        public static int InputDataNullError                              = ErrorParser.ServiceApplicationErrorCode(0x06);
        /// <summary>
        /// Only the message links this code to input data and its size disagreeing.
        /// ExecuteBiosWmiCommandRequest itself checks only for null data with a nonzero size.
        /// </summary>
        public static int InputDataInvalidError                           = ErrorParser.ServiceApplicationErrorCode(0x07);
        public static int ReturnDataSizeNullError                         = ErrorParser.ServiceApplicationErrorCode(0x08);
        /// <summary>
        /// The sizes named in this message, 0, 4, 128, 1024 and 4096, are the ones the switch in
        /// ExecuteBiosWmiCommandRequest accepts, so a change must be made in both places.
        /// </summary>
        public static int ReturnDataSizeInvalidError                      = ErrorParser.ServiceApplicationErrorCode(0x09);
        public static int BiosWmiEventNotificationAlreadyRegisteredError  = ErrorParser.ServiceApplicationErrorCode(0x0A);
        public static int BiosWmiEventNotificationNotRegisteredError      = ErrorParser.ServiceApplicationErrorCode(0x0B);
        public static int GetWmiPropertyNullError                         = ErrorParser.ServiceApplicationErrorCode(0x0C);
        public static int GetWmiPropertyInvalidError                      = ErrorParser.ServiceApplicationErrorCode(0x0D);
        public static int GetWmiClassNullError                            = ErrorParser.ServiceApplicationErrorCode(0x0E);
        public static int GetWmiClassInvalidError                         = ErrorParser.ServiceApplicationErrorCode(0x0F);
        public static int GetWmiFilterInvalidError                        = ErrorParser.ServiceApplicationErrorCode(0x10);
        public static int GetWmiNamespaceNullError                        = ErrorParser.ServiceApplicationErrorCode(0x11);
        public static int GetWmiNamespaceInvalidError                     = ErrorParser.ServiceApplicationErrorCode(0x12);
        public static int BiosWmiFilterEventInvalidError                  = ErrorParser.ServiceApplicationErrorCode(0x13);
        public static int SetBiosSettingNameNullError                     = ErrorParser.ServiceApplicationErrorCode(0x14);
        public static int SetBiosSettingValueNullError                    = ErrorParser.ServiceApplicationErrorCode(0x15);
        public static int FailedToParseJsonError                          = ErrorParser.ServiceApplicationErrorCode(0x16);
        public static int OverMaxOutputMessageSizeError                   = ErrorParser.ServiceApplicationErrorCode(0x17);
        public static int NotImplementedOnThisOS                          = ErrorParser.ServiceApplicationErrorCode(0x18);
        public static int SMBiosRequestTypeUnknownError                   = ErrorParser.ServiceApplicationErrorCode(0x19);
        public static int SMBiosRequestIndexNotSupportError               = ErrorParser.ServiceApplicationErrorCode(0x1A);
        public static int HpAcpiCreateFileError                           = ErrorParser.ServiceApplicationErrorCode(0x1B);
        public static int HpAcpiDeviceIoControlError                      = ErrorParser.ServiceApplicationErrorCode(0x1C);

        /// <summary>
        /// Built with collection-initializer Add calls, so if two codes came out equal the type
        /// initializer would throw ArgumentException. If this field were moved above the code
        /// fields, it would read them while they are all still 0 and fail the same way. Callers
        /// index it directly, e.g. ErrorMessages[ReturnDataSizeInvalidError], to get the text they
        /// pass to GenerateException.
        /// </summary>
        public static Dictionary<int, string> ErrorMessages  = new Dictionary<int, string>
        {
                                                              { FunctionNotFoundError,                          "function is not supported"},
                                                              { InternalError,                                  "internal service error"},
                                                              { CommandNullError,                               "unable to do operation with null command"},
                                                              { CommandTypeNullError,                           "unable to do operation with null command type"},
                                                              { InputDataSizeNullError,                         "unable to do operation with null input data size"},
                                                              { InputDataNullError,                             "unable to do operation with null input data"},
                                                              { InputDataInvalidError,                          "input data is invalid, such input data and input data size are inconsistent"},
                                                              { ReturnDataSizeNullError,                        "unable to do operation with null return data size"},
                                                              { ReturnDataSizeInvalidError,                     "return data size is invalid, the size must be 0, 4, 128, 1024, or 4096"},
                                                              { BiosWmiEventNotificationAlreadyRegisteredError, "BIOS event notification is already registered"},
                                                              { BiosWmiEventNotificationNotRegisteredError,     "BIOS event notification is not registered"},
                                                              { GetWmiPropertyNullError,                        "unable to do operation with null property name"},
                                                              { GetWmiPropertyInvalidError,                     "property name is invalid"},
                                                              { GetWmiClassNullError,                           "unable to do operation with null WMI class name"},
                                                              { GetWmiClassInvalidError,                        "WMI class name is invalid"},
                                                              { GetWmiFilterInvalidError,                       "filter for querying WMI is invalid"},
                                                              { GetWmiNamespaceNullError,                       "unable to do operation with null WMI namespace"},
                                                              { GetWmiNamespaceInvalidError,                    "WMI namespace is invalid"},
                                                              { BiosWmiFilterEventInvalidError,                 "specified BIOS event id for filtering is invalid"},
                                                              { SetBiosSettingNameNullError,                    "unable to do operation with null name"},
                                                              { SetBiosSettingValueNullError,                   "unable to do operation with null value"},
                                                              { FailedToParseJsonError,                         "The sent JSON message was invalid or had an unexpected format"},
                                                              { OverMaxOutputMessageSizeError,                  "Output message is larger than max output message size"},
                                                              { NotImplementedOnThisOS,                         "Not implementednon this OS"},
                                                              { SMBiosRequestTypeUnknownError,                  "Requested SMBios structure type is unknown"},
                                                              { SMBiosRequestIndexNotSupportError,              "Requested index of the SMBios structure is not supported" },
                                                              { HpAcpiCreateFileError,                          "HP ACPI Create File Error"},
                                                              { HpAcpiDeviceIoControlError,                     "HP ACPI Device IO Control Error" }
                                                            };

        /// <summary>
        /// Plain message texts with no code attached. Unlike the ErrorMessages entries they are
        /// consts, so their values are compiled into any code that uses them.
        /// </summary>
        public const string ResultEmptyErrorMessage       = "result message is empty";
        public const string ResultDeserializeErrorMessage = "unable to deserialize result object";
        public const string ResultBadFormatMessage        = "unable to retrieve result";
    }

    /// <summary>
    /// Result numbers come in two groups that both use the values 0 to 3. The first four names
    /// describe starting event listening and the second four describe stopping it, so a number only
    /// has meaning together with the command that returned it.
    /// </summary>
    public sealed class BiosWmiEventNotificationResult
    {
        /// <summary>
        /// These are mutable statics initialized in order, so ResultMessages below reads their
        /// values during type initialization.
        /// </summary>
        public static int EventListeningStopped             = 0x0000;
        public static int SpecifiedEventIdWasAdded          = 0x0001;
        public static int ChangedToAllEventsListening       = 0x0002;
        public static int SpecifiedEventIdIsAlreadyRegistered = 0x0003;

        public static int RequestedStopEventListening       = 0x0000;
        public static int SpecifiedEventIdWasRemoved        = 0x0001;
        public static int BiosEventNotificationNotRegistered = 0x0002;
        public static int SpecifiedEventIdIsNotRegistered   = 0x0003;

        /// <summary>
        /// The indexer initializer assigns instead of adding, so the stop group overwrites the
        /// start group on the shared keys and the dictionary ends with four entries. For example,
        /// key 0 maps to "Requested Stop Event Listening" and never to "Event Listening Stopped".
        /// </summary>
        public static Dictionary<int, string> ResultMessages = new Dictionary<int, string>
                                                              {
                                                                [EventListeningStopped]               = @"Event Listening Stopped",
                                                                [SpecifiedEventIdWasAdded]            = @"Specified Event Id Was Added",
                                                                [ChangedToAllEventsListening]         = @"Changed To All Events Listening",
                                                                [SpecifiedEventIdIsAlreadyRegistered] = @"Specified Event Id Is Already Registered",

                                                                [RequestedStopEventListening]         = @"Requested Stop Event Listening",
                                                                [SpecifiedEventIdWasRemoved]          = @"Specified Event Id Was Removed",
                                                                [BiosEventNotificationNotRegistered]  = @"Bios Event Notification Not Registered",
                                                                [SpecifiedEventIdIsNotRegistered]     = @"Specified Event Id Is Not Registered"
                                                              };
    }
}

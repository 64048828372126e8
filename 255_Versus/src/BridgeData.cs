/*
 * Declares the JSON-RPC wire shapes and the callback types built around them: a request wraps a
 * typed params payload, and a response carries a typed result or an error. The response-handler
 * delegates take a parsed response together with a result callback, so a handler turns one server
 * reply into the status and value a caller receives. The enum lists endpoint identities, and the
 * account struct carries the user data found inside several results.
 */
using Windows.Web.Http;

namespace Versus
{
    //*********************************************************************************************
    // Template
    //*********************************************************************************************
    // Name: JSONRequest
    // Desc: Template used for all JSON POST formating
    //*********************************************************************************************
    public struct JSONRequest<T>
    {
        /// <summary>
        /// JSON-RPC protocol version tag; id lets a reply be matched to the request that carried
        /// the same id.
        /// </summary>
        public string jsonrpc;
        public string id;
        public string method;
        /// <summary>
        /// Sent next to the standard JSON-RPC fields, outside the params payload.
        /// </summary>
        public string sdkVersion;
        /// <summary>
        /// The @ prefix lets the C# keyword params serve as the field name, so the payload field is
        /// named params as JSON-RPC expects; T holds the call-specific parameters.
        /// </summary>
        public T @params;
    }

    //*********************************************************************************************
    // Delegates
    //*********************************************************************************************
    public delegate void CallbackRpcHttpResponse(HttpResponseMessage message);
    /// <summary>
    /// Result callbacks report the request status first, then the value if any; the Page variant
    /// delivers a result collection of T.
    /// </summary>
    public delegate void CallbackRpcResultBool(NetRequestStatus requestStatus, bool result);
    public delegate void CallbackRpcResultPage<T>(NetRequestStatus requestStatus, JSONResultCollection<T> result);
    public delegate void CallbackRpcResultStatus(NetRequestStatus netStatus);
    public delegate void CallbackRpcResultStruct<T>(NetRequestStatus requestStatus, T result);

    /// <summary>
    /// Handlers receive a response and the callback to report through; the Bool and Status forms
    /// take a raw T rather than a JSONResponse wrapper.
    /// </summary>
    public delegate void RpcResponseHandlerBool<T>(T response, CallbackRpcResultBool callback);
    public delegate void RpcResponseHandlerPage<T>(JSONResponse<JSONResultCollection<T>> response, CallbackRpcResultPage<T> callback);
    public delegate void RpcResponseHandlerStatus<T>(T response, CallbackRpcResultStatus callback);
    public delegate void RpcResponseHandlerStruct<T>(JSONResponse<T> response, CallbackRpcResultStruct<T> callback);
    /// <summary>
    /// Two type parameters let a handler map a result of type T to a callback value of a different
    /// type U.
    /// </summary>
    public delegate void RpcResponseHandlerStruct<T, U>(JSONResponse<T> response, CallbackRpcResultStruct<U> callback);
    /// <summary>
    /// Receives the unparsed HTTP message rather than a JSON response.
    /// </summary>
    public delegate void RpcResponseHandlerHttpResponse(HttpResponseMessage message, CallbackRpcHttpResponse callback);

    //*********************************************************************************************
    // Interfaces
    //*********************************************************************************************
    public interface IHasErrorField
    {
        /// <summary>
        /// Lets a response type hand back its error field through a common interface.
        /// </summary>
        NetRequestStatus.Error GetError();
    }

    public interface IUpdateSessionId
    {
        void UpdateSessionId(string _sessionId);
    }

    public interface iBooleanResult
    {
        bool IsOk();
    }

    //*********************************************************************************************
    // Template
    //*********************************************************************************************
    // Name: JSONResponse
    // Desc: Template used for JSON serialization / de-serialization for all transactions
    //*********************************************************************************************
    public struct JSONResponse<T>
    {
        public string jsonrpc;
        public string id;
        /// <summary>
        /// JSON-RPC replies carry result on success and error on failure, so normally only one of
        /// these two is filled.
        /// </summary>
        public T result;
        public NetRequestStatus.Error error;
    }

    public enum VsEndpointIdentity
    {
        GetCodeURL,

        Login,
        Handshake,
        ApplicationInfo,
        Ping,
        RegistrationCheck,
        CreateSession,
        UpdateSession,
        EndSession,
        GetActiveChallenges,
        GetAvailableChallenges,
        GetHistoryChallenges,
        JoinChallenge,
        ExampleChallenges,
        ProgressEvent,
        GetPrizes,
        MarkPrizeFulfilled,
        MarkPrizesSeen,
        ResendRedeemPrizeEmail,
        TrackOpen,
        TrackClose,
        TrackAlias,
        AuthlessPlayerCreate,
        AuthlessPlayerInfo,
        AuthlessSessionStart,
        StartPhoneVerification,
        VerifyPhone,
    }

    //*********************************************************************************************
    // Template
    //*********************************************************************************************
    // Name: JSONAccount
    // Desc: Template used for JSON serialization / de-serialization for Account content within
    //       calls that return these types of data structures, also for demographic information
    //       and devices the user is connected with
    //*********************************************************************************************
    public struct JSONAccount
    {
        // All
        public string avatarUrl;
        public string birthdate;
        public string countryCode;
        public string deviceId;
        public string[] devices;
        public string email;
        public string id;
        /// <summary>
        /// Nullable so a missing value (null) stays distinct from false; tosUpToDate below works
        /// the same way.
        /// </summary>
        public bool? locationEnabled;
        public string name;
        public string phone;
        public string state;
        public bool? tosUpToDate;
    }
}

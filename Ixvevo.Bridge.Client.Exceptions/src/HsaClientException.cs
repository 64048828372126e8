using System;

namespace Ixvevo.Bridge.Client.Exceptions
{
    /// <summary>
    /// Raised by the SDK helpers when a service call fails; ErrorCode is the RPC or service
    /// application status (0 for failures found on the client side).
    /// </summary>
    public class HsaClientException : Exception
    {
        public int ErrorCode { get; }

        public HsaClientException(int errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public HsaClientException(int errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }
    }
}

using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published after a phone number request; an empty message clears the error.
    /// </summary>
    public class UpdatePhoneNumberErrorEvent : PubSubEvent<UpdatePhoneNumberErrorEventArgs>
    {
    }

    /// <summary>
    /// Published after a verification code request; an empty message clears the error.
    /// </summary>
    public class UpdateVerificationCodeErrorEvent : PubSubEvent<UpdateVerificationCodeErrorEventArgs>
    {
    }

    public class UpdatePhoneNumberErrorEventArgs
    {
        public UpdatePhoneNumberErrorEventArgs(int errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public int ErrorCode { get; }
        public string ErrorMessage { get; }
        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);
    }

    public class UpdateVerificationCodeErrorEventArgs
    {
        public UpdateVerificationCodeErrorEventArgs(int errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public int ErrorCode { get; }
        public string ErrorMessage { get; }
        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);
    }
}

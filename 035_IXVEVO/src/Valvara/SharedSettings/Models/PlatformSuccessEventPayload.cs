/*
 * Immutable payload pairing a platform string with a success flag, both set once by the
 * constructor.
 */
namespace IXVEVO.Omen.SharedSettings.Models
{
    public class PlatformSuccessEventPayload
    {
        public string Platform { get; }

        public bool IsSuccesful { get; }

        public PlatformSuccessEventPayload(string curPlatform, bool callIsSuccesful)
        {
            Platform = curPlatform;
            IsSuccesful = callIsSuccesful;
        }
    }
}

using System.Collections.Generic;
using System.ComponentModel;

namespace Ixvevo.Bridge.Client.Error
{
    /// <summary>
    /// Turns a status into text: a service application code through the service's message table,
    /// any other code through the system message for that status.
    /// </summary>
    public class RpcErrorHelper
    {
        private readonly Dictionary<int, string> errorMessages;

        public RpcErrorHelper(Dictionary<int, string> errorMessages)
        {
            this.errorMessages = errorMessages ?? new Dictionary<int, string>();
        }

        public string GetErrorText(int status)
        {
            string text;
            if (errorMessages.TryGetValue(status, out text))
            {
                return text;
            }
            if (ErrorParser.IsApplicationErrorCode(status))
            {
                return "unknown service application error " + (status & 0xFFFF);
            }
            return new Win32Exception(status).Message;
        }
    }
}

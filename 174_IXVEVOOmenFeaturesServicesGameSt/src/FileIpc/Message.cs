/*
 * File envelopes for calls: a request names the service type and method with one IPCMessage
 * argument, and a response holds a success flag, the returned message and the error text.
 */
using System;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc
{
    [Serializable]
    public class FileIpcRequest
    {
        public string Service { get; set; }
        public string Method { get; set; }
        public IPCMessage Parameters { get; set; }
    }

    [Serializable]
    public class FileIpcResponse
    {
        public bool IsSuccessful { get; set; }
        public IPCMessage ReturnValue { get; set; }
        public string Error { get; set; }
    }
}

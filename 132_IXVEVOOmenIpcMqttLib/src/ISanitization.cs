/*
 * Contract for turning a raw IPC string into a checked message, or null when it is rejected.
 */
using IXVEVO.Omen.IMqtt;
using System;

namespace IXVEVO.Omen.IpcMqttLib
{
    public interface ISanitization
    {
        IMessage SanitizeMessage(string ipcMessage);
        Action<string> Log { get; set; }
    }
}

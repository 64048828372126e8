using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.VirtualAudio.Enum;

namespace IXVEVO.Omen.Core.Common.VirtualAudio
{
    /// <summary>
    /// Sends virtual audio usage commands to the background plug-in over the client that the
    /// redirect helper sets. Nothing is sent before it is set or while the server is missing.
    /// </summary>
    public static class AudioSelectedHelper
    {
        public static PipeClient _pipeClientBG;

        public static void SendPipeToBG(PipeCommand command)
        {
            var client = _pipeClientBG;
            if (client == null || !client.IsServerExist())
            {
                OMENEventSource.Log.Error($"AudioSelectedHelper: SendPipeToBG({command}) background pipe server not exist");
                return;
            }
            client.SendMsg(new PerseusRevMsg { FuncType = (int)command, SendParameter = string.Empty });
        }
    }
}

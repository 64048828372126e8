/*
 * Sends a topic string and an optional payload to the background process over a named secure pipe.
 * The two are wrapped in an MqttBgRevMsg, and the result is whatever SendMsgAsync reports.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.PipeUtility;

namespace IXVEVO.Omen.Features.Services.Games.Common.Pipe
{
    public class GamesPipeClient : IGamesPipeClient
    {
        private const int PIPE_CONNECT_TIMEOUT = 3000;
        private readonly SecurePipeClient _pipeClient;

        public GamesPipeClient()
        {
            // send message to bg layer
            _pipeClient = new SecurePipeClient("IXVEVO.Omen.Background.GameAwarenessBg", true, null);
        }
        public async Task<bool> SendMessageToBg(string topic, object data = null)
        {
            var mqttMessage = new MqttBgRevMsg
            {
                FuncType = topic,
                SendParameter = data,
            };
            // PIPE_CONNECT_TIMEOUT is passed as the connect timeout. ConfigureAwait(false) keeps
            // the continuation off the caller's synchronization context.
            var isOK = await _pipeClient.SendMsgAsync(mqttMessage, PIPE_CONNECT_TIMEOUT).ConfigureAwait(false);
            return isOK;
        }
    }
}

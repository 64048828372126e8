/*
 * Sends topic-tagged messages to a background component over a pipe client created once per
 * instance; each call wraps the topic and payload in an MqttBgRevMsg and hands it to SendMsgAsync
 * with the PipeConnectTimeout value of 3000.
 */
namespace IXVEVO.Omen.GamesCommonLib.Pipe;

using System.Threading.Tasks;
using Core.Common.PipeUtility;

public class GamesPipeClient : IGamesPipeClient
{
    private const int PipeConnectTimeout = 3000;
    private readonly SecurePipeClient _pipeClient;

    public GamesPipeClient()
    {
        _pipeClient = new SecurePipeClient("IXVEVO.Omen.Background.GameAwarenessBg", true);
    }

    public async Task SendMessageToBg(string topic, object data)
    {
        MqttBgRevMsg revMsg = new MqttBgRevMsg
        {
            FuncType = topic,
            SendParameter = data,
        };

        await _pipeClient.SendMsgAsync(revMsg, PipeConnectTimeout).ConfigureAwait(false);
    }
}

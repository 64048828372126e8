/*
 * Contract for asynchronously sending a message with a topic and optional data to Bg.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.GamesCommonLib.Pipe
{
    public interface IGamesPipeClient
    {
        Task SendMessageToBg(string topic, object data = null);
    }
}

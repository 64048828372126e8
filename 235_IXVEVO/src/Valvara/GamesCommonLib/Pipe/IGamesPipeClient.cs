using System.Threading.Tasks;

namespace IXVEVO.Valvara.GamesCommonLib.Pipe
{
    public interface IGamesPipeClient
    {
        Task SendMessageToBg(string topic, object data = null);
    }
}

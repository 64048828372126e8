using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Common.Pipe
{
    /// <summary>
    /// Callers get false rather than an exception when a message cannot be delivered, so the return
    /// value must be checked.
    /// </summary>
    public interface IGamesPipeClient
    {
        /// <summary>
        /// Send message to bg pipe
        /// </summary>
        /// <param name="topic">pipe event</param>
        /// <param name="data">pipe message, it could be nullable</param>
        /// <returns>true if message is send, otherwise false</returns>
        Task<bool> SendMessageToBg(string topic, object data = null);
    }
}

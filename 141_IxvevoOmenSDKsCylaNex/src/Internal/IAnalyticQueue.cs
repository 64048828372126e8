/*
 * Contract for running an asynchronous analytics action through a queue and awaiting its task.
 */
using System.Threading.Tasks;

namespace Ixvevo.Omen.SDKs.CylaNex.Internal
{
    internal interface IAnalyticQueue
    {
        Task QueueAnalytic(System.Func<Task> action);
    }
}

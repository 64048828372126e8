/*
 * Sends one message string as a store event and returns the result as a task.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities
{
    public interface IMicrosoftStoreCustomEvent
    {
        Task<bool> SendMSFTEventAsync(string message);
    }
}

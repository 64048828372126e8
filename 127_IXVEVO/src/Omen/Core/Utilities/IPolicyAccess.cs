/*
 * Gives the system country code, plus async country and state lookups.
 */
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities
{
    public interface IPolicyAccess
    {
        string SystemCountryCode { get; }
        Task<string> GetCountryCodeAsync();

        Task<string> GetStateCodeAsync();
    }
}

/*
 * Contract for fetching a configuration document asynchronously as a JSON object.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.Core.Utilities
{
    public interface IConfigSource
    {
        Task<JObject> GetConfigAsync();
    }
}

using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.RewardsCommonLib.Config
{
    /// <summary>
    /// Where the rewards config comes from
    /// </summary>
    internal interface IRewardsConfigSource
    {
        Task<JObject> GetConfigAsync();
    }
}

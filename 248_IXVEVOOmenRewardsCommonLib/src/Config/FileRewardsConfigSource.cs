/*
 * Reads the file at the stored path and parses its whole text as a JSON object, again on every
 * request.
 */
using System.IO;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.RewardsCommonLib.Config
{
    /// <summary>
    /// Rewards config coming from the local disk
    /// </summary>
    internal sealed class FileRewardsConfigSource : IRewardsConfigSource
    {
        private readonly string _filePath;

        internal FileRewardsConfigSource( string filePath )
        {
            _filePath = filePath;
        }

        /// <summary>
        /// Runs synchronously, so a missing file or invalid JSON throws from this call itself
        /// rather than faulting the returned task.
        /// </summary>
        public Task<JObject> GetConfigAsync() => Task.FromResult( JObject.Parse( File.ReadAllText( _filePath ) ) );
    }
}

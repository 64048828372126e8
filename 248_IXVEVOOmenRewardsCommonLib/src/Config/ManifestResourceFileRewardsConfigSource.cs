/*
 * Serves rewards config from a JSON resource embedded in the executing assembly. The resource is
 * read and parsed once, on the first request, and the same JObject instance is handed to every
 * later caller.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.RewardsCommonLib.Config
{
    /// <summary>
    /// Rewards config coming from a file in the assembly as an embedded resource
    /// </summary>
    internal sealed class ManifestResourceFileRewardsConfigSource : IRewardsConfigSource
    {
        private readonly Lazy<JObject> _lazyConfig;

        internal ManifestResourceFileRewardsConfigSource( string manifestResourceFileName )
        {
            // Uses the default Lazy mode, which caches a thrown exception, so a missing resource
            // or bad JSON makes every later call fail the same way.
            _lazyConfig = new Lazy<JObject>( () =>
            {
                using ( var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream( manifestResourceFileName ) )
                using ( var reader = new StreamReader( stream ) )
                {
                    return JObject.Parse( reader.ReadToEnd() );
                }
            } );
        }

        public Task<JObject> GetConfigAsync() => Task.FromResult( _lazyConfig.Value );
    }
}

/*
 * Downloads the rewards config as a JSON object over HTTP, building the file name from a base name
 * plus a suffix for the server stack currently held in the shared store. The result is null when
 * IsInternetAvailable is false, when the status is not OK, or when any exception occurs.
 * Exceptions go to LogError and are not rethrown, so callers must handle a null config.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.RewardsCommonLib.Config
{
    /// <summary>
    /// Rewards config coming from the network
    /// </summary>
    internal sealed class HttpRequestRewardsConfigSource : IRewardsConfigSource
    {
        private readonly string _configFileNameBase;
        private readonly IOCCCommonStore _occCommonStore;

        internal HttpRequestRewardsConfigSource( string configFileNameBase, IOCCCommonStore occCommonStore )
        {
            _configFileNameBase = configFileNameBase;
            _occCommonStore = occCommonStore;
        }

        public Task<JObject> GetConfigAsync()
        {
            JObject config = null;
            try
            {
                // Offline, no request is made and config stays null.
                if ( Networking.IsInternetAvailable )
                {
                    var request = new HttpRequestBuilder
                    {
                        Endpoint = "https://content.rewards-config.example/config/" + ConfigFileName,
                    };

                    var jsonResponse = HttpRequestHelper.DownloadType<JObject>( request, out var status );
                    // Any other status leaves config null with nothing logged.
                    if ( status == HttpStatusCode.OK )
                    {
                        config = jsonResponse;
                        this.LogInfo( "RewardConfig download complete" );
                    }
                }
            }
            catch ( Exception e )
            {
                this.LogError( "Failed to get rewards config. Exception: $" + e.Message );
            }

            return Task.FromResult( config );
        }

        private string ConfigFileName
        {
            get
            {
                // The stack is read on every access, so a stack change affects the next download.
                // Example: base "rewards" on Dev gives "rewards-dev", on Staging "rewards-stg",
                // and on any other stack plain "rewards".
                switch ( _occCommonStore.CurrentStack )
                {
                    case ServerStack.Dev:
                        return _configFileNameBase + "-dev";

                    case ServerStack.Staging:
                        return _configFileNameBase + "-stg";

                    default:
                        return _configFileNameBase;
                }
            }
        }
    }
}

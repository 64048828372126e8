using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs
{
    /// <summary>
    /// Structure representing output of KillAllProcessesWithName command
    /// </summary>
    public struct LauncherKillAllProcessesWithNameResult
    {

        /// <summary>
        /// A missing or null processIds value is stored as null here but never returned as null.
        /// </summary>
        private uint[] _ProcessIds;
        /// <summary>
        /// Process ids of killed processes
        /// </summary>
        [JsonProperty("processIds")]
        public uint[] ProcessIds
        {
            get
            {
                // The getter turns null into an empty array, so callers can iterate without a null
                // check, including on a default struct.
                if (_ProcessIds == null)
                {
                    _ProcessIds = new uint[0];
                }
                return _ProcessIds;
            }
            set
            {
                _ProcessIds = value;
            }
        }

        /// <summary>
        /// Constructs LauncherKillAllProcessesWithNameResult structure
        /// </summary>
        /// <param name="processIds">Process ids of killed processes</param>
        public LauncherKillAllProcessesWithNameResult(uint[] processIds)
        {
            // A null argument is allowed. The getter replaces it with an empty array.
            this._ProcessIds = processIds;
        }
    }
}

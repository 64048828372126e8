using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs
{
    /// <summary>
    /// Structure representing output of ProtectProcess command
    /// </summary>
    public struct LauncherProtectProcessResult
    {
        /// <summary>
        /// Id of calling application
        /// </summary>
        [JsonProperty("processId")]
        public uint ProcessId { get; }

        /// <summary>
        /// Constructs LauncherProtectProcessResult
        /// </summary>
        /// <param name="processId">Id of calling application</param>
        public LauncherProtectProcessResult(uint processId)
        {
            // Holds the id of the calling process as reported by the service, read from the
            // processId key.
            this.ProcessId = processId;
        }
    }
}

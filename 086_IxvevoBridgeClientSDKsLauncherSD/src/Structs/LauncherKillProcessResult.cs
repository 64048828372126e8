using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs
{
    /// <summary>
    /// Structure representing output of KillProcess command
    /// </summary>
    public struct LauncherKillProcessResult
    {
        /// <summary>
        /// Process id of erminated applications
        /// </summary>
        [JsonProperty("processId")]
        public uint ProcessId { get; }

        /// <summary>
        /// Constructs LauncherKillProcessResult
        /// </summary>
        /// <param name="processId">Process id of erminated applications</param>
        public LauncherKillProcessResult(uint processId)
        {
            // Read from the processId key, the same key that KillProcess sends in its request.
            this.ProcessId = processId;
        }
    }
}

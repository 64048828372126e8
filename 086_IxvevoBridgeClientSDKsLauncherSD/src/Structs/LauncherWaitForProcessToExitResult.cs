using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs
{
    /// <summary>
    /// Structure representing output of WaiForExit command
    /// </summary>
    public struct LauncherWaitForProcessToExitResult
    {
        /// <summary>
        /// Process exit code
        /// </summary>
        [JsonProperty("processExitCode")]
        public uint ProcessExitEode { get; }

        /// <summary>
        /// Constructs LauncherWaitForProcessToExitResult
        /// </summary>
        /// <param name="processExitCode">Process exit code</param>
        public LauncherWaitForProcessToExitResult(uint processExitCode)
        {
            // Read from the processExitCode key as an unsigned value.
            this.ProcessExitEode = processExitCode;
        }
    }
}

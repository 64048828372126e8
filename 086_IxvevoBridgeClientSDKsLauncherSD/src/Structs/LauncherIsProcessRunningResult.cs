using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs
{
    /// <summary>
    /// Structure representing output of IsProccessRunning command
    /// </summary>
    public struct LauncherIsProcessRunningResult
    {
        /// <summary>
        /// True indiciates that process still running, otherwise false
        /// </summary>
        [JsonProperty("isRunning")]
        public bool IsRunning { get; }

        /// <summary>
        /// Constructor of LauncherIsProcessRunningResult
        /// </summary>
        /// <param name="isRunning">is running</param>
        public LauncherIsProcessRunningResult(bool isRunning)
        {
            // Read from the isRunning key inside the result object.
            this.IsRunning = isRunning;
        }
    }
}

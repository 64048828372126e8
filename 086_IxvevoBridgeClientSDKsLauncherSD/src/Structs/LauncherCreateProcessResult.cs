using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs
{
    /// <summary>
    /// Launch process output
    /// </summary>
    public struct LauncherCreateProcessResult
    {
        /// <summary>
        /// Launched process id
        /// </summary>
        [JsonProperty("launchedPid")]
        public uint LaunchedPid { get; }
        /// <summary>
        /// Exit code
        /// </summary>
        [JsonProperty("processExitCode")]
        public uint ProcessExitEode { get; }

        /// <summary>
        /// Constructs LauncherCreateProcessResult
        /// </summary>
        /// <param name="launchedPid">Launched process id</param>
        /// <param name="processExitCode">Exit code</param>
        public LauncherCreateProcessResult(uint launchedPid, uint processExitCode)
        {
            // The JSON keys launchedPid and processExitCode must match what the service sends. The
            // exit code is unsigned, so a negative process exit code would appear here as a large
            // uint.
            this.LaunchedPid = launchedPid;
            // Note that the property is named ProcessExitEode while its JSON key is
            // processExitCode.
            this.ProcessExitEode = processExitCode;
        }
    }

    /// <summary>
    /// Class needed due to inconsistency in the JSON our service uses
    /// 
    /// App services will return object LauncherCreateProcessResult as launchedPid,processExitCode in root object.
    /// 
    /// However regular launcher service will return LauncherCreateProcessResult as result object of root JSON object.
    /// </summary>
    class LauncherCreateProcessResultAppServiceMessage
    {
        /// <summary>
        /// Result
        /// </summary>
        [JsonProperty("result")]
        public LauncherCreateProcessResult Result { get; set; }
        /// <summary>
        /// Status
        /// </summary>
        [JsonProperty("status")]
        public int Status { get; set; }
    }
}

/*
 * Holds the JSON key names that LauncherHelper puts into the request dictionaries it serializes
 * with Newtonsoft.Json before sending them to the launcher service, so changing a value here
 * changes the message the service receives.
 */
namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK
{
    /// <summary>
    /// Constant class that will be used on JSON.
    /// 
    /// These should match constants in Launcher_SDK.cs
    /// </summary>
    public class Constants
    {
        public const string JsonPropertyNameResult = "result";
        public const string JsonPropertyNamePath = "path";
        public const string JsonPropertyNameArguments = "arguments";
        public const string JsonPropertyNameElevated = "elevated";
        public const string JsonPropertyNameWorkingDirectory = "workingDirectory";
        public const string JsonPropertyNameRedirectToLocalCache = "redirectToLocalCache";
        public const string JsonPropertyNameStatus = "status";
        /// <summary>
        /// The is-running, kill and wait requests all send their process id under this one key.
        /// </summary>
        public const string JsonPropertyNamePid = "processId";
        public const string JsonPropertyNameKillProccessWhenIQuit = "killProcessWhenIQuit";
        public const string JsonPropertyNameExitCode = "exitCode";
        public const string JsonPropertyNameProcessName = "processName";
        public const string JsonPropertyNameAppServiceInfo = "appServiceInfo";
        public const string JsonPropertyNameUri = "uri";
        /// <summary>
        /// LauncherHelper adds this key only when the headers dictionary is non-null and has at
        /// least one entry.
        /// </summary>
        public const string JsonPropertyNameHeaders = "headers";
    }
}

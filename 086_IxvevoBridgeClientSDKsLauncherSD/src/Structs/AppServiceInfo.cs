using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs
{
    /// <summary>
    /// Structure that launches HP App Service
    /// </summary>
    public sealed class AppServiceInfo
    {
        /// <summary>
        /// Property names are serialized as packageFamilyName and appServiceName inside the
        /// appServiceInfo field of a launch message.
        /// </summary>
        public AppServiceInfo(string packageFamilyName, string appServiceName)
        {
            PackageFamilyName = packageFamilyName;
            AppServiceName = appServiceName;
        }

        /// <summary>
        /// Package Family Name from Package.appxmanifest
        /// </summary>
        [JsonProperty("packageFamilyName")]
        public string PackageFamilyName { get; set; }
        /// <summary>
        /// App Service Name from Package.appxmanifest
        /// </summary>
        [JsonProperty("appServiceName")]
        public string AppServiceName { get; set; }
    }
}

using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    /// <summary>
    /// List of Advanced services the game service will interact with.
    /// </summary>
    [Serializable]
    public class AdvancedSrvDisabled
    {
        /// <summary>
        /// AppReadiness service.
        /// </summary>
        [JsonProperty("appReadiness")]
        public string AppReadiness { get; private set; }
        
        /// <summary>
        /// BTAGService service.
        /// </summary>
        [JsonProperty("btagSvc")]
        public string BtagSvc { get; private set; }

        /// <summary>
        /// BthAvctpSvc service.
        /// </summary>
        [JsonProperty("bthAvctpSvc")]
        public string BthAvctpSvc { get; private set; }

        /// <summary>
        /// DeviceAssociationService service.
        /// </summary>
        [JsonProperty("deviceAssocSvc")]
        public string DeviceAssocSvc { get; private set; }

        /// <summary>
        /// DeviceInstall service.
        /// </summary>
        [JsonProperty("deviceInstall")]
        public string DeviceInstall { get; private set; }

        /// <summary>
        /// dmwappushservice service.
        /// </summary>
        [JsonProperty("dmwappushSvc")]
        public string DmwappushSvc { get; private set; }

        /// <summary>
        /// DsmSvc service.
        /// </summary>
        [JsonProperty("dsmSvc")]
        public string DsmSvc { get; private set; }

        /// <summary>
        /// DusmSvc service.
        /// </summary>
        [JsonProperty("dusmSvc")]
        public string DusmSvc { get; private set; }

        /// <summary>
        /// LanmanWorkstation service.
        /// </summary>
        [JsonProperty("lanmanWorkstation")]
        public string LanmanWorkstation { get; private set; }

        /// <summary>
        /// LicenseManager service.
        /// </summary>
        [JsonProperty("licenseMgr")]
        public string LicenseMgr { get; private set; }

        /// <summary>
        /// Themes service.
        /// </summary>
        [JsonProperty("themes")]
        public string Themes { get; private set; }

        /// <summary>
        /// wlidsvc service.
        /// </summary>
        [JsonProperty("wlidSvc")]
        public string WlidSvc { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="appReadiness"><see cref="AppReadiness"/>.</param>
        /// <param name="btagSvc"><see cref="BtagSvc"/>.</param>
        /// <param name="bthAvctpSvc"><see cref="BthAvctpSvc"/>.</param>
        /// <param name="deviceAssocSvc"><see cref="DeviceAssocSvc"/>.</param>
        /// <param name="deviceInstall"><see cref="DeviceInstall"/>.</param>
        /// <param name="dmwappushSvc"><see cref="DmwappushSvc"/>.</param>
        /// <param name="dsmSvc"><see cref="DsmSvc"/>.</param>
        /// <param name="dusmSvc"><see cref="DusmSvc"/>.</param>
        /// <param name="lanmanWorkstation"><see cref="LanmanWorkstation"/>.</param>
        /// <param name="licenseMgr"><see cref="LicenseMgr"/>.</param>
        /// <param name="themes"><see cref="Themes"/>.</param>
        /// <param name="wlidSvc"><see cref="WlidSvc"/>.</param>
        [JsonConstructor]
        public AdvancedSrvDisabled(string appReadiness, string btagSvc, string bthAvctpSvc, string deviceAssocSvc, string deviceInstall, string dmwappushSvc, string dsmSvc, string dusmSvc, string lanmanWorkstation, string licenseMgr, string themes, string wlidSvc)
        {
            // Used by Newtonsoft.Json, which matches these parameter names to the JSON property
            // names. A property absent from the JSON arrives as null.
            this.AppReadiness = appReadiness;
            this.BtagSvc = btagSvc;
            this.BthAvctpSvc = bthAvctpSvc;
            this.DeviceAssocSvc = deviceAssocSvc;
            this.DeviceInstall = deviceInstall;
            this.DmwappushSvc = dmwappushSvc;
            this.DsmSvc = dsmSvc;
            this.DusmSvc = dusmSvc;
            this.LanmanWorkstation = lanmanWorkstation;

            this.LicenseMgr = licenseMgr;
            this.Themes = themes;
            this.WlidSvc = wlidSvc;
        }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="advancedDisabledStringList"> List of sevices.</param>
    public AdvancedSrvDisabled(string advancedDisabledStringList) {
            // Each flag is the string form of a bool, "True" or "False", from a case-sensitive
            // substring test. No separator format is required. Example: "AppReadiness,Themes" sets
            // AppReadiness and Themes to "True" and all others to "False". A null argument throws
            // here.
            this.AppReadiness = advancedDisabledStringList.Contains("AppReadiness").ToString();
            this.BtagSvc = advancedDisabledStringList.Contains("BTAGService").ToString();
            this.BthAvctpSvc = advancedDisabledStringList.Contains("BthAvctpSvc").ToString();
            this.DeviceAssocSvc = advancedDisabledStringList.Contains("DeviceAssociationService").ToString();
            this.DeviceInstall = advancedDisabledStringList.Contains("DeviceInstall").ToString();
            // Matching is case-sensitive, so this service name must appear in lowercase as
            // written, like "wlidsvc" below.
            this.DmwappushSvc = advancedDisabledStringList.Contains("dmwappushservice").ToString();
            this.DsmSvc = advancedDisabledStringList.Contains("DsmSvc").ToString();
            this.DusmSvc = advancedDisabledStringList.Contains("DusmSvc").ToString();
            this.LanmanWorkstation = advancedDisabledStringList.Contains("LanmanWorkstation").ToString();

            // The stored property name differs from the service name searched for. The list must
            // contain "LicenseManager", not "LicenseMgr".
            this.LicenseMgr = advancedDisabledStringList.Contains("LicenseManager").ToString();
            this.Themes = advancedDisabledStringList.Contains("Themes").ToString();
            this.WlidSvc = advancedDisabledStringList.Contains("wlidsvc").ToString();
        }
    }
}

/*
 * Records, as the strings "True" or "False", one flag for each of fourteen service names. The JSON
 * constructor stores the fourteen strings unchanged. The string constructor instead derives every
 * flag from whether the name appears in one input text.
 */
using Newtonsoft.Json;
namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [System.Serializable]
    public class BasicSrvDisabled
    {
        [JsonProperty("defragSvc")]
        public string DefragSvc { get; private set; }
        [JsonProperty("diagTrack")]
        public string DiagTrack { get; private set; }
        [JsonProperty("doSvc")]
        public string DoSvc { get; private set; }
        [JsonProperty("dps")]
        public string Dps { get; private set; }
        [JsonProperty("pcaSvc")]
        public string PcaSvc { get; private set; }
        [JsonProperty("shellHwDetect")]
        public string ShellHwDetect { get; private set; }
        [JsonProperty("spooler")]
        public string Spooler { get; private set; }
        [JsonProperty("sstpSvc")]
        public string SstpSvc { get; private set; }
        [JsonProperty("storSvc")]
        public string StorSvc { get; private set; }
        [JsonProperty("sysMain")]
        public string SysMain { get; private set; }
        [JsonProperty("trkWks")]
        public string TrkWks { get; private set; }
        [JsonProperty("usoSvc")]
        public string UsoSvc { get; private set; }
        [JsonProperty("vaultSvc")]
        public string VaultSvc { get; private set; }
        [JsonProperty("wuauserv")]
        public string Wuauserv { get; private set; }

        /// <summary>
        /// Json.NET matches each parameter to the property of the same name, so renaming a
        /// parameter changes which JSON value it receives.
        /// </summary>
        [JsonConstructor]
        public BasicSrvDisabled(string defragSvc, string diagTrack, string doSvc, string dps, string pcaSvc, string shellHwDetect, string spooler, string sstpSvc, string storSvc, string sysMain, string trkWks, string usoSvc, string vaultSvc, string wuauserv)
        {
            DefragSvc = defragSvc;
            DiagTrack = diagTrack;
            DoSvc = doSvc;
            Dps = dps;
            PcaSvc = pcaSvc;
            ShellHwDetect = shellHwDetect;
            Spooler = spooler;
            SstpSvc = sstpSvc;
            StorSvc = storSvc;
            SysMain = sysMain;
            TrkWks = trkWks;
            UsoSvc = usoSvc;
            VaultSvc = vaultSvc;
            Wuauserv = wuauserv;
        }

        /// <summary>
        /// Each flag is an ordinal, case-sensitive substring test on the whole input, so the
        /// separator format does not matter and a name also matches inside a longer word. For the
        /// input "Spooler,DPS,wuauserv", Spooler, Dps and Wuauserv become "True" and the other
        /// eleven become "False". A null input throws at the first Contains.
        /// </summary>
        public BasicSrvDisabled(string basicSrvDisabledStringList)
        {
            // Several search texts differ in case from the property names (defragsvc, DPS,
            // ShellHWDetection), and an entry that differs from the search text only in case does
            // not count as present.
            DefragSvc = basicSrvDisabledStringList.Contains("defragsvc").ToString();
            DiagTrack = basicSrvDisabledStringList.Contains("DiagTrack").ToString();
            DoSvc = basicSrvDisabledStringList.Contains("DoSvc").ToString();
            Dps = basicSrvDisabledStringList.Contains("DPS").ToString();
            PcaSvc = basicSrvDisabledStringList.Contains("PcaSvc").ToString();
            ShellHwDetect = basicSrvDisabledStringList.Contains("ShellHWDetection").ToString();
            Spooler = basicSrvDisabledStringList.Contains("Spooler").ToString();
            SstpSvc = basicSrvDisabledStringList.Contains("SstpSvc").ToString();
            StorSvc = basicSrvDisabledStringList.Contains("StorSvc").ToString();
            SysMain = basicSrvDisabledStringList.Contains("SysMain").ToString();
            TrkWks = basicSrvDisabledStringList.Contains("TrkWks").ToString();
            UsoSvc = basicSrvDisabledStringList.Contains("UsoSvc").ToString();
            VaultSvc = basicSrvDisabledStringList.Contains("VaultSvc").ToString();
            Wuauserv = basicSrvDisabledStringList.Contains("wuauserv").ToString();

        }
    }
}

/*
 * Records which essential-item optimizations are on, with each flag stored as the text "True" or
 * "False". The JSON constructor takes the eight values as given. The other constructor derives all
 * eight from one list string by substring tests, so that string alone decides every flag.
 */
using System;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class EssentialItemsData
    {
        [JsonProperty("clearClipboard")]
        public string ClearClipboard { get; private set; }
        [JsonProperty("disableAutoBgRec")]
        public string DisableAutoBgRec { get; private set; }
        [JsonProperty("disableAutoUpdates")]
        public string DisableAutoUpdates { get; private set; }
        [JsonProperty("disableFilePrintShare")]
        public string DisableFilePrintShare { get; private set; }
        [JsonProperty("disableWinKey")]
        public string DisableWinKey { get; private set; }
        [JsonProperty("memBoost")]
        public string MemBoost { get; private set; }
        [JsonProperty("coreAffinityOpt")]
        public string CoreAffinityOpt { get; private set; }
        [JsonProperty("processorOpt")]
        public string ProcessorOpt { get; private set; }

        [JsonConstructor]
        public EssentialItemsData(string clearClipboard, string disableAutoBgRec, string disableAutoUpdates, string disableFilePrintShare,
            string disableWinKey, string memBoost, string coreAffinityOpt, string processorOpt)
        {
            this.ClearClipboard = clearClipboard;
            this.DisableAutoBgRec = disableAutoBgRec;
            this.DisableAutoUpdates = disableAutoUpdates;
            this.DisableFilePrintShare = disableFilePrintShare;
            this.DisableWinKey = disableWinKey;
            this.MemBoost = memBoost;
            this.CoreAffinityOpt = coreAffinityOpt;
            this.ProcessorOpt = processorOpt;
        }

        /// <summary>
        /// Each flag is "True" when its key appears anywhere in the string, tested with ordinal,
        /// case-sensitive Contains. For example, "Clipboard;Memory" gives ClearClipboard "True",
        /// MemBoost "True" and the other six "False". A longer token still matches, so "ProcessorX"
        /// sets ProcessorOpt. A null argument throws at the first Contains call.
        /// </summary>
        public EssentialItemsData(string essentialItemsStringList)
        {
            // bool.ToString produces capitalized "True"/"False", the same form the JSON
            // constructor would receive.
            this.ClearClipboard = essentialItemsStringList.Contains("Clipboard").ToString();
            this.DisableAutoBgRec = essentialItemsStringList.Contains("DVR").ToString();
            this.DisableAutoUpdates = essentialItemsStringList.Contains("AutomaticUpdate").ToString();
            this.DisableFilePrintShare = essentialItemsStringList.Contains("FilePrintSharing").ToString();
            this.DisableWinKey = essentialItemsStringList.Contains("WindowsHotkey").ToString();
            this.MemBoost = essentialItemsStringList.Contains("Memory").ToString();
            this.CoreAffinityOpt = essentialItemsStringList.Contains("CoreAffinity").ToString();
            this.ProcessorOpt = essentialItemsStringList.Contains("Processor").ToString();
        }
    }
}

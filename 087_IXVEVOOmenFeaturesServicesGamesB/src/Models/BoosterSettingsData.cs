/*
 * Groups the booster state for JSON: a boosted flag kept as a string, the essential items, the
 * list of closed background processes, and the basic and advanced service flags. Values come only
 * from the constructor, which Json.NET also uses when reading, and are stored exactly as given,
 * nulls included.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [System.Serializable]
    public class BoosterSettingsData
    {
        [JsonProperty("boosted")]
        public string Boosted { get; private set; }
        [JsonProperty("essentialItems")]
        public EssentialItemsData EssentialItems { get; private set; }
        /// <summary>
        /// The list is kept by reference, so later changes to the caller's list show up here.
        /// </summary>
        [JsonProperty("bgProcessesClosed")]
        public List<BgProcessesClosed> BgProcessesClosed { get; private set; }
        [JsonProperty("basicSrvDisabled")]
        public BasicSrvDisabled BasicSrvDisabled { get; private set; }
        [JsonProperty("advancedSrvDisabled")]
        public AdvancedSrvDisabled AdvancedSrvDisabled { get; private set; }

        [JsonConstructor]
        public BoosterSettingsData(
            string boosted,
            EssentialItemsData essentialItems,
            List<BgProcessesClosed> bgProcessesClosed,
            BasicSrvDisabled basicSrvDisabled,
            AdvancedSrvDisabled advancedSrvDisabled)
        {
            Boosted = boosted;
            EssentialItems = essentialItems;
            BgProcessesClosed = bgProcessesClosed;
            BasicSrvDisabled = basicSrvDisabled;
            AdvancedSrvDisabled = advancedSrvDisabled;
        }
    }
}

/*
 * Builds sample peripheral recommendations from a JSON resource embedded in the assembly.
 * Recommended carries an id, a code name and an array of recommendations, serialized under
 * snake_case JSON names with null properties left out. GetRecommendations fills it with the first
 * few entries read from the resource.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    [Serializable]
    public class Recommended
    {
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "codename", NullValueHandling = NullValueHandling.Ignore)]
        public string CodeName { get; set; }

        [JsonProperty(PropertyName = "peripheral_recomendations", NullValueHandling = NullValueHandling.Ignore)]
        public PeripheralRecomendation[] PeripheralRecomendations { get; set; }
    }

    public class MockRecommendations
    {
        private readonly string _mockGearJSONFilePath = "IXVEVO.Omen.Core.Common.JSON.MockGear.json";

        public async Task<Recommended> GetRecommendations(int count, string id, string codeName)
        {
            return await Task.Run(() => {
                Recommended r = new Recommended() { ID = id, CodeName = codeName };
                // Caps the request at four entries, so a count of 7 yields an array of 4 while a
                // count of 2 stays 2.
                count = count > 4 ? 4 : count;

                List<PeripheralRecomendation> listRec;
                var assembly = Assembly.GetExecutingAssembly();
                using (var fileStream = assembly.GetManifestResourceStream(_mockGearJSONFilePath))
                {
                    // The whole resource is read and parsed on every call; nothing is kept between
                    // calls.
                    listRec = JsonConvert.DeserializeObject<List<PeripheralRecomendation>>(new StreamReader(fileStream).ReadToEnd());
                }

                r.PeripheralRecomendations = new PeripheralRecomendation[count];

                // Entries are copied in file order, so the resource must hold at least count
                // entries for every index to exist.
                for (int i = 0; i < count; i++)
                {
                    r.PeripheralRecomendations[i] = listRec[i];
                }

                return Task.FromResult(r);
            });
        }
    }
}

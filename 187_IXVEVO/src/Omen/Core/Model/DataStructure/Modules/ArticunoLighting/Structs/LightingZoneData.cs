using Newtonsoft.Json;
using System;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs
{
    /// <summary>
    /// Provides values to use and convert with Alpha's LightingZone.
    /// </summary>
    public class LightingZoneData : OrisaLighting.Structs.LightingZoneData
    {
        /// <summary>
        /// Public fields rather than properties; Json.NET still serializes them, so they survive
        /// Clone.
        /// </summary>
        public LightingZone Zone;
        // Default setting data is install or uninstall
        public bool IsInstall;

        /// <summary>
        /// Deep-copies this zone through a JSON round trip, so any nested data the serializer
        /// handles is duplicated.
        /// </summary>
        public LightingZoneData Clone()
        {
            // Replace makes deserialization overwrite collections created by constructors instead
            // of adding to them, which would double entries.
            var deserializeObject = new JsonSerializerSettings
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace,
            };
            var result = JsonConvert.DeserializeObject<LightingZoneData>(JsonConvert.SerializeObject(this), deserializeObject);
            // DefaultEffectList is shared with the source after cloning, so changing it through
            // the clone also changes the original.
            result.DefaultEffectList = this.DefaultEffectList;
            return result;
        }
    }
}

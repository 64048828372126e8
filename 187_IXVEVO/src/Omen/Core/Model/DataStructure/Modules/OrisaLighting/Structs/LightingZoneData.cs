/*
 * Holds one lighting zone's settings: mode, brightness, current and default color, the selected
 * effect number, and animation data keyed by effect number. Clone copies the zone through a JSON
 * round trip. JsonIgnore keeps DefaultEffectList out of that round trip, so the clone shares the
 * original's default list.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Structs
{
   using Enums;
   using IXVEVO.Omen.Core.Model.DataStructure.Enums;
   using IXVEVO.Omen.Core.Model.DataStructure.Structs;
   using Newtonsoft.Json;
   using System.Collections.Generic;
   using System.Windows.Media;

   public class LightingZoneData
   {
      public LightingZone Zone;
      public LightingMode Mode;
      public LEDBrightnessLevel Brightness;
      public SolidColorBrush DefaultColor;
      public SolidColorBrush Color;
      public int Effect;

      [JsonIgnore]
      public List<LightingAnimationData> DefaultEffectList;
      public Dictionary<int, LightingAnimationData> EffectList;

      public LightingZoneData Clone()
      {
         JsonSerializerSettings settings = new JsonSerializerSettings()
         {
            ObjectCreationHandling = ObjectCreationHandling.Replace
         };
         LightingZoneData returnValue = JsonConvert.DeserializeObject<LightingZoneData>(JsonConvert.SerializeObject(this), settings);

         // The round trip leaves this list null. Reattaching the same instance means edits to its
         // entries show in both objects.
         returnValue.DefaultEffectList = DefaultEffectList;

         return returnValue;
      }
   }
}

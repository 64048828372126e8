/*
 * Stores one keyboard animation setting as plain integers for effect, scheme, theme, speed,
 * direction and size, together with a color list. Clone serializes the object to JSON and reads it
 * back, which gives a copy with its own ColorArray list.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.RgbKbLighting.Structs
{
   public class KbLightingAniEffectInfoInt
   {
      public int Effect;
      public int Scheme;
      public int Themes;
      public int Speed;
      public int Direction;
      public int Size;

      public List<Color> ColorArray;

      public KbLightingAniEffectInfoInt Clone()
      {
         JsonSerializerSettings settings = new JsonSerializerSettings()
         {
            ObjectCreationHandling = ObjectCreationHandling.Replace
         };
         return JsonConvert.DeserializeObject<KbLightingAniEffectInfoInt>(JsonConvert.SerializeObject(this), settings);
      }
   }

}

using System.IO;
using IXVEVO.Omen.Core.Model.DataStructure;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IXVEVO.Tests.CoreModelDataStructure
{
    // The Lumiere2 lighting module and background plug-in (119, 062) start by reading their
    // defaults by name through CommonDataStructureHelper; a name it does not embed gives a null
    // stream and the lighting start throws.
    public class CommonDataStructureJsonTests
    {
        [Fact]
        public void Lumiere2DefaultsAreHandedOutWithTheFieldsTheLightingStartReads()
        {
            using (Stream stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure("IXVEVO.Omen.Core.Model.DataStructure.JSON.Lumiere2LightingDefaultSetting.json"))
            {
                Assert.NotNull(stream);
                var json = JObject.Parse(new StreamReader(stream).ReadToEnd());
                foreach (var field in new[] { "Mode", "AnimationType", "AnimationSpeed", "LightingOffWhenDim" })
                {
                    Assert.Equal(JTokenType.Integer, json[field]?.Type);
                }
                Assert.NotEmpty((JArray)json["StaticColorInfo"]);
            }
        }
    }
}

using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.PipeUtility.Customization;
using Newtonsoft.Json;
using Xunit;

namespace IXVEVO.Tests.CoreCommon
{
    public class SkipPropertyContractResolverTests
    {
        [Fact]
        public void DictionaryEntriesWithExcludedKeysAreLeftOut()
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new SkipPropertyContractResolver(new HashSet<string> { "StartedAt", "ExpiresAt" })
            };
            var data = new Dictionary<string, int> { { "StartedAt", 1 }, { "Kept", 2 }, { "ExpiresAt", 3 } };

            Assert.Equal("{\"Kept\":2}", JsonConvert.SerializeObject(data, settings));
        }
    }
}

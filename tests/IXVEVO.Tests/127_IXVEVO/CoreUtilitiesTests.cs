using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.Features;
using Xunit;

namespace IXVEVO.Tests.CoreUtilities
{
    public class CoreUtilitiesTests
    {
        [Fact]
        public void RemoveSpecialCharacters_KeepsLettersDigitsSpacesAndChinese()
        {
            Assert.Equal("ab c1", "a@b_ c?[1]".RemoveSpecialCharacters());
            Assert.Equal("游戏\U00020000x", "游戏\U00020000\U0001F600x!".RemoveSpecialCharacters());
        }

        // Answers the policy, config and kill-list reads: US promo, state CA, no country code.
        public class Access : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => method.Name switch
            {
                "get_GFNPromoCountries" => new List<string> { "us" },
                "get_NonGFNPromoRegions" => new List<Dictionary<string, string>>(),
                "GetCountryCodeAsync" => Task.FromResult<string>(null),
                "GetStateCodeAsync" => Task.FromResult("CA"),
                "GetIsGloballyDisabledFeatureOrDefault" => false,
                _ => null,
            };
        }

        [Fact]
        public async Task GFNPromo_WithoutCountryCode_IsDisabled()
        {
            var toggle = new GFNPromoFeatureToggle(
                DispatchProxy.Create<IIsGloballyDisabledFeatureHandler, Access>(),
                DispatchProxy.Create<IConfigAccess, Access>(),
                DispatchProxy.Create<IPolicyAccess, Access>());

            Assert.False(await toggle.IsEnabledTask);
        }
    }
}

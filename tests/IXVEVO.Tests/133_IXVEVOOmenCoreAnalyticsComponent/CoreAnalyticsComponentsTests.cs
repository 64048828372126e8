using IXVEVO.Omen.Core.Analytics.Components.GA4.ProviderAdapter;
using IXVEVO.Omen.Core.Analytics.Components.GA4.ProviderAdapter.Enums;
using Xunit;

namespace IXVEVO.Tests.CoreAnalyticsComponents
{
    public class DimensionLookupTests
    {
        [Theory]
        [InlineData(19, "module_name", DimensionScope.Event)]
        public void KnownIndexesAreSentUnderTheirGA4NameAndScope(int index, string name, DimensionScope scope)
        {
            Assert.True(new DimensionLookup().IsGA4Dimension(index, out GA4DimensionInfo info));
            Assert.Equal(name, info.Name);
            Assert.Equal(scope, info.Scope);
        }

        [Theory]
        [InlineData(20)]
        public void UnknownIndexesAreDropped(int index)
        {
            Assert.False(new DimensionLookup().IsGA4Dimension(index, out GA4DimensionInfo info));
            Assert.Null(info);
        }
    }
}

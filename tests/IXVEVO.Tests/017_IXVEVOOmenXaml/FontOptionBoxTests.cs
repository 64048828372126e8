using IXVEVO.Omen.Xaml.Boxes;
using IXVEVO.Omen.Xaml.Markup;
using Xunit;

namespace IXVEVO.Tests.Xaml
{
    public class FontOptionBoxTests
    {
        [Theory]
        [InlineData(FontOption.PrimaryBold)]
        public void AnOptionRoundTripsThroughItsCachedBox(FontOption option)
        {
            object box = FontOptionBox.FromValue(option);

            Assert.Same(box, FontOptionBox.FromValue(option));
            Assert.Equal(option, FontOptionBox.FromObject(box));
        }

        [Fact]
        public void UnsetAndUnknownValuesFallBackToPrimary()
        {
            Assert.Equal(FontOption.Primary, FontOptionBox.FromObject(null));
            Assert.Same(FontOptionBox.Primary, FontOptionBox.FromValue((FontOption)99));
        }
    }
}

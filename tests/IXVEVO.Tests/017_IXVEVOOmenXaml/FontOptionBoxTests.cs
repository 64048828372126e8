using IXVEVO.Omen.Xaml.Boxes;
using IXVEVO.Omen.Xaml.Markup;
using Xunit;

namespace IXVEVO.Tests.Xaml
{
    public class FontOptionBoxTests
    {
        [Theory]
        [InlineData(FontOption.Primary)]
        [InlineData(FontOption.PrimaryBold)]
        [InlineData(FontOption.PrimaryBoldItalic)]
        [InlineData(FontOption.PrimaryHeavy)]
        [InlineData(FontOption.PrimaryItalic)]
        [InlineData(FontOption.PrimaryLight)]
        [InlineData(FontOption.PrimaryLightItalic)]
        [InlineData(FontOption.PrimaryMedium)]
        [InlineData(FontOption.PrimaryMediumItalic)]
        [InlineData(FontOption.Secondary)]
        public void EveryOptionRoundTripsThroughItsCachedBox(FontOption option)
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

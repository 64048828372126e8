using IXVEVO.Omen.Features.Services.Games.Module.Utilities;
using Xunit;

namespace IXVEVO.Tests.GamesModule
{
    public class UrlValidatorTests
    {
        [Theory]
        [InlineData("http://example.com", "https://www.example.com")]
        [InlineData("https://store.com", "https://www.store.com")]
        [InlineData("www.steam.com", "https://www.steam.com")]
        [InlineData("example.com/game", "https://www.example.com/game")]
        [InlineData("https://de.wikipedia.org/wiki/Doom", "https://en.wikipedia.org/wiki/Doom")]
        [InlineData("https://www.example.com/../etc", "")]
        public void GameLinksAreOpenedOverHttpsAndTraversalIsRefused(string link, string expected)
        {
            Assert.Equal(expected, UrlValidator.SetProperFormat(link));
        }
    }
}

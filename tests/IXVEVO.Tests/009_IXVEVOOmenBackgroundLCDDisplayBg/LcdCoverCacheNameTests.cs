using System.Runtime.CompilerServices;
using IXVEVO.Omen.Background.LCDDisplayBg;
using Xunit;

namespace IXVEVO.Tests.LCDDisplayBg
{
    // 009: a game's cover URL gets a stable cache file name (SHA-256 hex of the URL plus the URL's extension).
    public class LcdCoverCacheNameTests
    {
        [Fact]
        public void SameUrlSameNameKeepingTheExtension()
        {
            var entry = (Entry)RuntimeHelpers.GetUninitializedObject(typeof(Entry));

            // SHA-256("abc")
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", entry.GetCachedFileName("abc"));
            string jpg = entry.GetCachedFileName("https://cdn.example/covers/game.jpg");
            Assert.Equal(68, jpg.Length);
            Assert.EndsWith(".jpg", jpg);
            Assert.Equal(jpg, entry.GetCachedFileName("https://cdn.example/covers/game.jpg"));
            Assert.NotEqual(jpg, entry.GetCachedFileName("https://cdn.example/covers/other.jpg"));
            Assert.Equal(string.Empty, entry.GetCachedFileName("  "));
        }
    }
}

using System.IO.MemoryMappedFiles;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using Xunit;

namespace IXVEVO.Tests.CoreCommon
{
    public class MemoryMappedFileAccessorTests
    {
        /// <summary>
        /// Named maps are Windows-only; an unnamed one of the same capacity stands in here.
        /// </summary>
        private sealed class UnnamedMapFactory : IMemoryMappedFileFactory
        {
            public MemoryMappedFile CreateOrOpen(string mapName, long capacity) => MemoryMappedFile.CreateNew(null, capacity);
        }

        [Fact]
        public void ShorterTextReplacesAnEarlierLongerOne()
        {
            using (var accessor = new MemoryMappedFileAccessor("OneCloudSharedMemory", 64, new UnnamedMapFactory()))
            {
                accessor.WriteText("an-earlier-and-longer-token");
                accessor.WriteText("new-token");

                Assert.Equal("new-token", accessor.ReadText());
            }
        }
    }
}

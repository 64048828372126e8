using System;
using System.IO;
using IXVEVO.Omen.CommonData;
using Xunit;

namespace IXVEVO.Tests.CommonData
{
    public class StreamStringTests
    {
        // Hands out at most 64 bytes per Read, as a pipe does when a message arrives in chunks.
        private class ChunkedStream : MemoryStream
        {
            public ChunkedStream(byte[] data) : base(data) { }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return base.Read(buffer, offset, Math.Min(count, 64));
            }
        }

        [Fact]
        public void ReadStringReadsAMessageDeliveredInChunks()
        {
            var message = new string('x', 300) + "end";
            var written = new MemoryStream();
            new StreamString(written).WriteString(message);

            Assert.Equal(message, new StreamString(new ChunkedStream(written.ToArray())).ReadString());
        }
    }
}

/*
 * Frames strings on a byte stream as a two-byte big-endian length followed by the text's UTF-16
 * little-endian bytes. One ReadString therefore consumes exactly one WriteString from the other
 * end. The length counts bytes, not characters: "ab" is 4 bytes, sent as 0x00 0x04 followed by
 * those 4 bytes.
 */
namespace IXVEVO.Omen.CommonData
{
    using System;
    using System.IO;
    using System.Text;

    public class StreamString
    {
        private const int PacketSize = 256;

        private Stream ioStream;

        private UnicodeEncoding streamEncoding;

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
            streamEncoding = new UnicodeEncoding();
        }

        public string ReadString()
        {
            int len = 0;
            int byteData = 0;

            byteData = ioStream.ReadByte();
            if (byteData == -1)
            {
                return null;
            }
            // The length is the high byte times 256 plus the low byte; for example, 0x01 0x2C
            // gives 256 + 44 = 300 bytes.
            len = byteData * PacketSize;
            len += ioStream.ReadByte();
            byte[] inBuffer = new byte[len];
            int offset = 0;
            // Read may return fewer bytes than requested, hence the loop. If the stream ends
            // early, the unfilled tail of the buffer stays zero.
            while (offset < len)
            {
                int read = ioStream.Read(inBuffer, offset, len - offset);
                if (read <= 0)
                {
                    break;
                }
                offset += read;
            }

            return streamEncoding.GetString(inBuffer);
        }

        public int WriteString(string outString)
        {
            byte[] outBuffer = streamEncoding.GetBytes(outString);
            int len = outBuffer.Length;
            // Caps the length at 65535, the largest value two bytes can express; for longer text
            // only the first 65535 bytes are sent.
            if (len > UInt16.MaxValue)
            {
                len = (int)UInt16.MaxValue;
            }

            ioStream.WriteByte((byte)(len / PacketSize));
            ioStream.WriteByte((byte)(len & 0xFF));
            ioStream.Write(outBuffer, 0, len);
            ioStream.Flush();

            return outBuffer.Length + 2;
        }
    }
}

/*
 * Wraps and unwraps pipe payloads. Encrypt gzip-compresses the bytes and puts a fixed marker in
 * front of them, and Decrypt removes a prefix of the marker's length and decompresses the rest.
 * The two methods only work as a pair, because Decrypt relies on the length of the prefix, not on
 * its content.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class EncryptUtility
    {
        static readonly string OmenCommandCenterKeyword = "OMEN Command Center";

        /// <summary>
        /// UTF-16 bytes of the keyword, two per character, so 38 for its 19 characters; both
        /// directions share them.
        /// </summary>
        static readonly byte[] OmenCommandCenterByte = Encoding.Unicode.GetBytes(OmenCommandCenterKeyword);

        public static byte[] Encrypt(byte[] sourceData)
        {
            List<byte> result = new List<byte>();
            result.AddRange(OmenCommandCenterByte);
            result.AddRange(CompressAsGzipBytes(sourceData));

            return result.ToArray();
        }

        public static byte[] Decrypt(byte[] byteData)
        {
            List<byte> byteList = new List<byte>(byteData);
            // The prefix is removed without being compared, and input shorter than the marker
            // makes RemoveRange throw ArgumentException.
            byteList.RemoveRange(0, OmenCommandCenterByte.Length);
            return DecompressGzipBytes(byteList.ToArray());
        }

        private static byte[] CompressAsGzipBytes(byte[] source)
        {
            using (var sourceStream = new MemoryStream(source))
            {
                using (var destinationStream = new MemoryStream())
                {
                    // The gzip stream has to be disposed before ToArray so that its last block and
                    // footer are written. Disposing it also closes destinationStream, but
                    // MemoryStream.ToArray still works on a closed stream.
                    using (GZipStream gzipStream = new GZipStream(destinationStream, CompressionMode.Compress))
                    {
                        sourceStream.CopyTo(gzipStream);
                    }

                    return destinationStream.ToArray();
                }
            }
        }

        private static byte[] DecompressGzipBytes(byte[] input)
        {
            using (var sourceStream = new MemoryStream(input))
            {
                using (var destinationStream = new MemoryStream())
                {
                    using (var gzipStream = new GZipStream(sourceStream, CompressionMode.Decompress))
                    {
                        gzipStream.CopyTo(destinationStream);
                    }

                    return destinationStream.ToArray();
                }
            }
        }
    }
}

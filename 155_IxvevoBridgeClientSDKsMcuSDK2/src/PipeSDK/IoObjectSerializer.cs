using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK
{
    /// <summary>
    /// Wire format of an IoObject on the mailroom pipe: a 4-byte little-endian length, then the
    /// object as UTF-8 JSON.
    /// </summary>
    public static class IoObjectSerializer
    {
        public static byte[] ToBytes(IoObject io)
        {
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(io));
            byte[] frame = new byte[4 + body.Length];
            BitConverter.GetBytes(body.Length).CopyTo(frame, 0);
            body.CopyTo(frame, 4);
            return frame;
        }

        public static IoObject FromBytes(byte[] body)
        {
            return JsonConvert.DeserializeObject<IoObject>(Encoding.UTF8.GetString(body));
        }

        public static async Task WriteAsync(Stream stream, IoObject io, CancellationToken token = default)
        {
            byte[] frame = ToBytes(io);
            await stream.WriteAsync(frame, 0, frame.Length, token).ConfigureAwait(false);
            await stream.FlushAsync(token).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads one IoObject; null when the stream ends.
        /// </summary>
        public static async Task<IoObject> ReadAsync(Stream stream, CancellationToken token = default)
        {
            byte[] header = await ReadExactly(stream, 4, token).ConfigureAwait(false);
            if (header == null)
                return null;
            byte[] body = await ReadExactly(stream, BitConverter.ToInt32(header, 0), token).ConfigureAwait(false);
            return body == null ? null : FromBytes(body);
        }

        private static async Task<byte[]> ReadExactly(Stream stream, int length, CancellationToken token)
        {
            byte[] buffer = new byte[length];
            int offset = 0;
            while (offset < length)
            {
                int read = await stream.ReadAsync(buffer, offset, length - offset, token).ConfigureAwait(false);
                if (read <= 0)
                    return null;
                offset += read;
            }
            return buffer;
        }
    }
}

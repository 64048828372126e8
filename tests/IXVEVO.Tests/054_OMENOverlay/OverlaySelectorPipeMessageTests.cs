using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.UnifiedLogin.Utilities;
using Xunit;

namespace IXVEVO.Tests.Overlay
{
    /// <summary>
    /// 169's overlay helper sends a hotkey to the selector's UI pipe as FuncType 1 with the hotkey's
    /// number as text, and 054's ReceiveMsg compares SendParameter.ToString() with the configured
    /// hotkey. PipeClientV3 and PipeServerV3 check the other end's signature (Windows only) and then
    /// hand the stream to SerializerJsonV2, so the two serializer calls run here over a .NET pipe.
    /// Its key is the machine id that CryptUtil reads; in debug mode that is a fixed id, not the
    /// Windows Runtime's.
    /// </summary>
    [Collection("LocalAppDataFolder")] // shared with the other test that switches debug mode
    public class OverlaySelectorPipeMessageTests
    {
        [Fact]
        public async Task HotkeyMessageFromHelperArrivesAsTheSelectorReadsIt()
        {
            string name = "ixvevo-test-" + Guid.NewGuid().ToString("N");
            var queue = new ConcurrentQueue<object>();
            var commonStore = new CommonStore();
            bool wasDebug = commonStore.IsDebug;
            commonStore.IsDebug = true;
            try
            {
                using (var server = new NamedPipeServerStream(name, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                using (var client = new NamedPipeClientStream(".", name, PipeDirection.InOut))
                {
                    Task accept = server.WaitForConnectionAsync();
                    client.Connect(10000);
                    await accept;

                    new SerializerJsonV2().Serialize(client, new PerseusRevMsg { FuncType = 1, SendParameter = "2" });
                    await Task.Run(() => new SerializerJsonV2().Deserialize(queue, server)).WaitAsync(TimeSpan.FromSeconds(10));
                }
            }
            finally
            {
                commonStore.IsDebug = wasDebug;
            }

            Assert.True(queue.TryDequeue(out object received));
            var message = Assert.IsType<PerseusRevMsg>(received);
            Assert.Equal(1, message.FuncType);
            Assert.Equal("2", message.SendParameter.ToString());
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.UnifiedLogin.Utilities;
using Newtonsoft.Json;
using Xunit;

namespace IXVEVO.Tests.CoreCommon
{
    /// <summary>
    /// The JSON pipes name the message's type in the message; the server builds only the message
    /// types the program's clients send. Run as in OverlaySelectorPipeMessageTests (debug mode's
    /// fixed machine id as the key).
    /// </summary>
    [Collection("LocalAppDataFolder")] // shared with the other tests that switch debug mode
    public class JsonPipeMessageTypeTests
    {
        [Fact]
        public async Task TypeThatNoClientSendsIsNotBuilt()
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

                    new SerializerJsonV2().Serialize(client, new Dictionary<string, string> { { "FuncType", "1" } });
                    await Assert.ThrowsAsync<JsonSerializationException>(() =>
                        Task.Run(() => new SerializerJsonV2().Deserialize(queue, server)).WaitAsync(TimeSpan.FromSeconds(10)));
                }
            }
            finally
            {
                commonStore.IsDebug = wasDebug;
            }

            Assert.True(queue.IsEmpty);
        }
    }
}

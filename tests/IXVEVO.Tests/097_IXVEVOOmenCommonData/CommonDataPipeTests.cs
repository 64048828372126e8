using System;
using System.IO.Pipes;
using System.Threading.Tasks;
using IXVEVO.Omen.CommonData;
using Newtonsoft.Json;
using Xunit;

namespace IXVEVO.Tests.CommonData
{
    public class CommonDataPipeTests
    {
        [Fact]
        public async Task PipeClientSendsCommandThatServerSideReads()
        {
            var name = "ixvevo-test-" + Guid.NewGuid().ToString("N");
            // PipeServer sets an ACL (Windows only); the receiving end here is a plain server pipe
            // read through the same StreamString framing.
            using (var server = new NamedPipeServerStream(name, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
            {
                var accept = server.WaitForConnectionAsync();
                var client = new PipeClient(name);
                try
                {
                    client.Start();
                    Assert.True(accept.Wait(TimeSpan.FromSeconds(10)));

                    client.SendMessage(new PipePacket { CommandType = PipeCommandType.OC_Update, Progress = 42, Message = "läuft" });

                    var read = Task.Run(() => new StreamString(server).ReadString());
                    Assert.True(await Task.WhenAny(read, Task.Delay(10000)) == read);
                    var packet = JsonConvert.DeserializeObject<PipePacket>(read.Result);
                    Assert.Equal(PipeCommandType.OC_Update, packet.CommandType);
                    Assert.Equal(42, packet.Progress);
                    Assert.Equal("läuft", packet.Message);
                }
                finally
                {
                    server.Dispose();
                    client.Stop();
                }
            }
        }
    }
}

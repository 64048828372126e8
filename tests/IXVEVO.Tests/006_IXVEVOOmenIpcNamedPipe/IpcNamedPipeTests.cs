using System;
using System.Collections.Concurrent;
using System.Threading;
using IXVEVO.Omen.IpcNamedPipe;
using Xunit;

namespace IXVEVO.Tests.IpcNamedPipe
{
    public class IpcNamedPipeTests
    {
        // The server's BackgroundWorker registers an operation with the current SynchronizationContext;
        // xunit's context would then wait for that never-ending operation, so servers start without it.
        internal static T OffTestContext<T>(Func<T> create)
        {
            var saved = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                return create();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(saved);
            }
        }

        private static string NewPipeName() => "IXVEVO.Tests.Pipe." + Guid.NewGuid().ToString("N");

        private static bool WaitFor(BlockingCollection<string> received, int count, out string[] messages)
        {
            var list = new System.Collections.Generic.List<string>();
            while (list.Count < count && received.TryTake(out var msg, 5000)) list.Add(msg);
            messages = list.ToArray();
            return list.Count == count;
        }

        [Fact]
        public void ClientMessageReachesServerCallback()
        {
            var received = new BlockingCollection<string>();
            var pipeName = NewPipeName();
            var server = new IpcNamedPipeServer(pipeName, msg => received.Add(msg.ToString()), _ => { });
            using (server)
            {
                Assert.True(OffTestContext(server.Start));
                var client = new IpcNamedPipeClient(pipeName, 5000, _ => { });

                // The return value is not checked: on Linux WaitForPipeDrain is not supported, so
                // the client reports false after the text has been written.
                client.SendMsg("{\"Type\":\"SUBSCRIBE\",\"Topic\":\"t/1\"}", 5000);

                Assert.True(WaitFor(received, 1, out var messages));
                Assert.Equal("{\"Type\":\"SUBSCRIBE\",\"Topic\":\"t/1\"}", messages[0]);
            }
        }

        [Fact]
        public void ServerKeepsListeningAfterTheFirstConnection()
        {
            var received = new BlockingCollection<string>();
            var pipeName = NewPipeName();
            var server = new IpcNamedPipeServer(pipeName, msg => received.Add(msg.ToString()), _ => { });
            using (server)
            {
                OffTestContext(server.Start);
                var client = new IpcNamedPipeClient(pipeName, 5000, _ => { });

                client.SendMsg("first", 5000);
                Assert.True(WaitFor(received, 1, out var first));
                client.SendMsg("second", 5000);
                Assert.True(WaitFor(received, 1, out var second));

                Assert.Equal("first", first[0]);
                Assert.Equal("second", second[0]);
            }
        }

        [Fact]
        public void SendWithoutServerFailsAndLogs()
        {
            var log = new ConcurrentQueue<string>();
            var client = new IpcNamedPipeClient(NewPipeName(), 200, log.Enqueue);

            Assert.False(client.SendMsg("nobody listens", 200));
            Assert.Contains(log, l => l.StartsWith("IPC Exception in sending message"));
        }
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using Xunit;

namespace IXVEVO.Tests.CoreCommon
{
    public class PlainPipeTests
    {
        /// <summary>
        /// The server's BackgroundWorker reports its endless loop to the current synchronization
        /// context; xunit's would wait for it to end, so it is started without one.
        /// </summary>
        private static void StartOutsideTestContext(Action startServer)
        {
            var testContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                startServer();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(testContext);
            }
        }

        /// <summary>
        /// The plain pair (tray, gauges, Auto-OC pipes) serializes with BinaryFormatter, which runs
        /// through the compatibility package and the switch the programs set.
        /// </summary>
        [Fact]
        public void PlainClientDeliversMessageToPlainServer()
        {
            string name = "IXVEVO.Tests.Plain" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var received = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            var server = new PipeServer(name, msg => received.TrySetResult(msg), false, 3);
            StartOutsideTestContext(server.StartServer);
            try
            {
                new PipeClient(name, false).SendMsg(new PerseusRevMsg { FuncType = 3, SendParameter = "refresh" });

                Assert.True(received.Task.Wait(TimeSpan.FromSeconds(10)));
                var message = Assert.IsType<PerseusRevMsg>(received.Task.Result);
                Assert.Equal(3, message.FuncType);
                Assert.Equal("refresh", message.SendParameter);
            }
            finally
            {
                server.Dispose();
            }
        }

        /// <summary>
        /// A type that no plain client sends (here a list of strings) is refused, and the server
        /// then takes the next client's message.
        /// </summary>
        [Fact]
        public void PlainServerRefusesTypeItsClientsDoNotSend()
        {
            string name = "IXVEVO.Tests.Plain" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var received = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            var server = new PipeServer(name, msg => received.TrySetResult(msg), false, 3);
            StartOutsideTestContext(server.StartServer);
            try
            {
                new PipeClient(name, false).SendMsg(new System.Collections.Generic.List<string> { "refresh" });
                Assert.False(received.Task.Wait(TimeSpan.FromSeconds(2)));
                new PipeClient(name, false).SendMsg(new PerseusRevMsg { FuncType = 3, SendParameter = "refresh" });

                Assert.True(received.Task.Wait(TimeSpan.FromSeconds(10)));
                Assert.IsType<PerseusRevMsg>(received.Task.Result);
            }
            finally
            {
                server.Dispose();
            }
        }

        /// <summary>
        /// Disposing a server that waits for a client ends the wait, so a later client finds no
        /// server and its message is not handled.
        /// </summary>
        [Fact]
        public void DisposedServerTakesNoMoreMessages()
        {
            string name = "IXVEVO.Tests.Plain" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var received = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            var server = new PipeServer(name, msg => received.TrySetResult(msg), false, 3);
            StartOutsideTestContext(server.StartServer);
            Thread.Sleep(500);
            server.Dispose();
            Thread.Sleep(500);

            bool sent = new PipeClient(name, false).SendMsg(new PerseusRevMsg { FuncType = 3, SendParameter = "refresh" }, 1000);

            Assert.False(sent);
            Assert.False(received.Task.Wait(TimeSpan.FromSeconds(1)));
        }

        /// <summary>
        /// The V2 pair the performance-control plug-in serves: the overlay widget sends a mode as
        /// the data of a command, and the XML serializer hands it over as the number the plug-in
        /// converts.
        /// </summary>
        [Fact]
        public void V2ClientDeliversCommandWithEnumDataToV2Server()
        {
            string name = "PerformanceControlFg" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var received = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            var server = new PipeServerV2(name, msg => received.TrySetResult(msg));
            StartOutsideTestContext(server.StartServer);
            try
            {
                new PipeClientV2(name).SendMsg(new PerseusRevMsg
                {
                    SendParameter = new PerformanceControlMsg { Command = (int)PerformanceControlCmd.SetModeFromOverlay, Data = PerformanceMode.Eco }
                });

                Assert.True(received.Task.Wait(TimeSpan.FromSeconds(10)));
                var command = Assert.IsType<PerformanceControlMsg>(Assert.IsType<PerseusRevMsg>(received.Task.Result).SendParameter);
                Assert.Equal((int)PerformanceControlCmd.SetModeFromOverlay, command.Command);
                Assert.Equal(PerformanceMode.Eco, (PerformanceMode)Convert.ToInt32(command.Data));
            }
            finally
            {
                server.Dispose();
            }
        }
    }
}

/*
 * Receives messages on a package-checked pipe server under a randomized name and forwards each one
 * to AdditionalReceieveHandler on a thread-pool task. The server starts in the constructor, so any
 * message that arrives before someone subscribes finds a null event and is not delivered.
 */
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using System;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class MqttFgPipeServer
    {
        private readonly PipeServer _pipeServer;
        public event EventHandler<MqttBgRevMsg> AdditionalReceieveHandler;

        public MqttFgPipeServer()
        {
            _pipeServer = new SecurePipeServer("IXVEVO.Omen.Background.MqttFg", ReceiveMsg, true);
            _pipeServer.StartServer();
        }

        public void ReceiveMsg(object msg)
        {
            Task.Run(() =>
            {
                MqttBgRevMsg recieveMsg = (MqttBgRevMsg)msg;
                string funcType = recieveMsg.FuncType;
                AdditionalReceieveHandler?.Invoke(this, recieveMsg);
            }).ConfigureAwait(false);
        }

        public void ResetSubscriptions()
        {
            // Replaces all subscribers with a no-op handler, so later messages are received and
            // then ignored.
            AdditionalReceieveHandler = (_, __) => { };
        }

        public void Close()
        {
            _pipeServer?.Dispose();
        }
    }
}

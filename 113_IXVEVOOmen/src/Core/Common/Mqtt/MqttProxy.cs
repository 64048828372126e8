/*
 * Base for MQTT proxies that forward messages to a background process over one shared secure pipe
 * client. RelayMessage lets one sender at a time through a one-slot semaphore. It sends a
 * PipeNameReset message until one succeeds, and relays the caller's message only after that reset
 * has gone through. RelayMessageHelper wraps the function type and payload in an MqttBgRevMsg and
 * sends it with a 3000 ms timeout. Instances also carry a callback table and the mediator's event
 * aggregator for subclasses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Mqtt
{
    public abstract class MqttProxy
    {
        private static readonly PipeClient _pipeClient = new SecurePipeClient("IXVEVO.Omen.Core.Mqtt.Background", true);
        private static readonly int _pipeConnectTimeout = 3000;
        private static readonly System.Threading.SemaphoreSlim _pipeClientMutex = new System.Threading.SemaphoreSlim(1);
        /// <summary>
        /// Set once a PipeNameReset has been delivered. After a failed reset it stays false, so the
        /// next RelayMessage tries the reset again before its own message.
        /// </summary>
        private static bool _hasResetPipeMessageBeenSent = false;

        public static async Task<bool> RelayMessage<T>(string funcType, T payload)
        {
            // Holding the semaphore across both the reset and the send keeps the flag's
            // check-and-set and the message from interleaving between concurrent callers.
            await _pipeClientMutex.WaitAsync();
            try
            {
                // This is used to reset the pipe name in the background process
                bool pipeReady = _hasResetPipeMessageBeenSent;
                if (!_hasResetPipeMessageBeenSent)
                {
                    // Sending PipeNameReset in order to trigger the background process to recreate its pipe with the same name as the FG process
                    if (await RelayMessageHelper("PipeNameReset", new object()))
                    {
                        _hasResetPipeMessageBeenSent = true;
                        pipeReady = true;
                    }
                }

                // Failed to send PipeNameReset, do not attempt to send the message
                if (!pipeReady)
                {
                    // Example: if the background server is absent, the reset send returns false,
                    // so the caller's message is dropped and false is returned.
                    return false;
                }

                return await RelayMessageHelper(funcType, payload);
            }
            finally
            {
                _pipeClientMutex.Release();
            }
        }

        private static async Task<bool> RelayMessageHelper<T>(string funcType, T payload)
        {
            // Returns false without sending when no background pipe server is found.
            if (_pipeClient?.IsServerExist() != true)
            {
                return false;
            }
            
            MqttBgRevMsg revMsg = new MqttBgRevMsg()
            {
                FuncType = funcType,
                SendParameter = payload,
            };

            return await _pipeClient.SendMsgAsync(revMsg, _pipeConnectTimeout);
        }

        /// <summary>
        /// Each callback takes a topic and a message and returns whether the message is valid.
        /// </summary>
        protected Dictionary<string, System.Func<string /*topic*/, string /*message*/, bool /*isValid*/>> _callbacks = new Dictionary<string, System.Func<string /*topic*/, string /*message*/, bool>>();

        protected MqttProxy()
        {
            _eventAggregator = Mediator.EventAggregator;
        }

        protected readonly IEventAggregator _eventAggregator;
    }

    public static class MqttProxyFactory
    {
        public static MqttProxy GetInstanceProxy()
        {
            return new MqttPipeProxy();
        }
    }
}

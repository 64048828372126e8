/*
 * Sends encrypted subscribe and unsubscribe requests for MQTT topics through a named-pipe client.
 * Each public call serializes a request object to single-line JSON, encrypts it and sends it with
 * the configured timeout. The result is true only if encryption succeeded and the client reported
 * success; exceptions are logged and turned into false. The file also declares the pipe-name enums
 * that name the server and client pipes.
 */
using IXVEVO.Omen.Cryptography;
using IXVEVO.Omen.Ipc;
using IXVEVO.Omen.IpcMqttLib;
using IXVEVO.Omen.Mqtt.Ipc;
using IXVEVO.Omen.IpcNamedPipe;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.IpcMqttLib
{
    public enum IpcMqttServerPipeName
    {
        ServerOGH,
    }

    public class IpcSendingHandler
    {
        private readonly IIpcClient _client;
        private readonly int _timeout;
        private readonly Action<string> _logCallback;

        public IpcSendingHandler(IpcMqttServerPipeName ipcName, Action<string> logCallback, int timeout)
        {
            _timeout = timeout;
            _logCallback = logCallback;
            // The pipe name is the enum member's name under LOCAL\, so ServerOGH gives
            // LOCAL\ServerOGH; the same timeout is passed to the client here and again to every
            // send.
            _client = new IpcNamedPipeClient(string.Format(@"LOCAL\{0}", ipcName), _timeout, _logCallback);
        }

        public bool SubscribeToTopic(string topicName)
        {
            try
            {
                // An empty topic is rejected before any request is built or sent.
                if (topicName == "") return false;

                var subRequest = new SubRequest(topicName);
                return SendMsgToMqttProcess(JsonConvert.SerializeObject(subRequest, Formatting.None));
            }
            catch (Exception e)
            {
                Log($"Exception in subscribing to topic - '{topicName}': {e}");
            }

            return false;
        }

        public bool UnSubscribeFromTopic(string topicName)
        {
            try
            {
                if (topicName == "") return false;

                var subRequest = new UnsubRequest(topicName);
                return SendMsgToMqttProcess(JsonConvert.SerializeObject(subRequest, Formatting.None));
            }
            catch (Exception e)
            {
                Log($"Exception in unsubscribing from topic - '{topicName}': {e}");
            }

            return false;
        }

        private string EncryptMessage(string message)
        {
            try
            {
                return CryptUtility.Encrypt(message);
            }
            catch (Exception e)
            {
                Log($"Exception while encrypting message to send: {e}");
                return null;
            }
        }

        private bool SendMsgToMqttProcess(string msg)
        {
            msg = EncryptMessage(msg);
            // The && short-circuits, so a failed encryption never reaches the pipe and simply
            // reports false.
            return msg != null && _client.SendMsg(msg, _timeout);
        }

        private void Log(string msg)
        {
            _logCallback(msg);
        }
    }

    public enum IpcPipeName
    {
        ClientOGH,
        ClientOasis,
        ClientTest,
    }
}
